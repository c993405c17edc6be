/// <summary>
/// The player's state. s_ values are saved (functions.s_save), p_ values are worked out from them
/// (functions.updateValues).
/// </summary>
public static class ps
{
    public static string s_uuid = "";   // 登録前は空
    public static string s_uname = "";
    public static int s_adv;            // 次に読むシナリオ
    public static int s_seencount;      // 見たシナリオの数
    public static bool s_bgm = true;
    public static bool s_se = true;
    public static bool s_effect = true;
    public static int s_enemyLv = 1;
    public static uint[] s_collection = new uint[3];   // 魔王ID 0～89 の遭遇ビット
    public static long s_power;
    public static long s_score;
    public static long s_lastaccess;    // 最終アクセス（秒）、初回は0

    public static int p_maousupp;
    public static int p_raremaoh;
    public static int p_pantsplus;
    public static int p_changebad;
    public static int p_pevil;
    public static int p_pbad;
    public static int p_pgreat;
    public static long p_wait;          // 前回アクセスからの経過秒
    public static bool p_ismovie;
}
