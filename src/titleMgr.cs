/*
 * Runs the title screen. Start loads the save data and records the last access, and each frame
 * checks the typed name to enable or disable the OK button. gotonext shows the name overlay when
 * no 8-character id exists. Otherwise it sends players who have seen fewer than three scenes to
 * "adv" and everyone else to "camp". namesubmit stores a new random id and the name, then loads
 * "_adv".
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class titleMgr : functions
{
    public RectTransform ovl1;
    public InputField nametext;
    public Button okbutton;
    public Text alert;
    public admobbanner admob_banner;

    void Awake()
    {
        Application.targetFrameRate = 60; // 60FPS
    }

    // Use this for initialization
    void Start()
    {
        s_load();
        updateValues();
        updateScore();
        lastaccess();   //最終起動時間更新
    }

    // Update is called once per frame
    void Update()
    {
        // The checks run in order (empty, then forbidden characters, then length), so only one
        // alert shows at a time. The list includes the full-width space.
        string[] strings = { " ", "　", "\"", "'", "-", "&", "+", "/", "|", ":", ";", "<", ">", "=", "*", "-", "?" };
        if (nametext.text == string.Empty)
        {
            alert.text = string.Empty;
            okbutton.interactable = false;
        }
        else if (strings.Any(nametext.text.Contains))
        {
            alert.text = "使用できない文字があります";
            okbutton.interactable = false;
        }
        else if (nametext.text.Length > 8)
        {
            alert.text = "文字数オーバーです";
            okbutton.interactable = false;
        }
        else {
            alert.text = string.Empty;
            okbutton.interactable = true;
        }
    }

    public void gotonext() {
        // Only an id of exactly 8 characters counts as registered.
        if (ps.s_uuid == string.Empty || ps.s_uuid.Length != 8) {
            showov(ovl1);
        }
        else if (ps.s_seencount < 3)
        {
            ps.s_adv = ps.s_seencount;
            gotoScene("adv");
        }
        else {
            gotoScene("camp");
        }
    }

    public void namesubmit() {

        ps.s_uuid = GeneratePassword(8);
        ps.s_uname = nametext.text;
        ps.s_adv = 0;
        gotoScene("_adv");
    }

    public string GeneratePassword(int length)
    {
        // パスワードで使用する文字を定義
        string charSet = "0123456789abcdefghijklmnopqrstuvwxyz";

        // 文字列を効率良く構築するためのクラス
        System.Text.StringBuilder sb = new System.Text.StringBuilder(length);

        // 乱数インスタンス
        System.Random rnd = new System.Random();

        // 指定文字数分ループ
        for (int i = 0; i < length; i++)
        {
            // 文字を決める
            int pos = rnd.Next(charSet.Length);
            // Each of the 8 characters is drawn from 36 symbols, giving 36^8, about 2.8 × 10^12,
            // possible ids.
            char c = charSet[pos];

            // 文字を追加
            sb.Append(c);
        }

        // 文字列を返す
        return sb.ToString();
    }
}
