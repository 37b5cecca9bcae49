/*
 * Revive countdown popup shown after a loss. Enter resets a 7-second count and starts TimeReduce,
 * which updates the label once per second and opens the settlement window when the count reaches
 * zero. The ad button sends a request to the Android side, and the Reborn event reopens the
 * in-game window and calls GameMain.Reborn.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// 失败弹窗复活 界面
/// </summary>
public class RestarUICtr : QUIPanel
{
    #region UI

    Text txt_Time;
    Button btn_Bg;
    Button btn_WatchAd;

    int _time;

    #endregion

    public override void Init()
    {
        txt_Time = GetGo<Text>("txtTime");
        btn_Bg = GetGo<Button>("imgBg");
        btn_WatchAd = GetGo<Button>("btnWatchAd");

        AddEventOnBtn(btn_Bg, NextClick);
        AddEventOnBtn(btn_WatchAd, OnClickWatch);

        Singleton<QEventSingleton>.Instance.AddEvent(EventName.Reborn, Reborn);
    }
    public override void Enter()
    {
        base.Enter();
        _time = 7;
        UpdateTime();
        // WaitForSeconds inside TimeReduce uses scaled time, so the countdown halts while
        // Time.timeScale is 0.
        StartCoroutine(TimeReduce());
    }

    void UpdateTime()
    {
        txt_Time.text = _time.ToString();
    }

    void OnClickWatch()
    {
        // The string names the request that is passed to the Android layer.
        MIManager.Instance.UnityToAndroid("Resurrection_life");
    }
    public override void Exit()
    {
        base.Exit();
    }
    public override void End()
    {
    }

    /// <summary>
    /// 每秒减少时间，暂停时不计时
    /// </summary>
    /// <returns></returns>
    IEnumerator TimeReduce()
    {
        // Trace: 7 is shown first, then 6 down to 0 one second apart; after 0 the loop ends and
        // NextClick runs, about 7 s after Enter.
        while (_time > 0)
        {
            Debug.Log(_time);
            yield return new WaitForSeconds(1f);
            _time--;
            UpdateTime();
        }
        NextClick();

    }

    /// <summary>
    /// 复活
    /// </summary>
    void Reborn()
    {

        Singleton<QUISingleton>.Instance.OpenPanel<InGameUICtr>(ePanelType.Window);
        GameMain.Instance.Reborn();
    }

    /// <summary>
    /// 结算界面
    /// </summary>
    public void NextClick()
    {
        // Destroy takes effect at the end of the frame, so childCount stays fixed during the loop
        // and every child is reached by index.
        for (int i = 0; i < CreateCtr.Instance.transform.childCount; i++)
        {
            Destroy(CreateCtr.Instance.transform.GetChild(i).gameObject);
        }
        Singleton<QUISingleton>.Instance.OpenPanel<SettlementUICtr>(ePanelType.Window);
    }
}
