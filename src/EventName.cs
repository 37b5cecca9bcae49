/// <summary>
/// These strings are the keys used with QEventSingleton. Two fields with the same value would share
/// one event; each value matches its field name.
/// </summary>
public class EventName
{
    /// <summary>
    /// 显示金币数
    /// </summary>
    public static string CoinsNumShow = "CoinsNumShow";
    /// <summary>
    /// 显示分数
    /// </summary>
    public static string ScoreNumShow = "ScoreNumShow";
    /// <summary>
    /// 游戏结束之前
    /// </summary>
    public static string BeforeDead = "BeforeDead";
    /// <summary>
    /// 跟新小球数量
    /// </summary>
    public static string UpdateBallCount = "UpdateBallCount";
    /// <summary>
    /// buff时间
    /// </summary>
    public static string ShowBuffTime = "ShowBuffTime";
    /// <summary>
    /// 游戏欣喜若狂或者死亡之前提示
    /// </summary>
    public static string ShowBreath = "ShowBreath";
    /// <summary>
    /// 终止死亡之前提示
    /// </summary>
    public static string StopDeadBreath = "StopDeadBreath";
    /// <summary>
    /// 文字渐弱效果
    /// </summary>
    public static string FadeText = "FadeText";
    /// <summary>
    /// 双击事件
    /// </summary>
    public static string DoubleClick = "DoubleClick";
    /// <summary>
    /// 更新金币数
    /// </summary>
    public static string UpdateCoinShow = "UpdateCoinShow";
    /// <summary>
    /// 重生
    /// </summary>
    public static string Reborn = "Reborn";
    /// <summary>
    /// 展示按钮
    /// </summary>
    public static string ShowBtnState = "ShowBtnState";
    /// <summary>
    /// 展示双击按钮
    /// </summary>
    public static string ShowDoubleBtnState = "ShowDoubleBtnState";
}
