/*
 * Checks the ranking scene against a local Python ranking server. The test starts the server on a
 * free port and sends the game's HTTP requests there through the default proxy. It saves two
 * scores directly, then saves the player's score through the game's own functions and reads the
 * rows the scene builds. Once the server is killed, the same scene must show its failure text
 * instead.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RankingTests
{
    // The scene once its list is in: the player's place and points, then a line for each row.
    static string[] Ranking(Play play)
    {
        play.Run("scene ranking");
        rankingMgr ranking = play.Script<rankingMgr>();
        // The list is filled only once the request returns, so this waits up to 600 frames for the
        // first row.
        for (int f = 0; f < 600 && ranking.slist.transform.childCount == 0; f++)
        {
            play.Run("frames 1");
        }
        // The first string is the player's place and points; each row then gives its name, rank
        // and points, the medal sprite, and a frame sprite that is empty when absent.
        return new[] { ranking.myrank.text + " " + ranking.mypoint.text }.Concat(ranking.slist.transform.Cast<Transform>().Select(row =>
            string.Join(" ", new[] { "name", "rank", "point" }.Select(part => row.Find(part).GetComponent<Text>().text))
            + " " + row.Find("medal").GetComponent<Image>().sprite.name + " " + row.GetComponent<Image>().sprite?.name)).ToArray();
    }

    [Fact]
    public void RankingShowsThePlayersPlaceAndTheListOrTheFailure()
    {
        // Binding to port 0 lets the system choose a free port, which is released again for the
        // server to take.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        string root = AppContext.BaseDirectory;
        // Climbs the parent directories from the test binaries until it finds the folder that
        // holds the server script.
        while (!File.Exists(Path.Combine(root, "stubs", "ranking_server.py")))
        {
            root = Path.GetDirectoryName(root.TrimEnd('/'));
        }
        Process server = Process.Start("python3", Path.Combine(root, "stubs", "ranking_server.py") + " " + port);
        Play play = Play.Fresh();
        try
        {
            // The game's fixed host, reached through the proxy setting.
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
            HttpClient client = new HttpClient();
            string save = "http://ranking.example/hmaoh_data/save?uuid=";
            // The server may not be listening yet, so the first save is retried up to 50 times,
            // 100 ms apart.
            for (int i = 0; i < 50; i++)
            {
                try
                {
                    client.GetStringAsync(save + "zz000001&name=bob&score=500").Wait();
                    break;
                }
                catch (AggregateException)
                {
                    Thread.Sleep(100);
                }
            }
            client.GetStringAsync(save + "zz000002&name=al&score=100").Wait();
            (ps.s_uuid, ps.s_uname, ps.s_power) = ("abcd1234", "メイ", 300);
            play.Script<functions>().updateScore();
            play.Script<functions>().s_save();
            // The save goes out in the background, so the ranking is polled until the player's id
            // appears in it.
            for (int i = 0; i < 50 && !client.GetStringAsync("http://ranking.example/hmaoh_data/ranking2").Result.Contains("abcd1234"); i++)
            {
                Thread.Sleep(100);
            }

            // With 300 points the player ranks 2nd, between 500 and 100; medals follow the row
            // index, and only the player's row gets a frame.
            Assert.Equal(new[] { "2位 【300point】", "bob 1 500point rankingmedal[0] ", "メイ 2 300point rankingmedal[1] rankingwaku[1]", "al 3 100point rankingmedal[2] " }, Ranking(play));
        }
        finally
        {
            server.Kill();
            server.WaitForExit();
        }
        // With no server there is a single row: the message in the name field, empty rank and
        // points, and medal 3.
        Assert.Equal(new[] { "--- 順位取得失敗", "サーバー通信に失敗しました。   rankingmedal[3] " }, Ranking(play));
    }
}
