/*
 * Holds scoring constants and limits; negative values are point deductions. As consts they are
 * read through the type name, for example QPlanMng.BackCutScore, so no instance is needed.
 */
using UnityEngine;

public class QPlanMng : Singleton<QPlanMng> {
    /// <summary>
    /// 游戏一开始创建结束之前的倒计时
    /// </summary>
    public const int PreTime = 10;
    //游戏一开始创建结束之前的倒计时分数扣除
    public const int PreTimeCutScore = -2;
    //每次撤消扣除的分数
    public const int BackCutScore = -2;

    //在回收堆继续翻牌加的分数
    public const int OnWasteAgain = 0;
    //添加一张牌在输出堆分数
    public const int AddOneCardInSuit = 10;
    //在桌边反开一张扣牌的分数
    public const int OpenOneCardInTable = 5;
    //从回收堆移一张牌到桌边
    public const int MoveFromWasteToTable = 5;


    //从输出堆移一张牌到桌边的分数
    public const int MoveFromSuitToTable = -15;

    
    //提示次数
    public const int PointOutCount = 4;
    //保存次数
    public const int SaveOrderCount = 5;


    /// <summary>
    /// The private constructor leaves creation to the Singleton base, and Init has no work.
    /// </summary>
    private QPlanMng()
    {
    }

    public void Init()
    {
    }
}				
