using System;

public static class Util
{
    // par パーセントの確率で true
    public static bool GetPar(float par)
    {
        return UnityEngine.Random.Range(0f, 100f) < par;
    }

    /// <summary>
    /// The number in Japanese units, the leading unit with n decimals (cut, not rounded): 240 gives
    /// "240", 123456 with n = 1 gives "12.3万".
    /// </summary>
    public static string numberFormat(long num, int n)
    {
        string[] units = { "", "万", "億", "兆", "京" };
        int u = 0;
        decimal v = num;
        while (u < units.Length - 1 && Math.Abs(v) >= 10000)
        {
            v /= 10000;
            u++;
        }
        if (u == 0)
        {
            return num.ToString();
        }
        decimal p = (decimal)Math.Pow(10, n);
        return (Math.Truncate(v * p) / p).ToString("F" + n) + units[u];
    }
}
