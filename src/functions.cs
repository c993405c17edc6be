/*
 * Base class for the scene scripts. It moves the static ps values to and from PlayerPrefs, each
 * under a key equal to its field name, works out power and score, and wraps overlay, scene and
 * sound calls. s_load and s_save use the same keys, so a field added to one needs adding to the
 * other. Longs and collection words are kept as decimal text, since PlayerPrefs ints hold only 32
 * bits.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

/// <summary>
/// What every scene script shares: saving and loading ps, the power earned, overlays and scene
/// changes.
/// </summary>
public class functions : MonoBehaviour
{
    // 保存値を読み込む。キーがなければ初回の値
    public void s_load()
    {
        ps.s_uuid = PlayerPrefs.GetString("s_uuid", "");
        ps.s_uname = PlayerPrefs.GetString("s_uname", "");
        ps.s_adv = PlayerPrefs.GetInt("s_adv", 0);
        ps.s_seencount = PlayerPrefs.GetInt("s_seencount", 0);
        // Flags are kept as 1 or 0. The default of 1 turns music, sound and effects on for a first
        // run.
        ps.s_bgm = PlayerPrefs.GetInt("s_bgm", 1) == 1;
        ps.s_se = PlayerPrefs.GetInt("s_se", 1) == 1;
        ps.s_effect = PlayerPrefs.GetInt("s_effect", 1) == 1;
        ps.s_enemyLv = PlayerPrefs.GetInt("s_enemyLv", 1);
        for (int i = 0; i < ps.s_collection.Length; i++)
        {
            // One key per element: s_collection0 to s_collection2 for the three words.
            ps.s_collection[i] = uint.Parse(PlayerPrefs.GetString("s_collection" + i, "0"));
        }
        ps.s_power = long.Parse(PlayerPrefs.GetString("s_power", "0"));
        ps.s_score = long.Parse(PlayerPrefs.GetString("s_score", "0"));
        ps.s_lastaccess = long.Parse(PlayerPrefs.GetString("s_lastaccess", "0"));
    }

    // 保存する。send なら ID のあるプレイヤーのスコアをランキングへ送る（返事は待たない）
    public void s_save(bool send = true)
    {
        PlayerPrefs.SetString("s_uuid", ps.s_uuid);
        PlayerPrefs.SetString("s_uname", ps.s_uname);
        PlayerPrefs.SetInt("s_adv", ps.s_adv);
        PlayerPrefs.SetInt("s_seencount", ps.s_seencount);
        PlayerPrefs.SetInt("s_bgm", ps.s_bgm ? 1 : 0);
        PlayerPrefs.SetInt("s_se", ps.s_se ? 1 : 0);
        PlayerPrefs.SetInt("s_effect", ps.s_effect ? 1 : 0);
        PlayerPrefs.SetInt("s_enemyLv", ps.s_enemyLv);
        for (int i = 0; i < ps.s_collection.Length; i++)
        {
            PlayerPrefs.SetString("s_collection" + i, ps.s_collection[i].ToString());
        }
        PlayerPrefs.SetString("s_power", ps.s_power.ToString());
        PlayerPrefs.SetString("s_score", ps.s_score.ToString());
        PlayerPrefs.SetString("s_lastaccess", ps.s_lastaccess.ToString());
        PlayerPrefs.Save();

        if (send && ps.s_uuid != string.Empty)
        {
            new WWW("http://ranking.example/hmaoh_data/save?uuid=" + Uri.EscapeDataString(ps.s_uuid)
                + "&name=" + Uri.EscapeDataString(ps.s_uname) + "&score=" + ps.s_score);
        }
    }

    // 強化値の基本値。強化はキャンプ画面（このプロジェクトにはない）で行う
    public void updateValues()
    {
        ps.p_maousupp = 0;
        ps.p_raremaoh = 100;
        ps.p_pantsplus = 100;
        ps.p_changebad = 0;
        ps.p_pevil = 0;
        ps.p_pbad = 0;
        ps.p_pgreat = 0;
    }

    public void updateScore()
    {
        ps.s_score = ps.s_power;
    }

    // 前回アクセスからの経過秒（初回は0）を p_wait に入れ、最終アクセスを今にする
    public void lastaccess()
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // A last access of 1000 and a now of 1090 gives 90. A clock set back gives 0 instead of a
        // negative wait.
        ps.p_wait = ps.s_lastaccess == 0 ? 0 : Math.Max(0, now - ps.s_lastaccess);
        ps.s_lastaccess = now;
    }

    // 獲得パワー: 0 勝利 num、1 敗北 num の半分、3 待ち時間 1秒に1
    public long addpower(int type, long num = 0)
    {
        if (type == 0)
        {
            return num;
        }
        if (type == 1)
        {
            // This is integer division, so a loss worth 7 gives 3.
            return num / 2;
        }
        if (type == 3)
        {
            return ps.p_wait;
        }
        // Type 2, or any other number, earns nothing.
        return 0;
    }

    public void showov(RectTransform ov)
    {
        ov.gameObject.SetActive(true);
    }

    public void hideov(RectTransform ov)
    {
        ov.gameObject.SetActive(false);
    }

    public void gotoScene(string scene)
    {
        SceneManager.LoadScene(scene);
    }

    /// <summary>
    /// This waits only when run through StartCoroutine. Calling it alone does not run its body.
    /// </summary>
    public IEnumerator gotoScene(string scene, float time)
    {
        yield return new WaitForSeconds(time);
        SceneManager.LoadScene(scene);
    }

    // 効果音を一度鳴らす
    public void g_playSe(int i)
    {
        if (!ps.s_se)
        {
            return;
        }
        // i indexes se on the kept soundController, which the host fills with 14 clips.
        soundController.instance.nsound.PlayOneShot(soundController.instance.se[i]);
    }

    // 最大値の添字（同じなら先のもの）
    public int arrmax(int[] arr)
    {
        // An empty array also gives 0. { 3, 5, 5 } gives 1.
        int max = 0;
        for (int i = 1; i < arr.Length; i++)
        {
            if (arr[i] > arr[max])
            {
                max = i;
            }
        }
        return max;
    }
}
