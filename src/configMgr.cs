/*
 * Runs the settings screen. It shows the saved name and ID, and keeps the BGM, SE and effect
 * toggle images in step with their flags in ps. Once per second of game time it calls lastaccess
 * and, while p_wait is positive, adds power. It calls s_save every 120 ticks after the first 121.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class configMgr : functions
{

    private void Start()
    {

        setparam();

        tuname.text = "名前【" + ps.s_uname + "】";
        tuuid.text = " I D【" + ps.s_uuid + "】";
    }
    float time;
    int timecount;
    private void Update()
    {

        time += Time.deltaTime;
        if (time > 1)
        {
            // Subtracting rather than zeroing keeps the overshoot, so ticks stay in step with real
            // seconds.
            time -= 1;
            timecount += 1;

            lastaccess();

            //パワーを加算する
            if (ps.p_wait > 0)
            {
                powerplus(addpower(3));
            }

        }

        // The first save comes at tick 121. Subtracting 120 leaves 1, so later saves follow every
        // 120 ticks.
        if (timecount > 120)
        {
            s_save();
            timecount -= 120;
        }

    }

    public Image t_bgm;
    public Image t_se;
    public Image t_effect;

    public Sprite[] toggleImage;

    private void setparam()
    {
        // Index 0 is the on image and index 1 is the off image.
        t_bgm.sprite = ps.s_bgm ? toggleImage[0] : toggleImage[1];
        t_se.sprite = ps.s_se ? toggleImage[0] : toggleImage[1];
        t_effect.sprite = ps.s_effect ? toggleImage[0] : toggleImage[1];

    }

    public void ft_bgm()
    {
        ps.s_bgm = !ps.s_bgm;
        t_bgm.sprite = ps.s_bgm ? toggleImage[0] : toggleImage[1];

        if (ps.s_bgm)
        {
            // Turning BGM on only restarts the clip when nothing is already playing.
            if (!soundController.instance.nsound.isPlaying)
            {
                soundController.instance.setaudioVolume(0.5f);
                soundController.instance.setaudioClip(2);
                if (ps.s_bgm)
                {
                    soundController.instance.nsound.Play();
                }
            }
        }
        else
        {
            soundController.instance.nsound.Stop();
        }
    }
    public void ft_se()
    {
        ps.s_se = !ps.s_se;
        t_se.sprite = ps.s_se ? toggleImage[0] : toggleImage[1];
    }
    public void ft_effect()
    {
        ps.s_effect = !ps.s_effect;
        t_effect.sprite = ps.s_effect ? toggleImage[0] : toggleImage[1];
    }

    void powerplus(long num)
    {
        //パワーの増分を設定
        if (ps.s_power + num > 999999999999999999)
        {
            ps.s_power = 999999999999999999;
        }
        else
        {
            ps.s_power += num;
        }
    }

    public Text tuname;
    public Text tuuid;

    public void link()
    {
        string url = @"http://www.game.example/";
        Application.OpenURL(url);

    }



}
