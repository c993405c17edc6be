using UnityEngine;

/// <summary>
/// The one sound player of the game, kept across scenes. nsound plays the music.
/// </summary>
public class soundController : MonoBehaviour
{
    public static soundController instance;
    public AudioSource nsound;
    public AudioClip[] bgm;
    public AudioClip[] se;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void setaudioVolume(float volume)
    {
        nsound.volume = volume;
    }

    // play が true で BGM オンならすぐ再生
    public void setaudioClip(int i, bool play = false)
    {
        nsound.clip = bgm[i];
        if (play && ps.s_bgm)
        {
            nsound.Play();
        }
    }
}
