/*
 * Static helpers: a formatter that turns seconds into a minutes:seconds string, and the name
 * strings for the card piles.
 */
using UnityEngine;

public static class QTool
{
    /// <summary>
    /// 把秒数转换成 分:秒 的显示文本
    /// </summary>
    /// <param name="_Sec">秒数</param>
    /// <returns></returns>
    public static string TranSecTimeToShow(int _Sec)
    {
        int _minute = _Sec / 60;
        int _second = _Sec % 60;
        // Minutes and seconds are each written as tens digit then units digit. For example, 125
        // gives "02:05". 6000 seconds (100 minutes) gives "100:00", because the minutes tens digit
        // is then 10.
        string _show = (_minute / 10).ToString() + (_minute % 10) + ":" + (_second / 10) + (_second % 10);
        return _show;
    }

    /// <summary>
    /// 牌堆名
    /// </summary>
    public static string PileTable1 = "PileTable1";
    public static string PileTable2 = "PileTable2";
    public static string PileTable3 = "PileTable3";
    public static string PileTable4 = "PileTable4";
    public static string PileTable5 = "PileTable5";
    public static string PileTable6 = "PileTable6";
    public static string PileTable7 = "PileTable7";

    /// <summary>
    /// Suit piles are numbered from 0, while the seven table piles start at 1.
    /// </summary>
    public static string PileSuit0 = "PileSuit0";
    public static string PileSuit1 = "PileSuit1";
    public static string PileSuit2 = "PileSuit2";
    public static string PileSuit3 = "PileSuit3";

    /// <summary>
    /// 丢牌区
    /// </summary>
    public static string PileWaste = "PileWaste";
    /// <summary>
    /// 摸牌区
    /// </summary>
    public static string PileDeck = "PileDeck";
}
