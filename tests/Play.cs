using System;
using System.IO;
using UnityEngine;
using Xunit;

// The game shares one engine and one player state: its tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game as the example program runs it, with what it prints kept for the asserts.
public class Play
{
    static readonly StringWriter output = new StringWriter();
    public readonly Host host;

    public Play(string scene)
    {
        Console.SetOut(output);
        host = new Host(scene);
    }

    // A first run: nothing saved, and the title's Start loads the first-run values.
    public static Play Fresh()
    {
        PlayerPrefs.DeleteAll();
        Play play = new Play("title");
        play.Run("frames 1");
        return play;
    }

    // Runs the typed commands; gives what they printed.
    public string Run(params string[] lines)
    {
        int from = output.GetStringBuilder().Length;
        foreach (string line in lines)
        {
            host.Run(line);
        }
        return output.ToString().Substring(from);
    }

    public T Script<T>() where T : class
    {
        return host.script as T;
    }
}
