/*
 * Shows an online ranking in two steps. Start requests the player's own entry, and WaitForMydata
 * passes the reply to createMydata, which sets i_myrank and raises mydataflg. Update then requests
 * the full list once, and createList builds prefab rows and highlights the row at index i_myrank.
 * Nine frames after that request the scroll view is moved toward the player's row. Update also
 * runs a one-second tick that calls the inherited lastaccess, regains power through powerplus and
 * saves every 120 ticks, using the shared ps state from functions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class rankingMgr : functions
{
    private bool mydataflg = false;
    private bool listflg = false;
    private bool scrollflg = false;
    private int count = 0;

    public Text myrank;
    public Text mypoint;

    public GameObject slist;
    public ScrollRect slistSR;
    public GameObject slistPrefab;
    public Sprite[] rankingmedal;
    public Sprite[] rankingwaku;

    private int i_myrank = 0;

    private float time = 0;
    private int timecount = 0;

    // Use this for initialization
    void Start()
    {
        // The random number from 0 to 9999 is added as a query string, so each request URL
        // differs.
        GET(false, "http://ranking.example/hmaoh_data/ranking2?" + UnityEngine.Random.Range(0, 10000));
    }

    // Update is called once per frame
    void Update()
    {
        // The list is requested only after the own rank arrives, because createList highlights the
        // row matching i_myrank. listflg limits this to one request.
        if (mydataflg == true && listflg == false) {
            GET(true, "http://ranking.example/hmaoh_data/ranking?" + UnityEngine.Random.Range(0, 10000));
            listflg = true;
            scrollflg = true;
        }
        if (scrollflg == true) {
            // count is never reset, so the scroll below is applied only once, on the ninth frame
            // after the list was requested.
            count++;
        }
        if (count > 8 && scrollflg == true) {
            if (i_myrank < 100) {
                // For example, i_myrank 11 gives 1 - 0.01044 × 10 = 0.8956. The value 999, used
                // for a missing or failed rank, is left out by the check above.
                slistSR.verticalNormalizedPosition = 1 - 0.01044f * (i_myrank - 1);
            }
            scrollflg = false;
        }

        //パワー回復（ユーザー経過時間）
        time += Time.deltaTime;
        if (time > 1)
        {
            // Subtracting 1 rather than zeroing keeps the leftover time, so 1.3 seconds leaves 0.3
            // toward the next tick.
            time = time - 1;
            timecount += 1;
            lastaccess();   //ユーザー経過時間更新
            if (ps.p_wait > 0) {
                powerplus(addpower(3));      //パワー回復値更新処理
            }
        }

        if (timecount > 120)
        {
            // timecount reaches 121 before saving and then drops to 1, so a save follows every 120
            // ticks after that.
            s_save();
            timecount = timecount - 120;
        }
    }

    //ユーザーランキング呼び出し
    public void GET(bool islist, string url){
        // The WWW request starts when it is built. The coroutine yields on it until the reply
        // arrives, then parses it and disposes it.
        WWW www = new WWW(url);
        if(islist) StartCoroutine(WaitForList(www));
        else StartCoroutine(WaitForMydata(www));
    }

    IEnumerator WaitForList(WWW www)
    {
        yield return www;
        createList(www);
        www.Dispose();
    }

    IEnumerator WaitForMydata(WWW www)
    {
        yield return www;
        createMydata(www);
        www.Dispose();
    }

    void powerplus(long num) {
        // Power is capped at 999999999999999999 instead of growing past it.
        if (ps.s_power + num > 999999999999999999) {
            ps.s_power = 999999999999999999;
        }
        else {
            ps.s_power += num;
        }
    }

    //獲得ランキング抽出
    void createMydata(WWW results)
    {
        if (results.error == null)
        {
            // The reply is '_'-separated elements with line breaks removed. The loop skips the
            // last split element, so "a_b_" checks only "a" and "b".
            string[] words = results.text.Replace("\r", string.Empty).Replace("\n", string.Empty).Split('_');
            bool found = false;
            for (int i = 0; i < words.Length - 1; i++)
            {
                if (words[i] == ps.s_uuid)
                {
                    // The displayed rank is one-based, while i_myrank keeps the zero-based index
                    // so it can be compared with createList's loop index.
                    myrank.text = (i + 1) + "位";
                    mypoint.text = "【" + ps.s_score + "point】";
                    i_myrank = i;
                    found = true;
                    break;
                }
            }
            if (!found) {
                myrank.text = "圏外";
                mypoint.text = "【" + ps.s_score + "point】";
                i_myrank = 999;
            }
        }
        else
        {
            myrank.text = "---";
            mypoint.text = "順位取得失敗";
            i_myrank = 999;
        }
        // The flag is set on failure as well, so the list is still requested.
        mydataflg = true;
    }


    //ユーザ名ランキング抽出
    void createList(WWW results)
    {
        if (results.error == null)
        {
            string[] words = results.text.Replace("\r", string.Empty).Replace("\n", string.Empty).Split('_');
            for (int i = 0; i < words.Length - 1; i++)
            {
                // Each list element must hold "name,points", because entry[1] is read without a
                // check.
                string[] entry = words[i].Split(',');
                GameObject slistinstance = Instantiate(slistPrefab);
                slistinstance.transform.SetParent(slist.transform, false);
                slistinstance.transform.Find("name").GetComponent<Text>().text = entry[0];
                slistinstance.transform.Find("rank").GetComponent<Text>().text = "" + (i+1);
                slistinstance.transform.Find("point").GetComponent<Text>().text = entry[1] + "point";

                // The first three rows get medals 0 to 2 and all later rows get medal 3, so
                // rankingmedal needs at least four sprites.
                if(i < 3)
                    slistinstance.transform.Find("medal").GetComponent<Image>().sprite = rankingmedal[i];
                else
                    slistinstance.transform.Find("medal").GetComponent<Image>().sprite = rankingmedal[3];

                if (i == i_myrank)
                {
                    slistinstance.GetComponent<Image>().sprite = rankingwaku[1];
                }
            }
        }
        else
        {
            // A failed request shows a single row that carries the error message.
            GameObject slistinstance = Instantiate(slistPrefab);
            slistinstance.transform.SetParent(slist.transform, false);
            slistinstance.transform.Find("name").GetComponent<Text>().text = "サーバー通信に失敗しました。";
            slistinstance.transform.Find("rank").GetComponent<Text>().text = "";
            slistinstance.transform.Find("point").GetComponent<Text>().text = "";
            slistinstance.transform.Find("medal").GetComponent<Image>().sprite = rankingmedal[3];
        }
    }
}
