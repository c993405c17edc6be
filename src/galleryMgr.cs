/// <summary>
/// The boss gallery. Its scene is not in this project; mainMgr reads its name tables for the boss's
/// title: name2[id % 5] (or "普通の" for 0), then name1[id / 5], then "魔王".
/// </summary>
public class galleryMgr : functions
{
    // 基本の名前: 0 はテクスチャのない ID 0～4
    public static string[] name1 = { "", "水玉", "しましま", "チェック", "ハート", "星柄", "花柄", "レース", "ヒョウ柄", "ゼブラ", "迷彩", "いちご", "リボン", "ドクロ", "虹色", "銀色", "金色", "伝説の" };
    // 色違いの名前: 0 は読まれない
    public static string[] name2 = { "", "赤い", "青い", "黒い", "白い" };
}
