/*
 * Shows a seven-second countdown with a background button and a watch-ad button. Entering the
 * panel resets the count and starts a coroutine that lowers it once a second. Tapping the
 * background, or the count reaching zero, opens the settlement window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DoubleStarUICtr : QUIPanel
{

    Text txt_Time;
    Button btn_Bg;
    Button btn_WatchAd;
    int _time;

    public override void Init()
    {
        txt_Time = GetGo<Text>("txtTime");
        btn_Bg = GetGo<Button>("imgBg");
        btn_WatchAd = GetGo<Button>("btnWatchAd");
        AddEventOnBtn(btn_Bg, NextClick);
        AddEventOnBtn(btn_WatchAd, delegate { OnClickWatch(); });
    }

    public override void Enter()
    {
        base.Enter();
        _time = 7;
        UpdateTime();
        StartCoroutine(TimeReduce());
    }

    private void UpdateTime()
    {
        txt_Time.text = _time.ToString();
    }

    void OnClickWatch()
    {
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void End()
    {
    }

    IEnumerator TimeReduce()
    {
        // Each pass waits one second before lowering the count, so from 7 the label runs down to 0
        // over seven seconds and then NextClick runs.
        while (_time > 0)
        {
            Debug.Log(_time);
            yield return new WaitForSeconds(1f);
            _time--;
            UpdateTime();
        }
        NextClick();
    }

    public void NextClick()
    {
        Singleton<QUISingleton>.Instance.OpenPanel<SettlementUICtr>(ePanelType.Window); 
    }
}
