/*
 * Quit-confirmation popup that freezes play while it is open: Enter clears isReady and sets
 * timeScale to 0, and Exit restores both. Confirm quits the application, and cancel resumes time
 * and closes the popup. FadeText and DoubleClick are subscribed to global events but only write to
 * the log.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuitUICtr : QUIPanel
{
    Button btn_Confirm;
    Button btn_Cancle;
    Text txt_Show;
    Color originalColor;
    Color transparentColor;
    float fadingSpeed = 1;
    public override void Init()
    {
        btn_Confirm = GetGo<Button>("btnConfirm");
        btn_Cancle = GetGo<Button>("btnCancle");
        txt_Show = GetGo<Text>("txtShow");
        AddEventOnBtn(btn_Confirm, OnClickConfirm);
        AddEventOnBtn(btn_Cancle, OnClickNext);
        Singleton<QEventSingleton>.Instance.AddEvent(EventName.FadeText, FadeText);
        Singleton<QEventSingleton>.Instance.AddEvent(EventName.DoubleClick, DoubleClick);
    }

    public override void Enter()
    {
        GameMain.Instance.isReady = false;
        Time.timeScale = 0;
        Debug.Log("quitUI In");
        // Saves the prompt's current colour and makes a fully transparent copy, so the prompt text
        // starts invisible.
        originalColor = txt_Show.color;
        transparentColor = originalColor;
        transparentColor.a = 0;
        txt_Show.text = "Click again to quit app";
        txt_Show.color = transparentColor;
        base.Enter();
    }
    void OnClickConfirm()
    {
        Application.Quit();
    }
    /// <summary>
    /// 双击触发
    /// </summary>
    public void DoubleClick()
    {
        Debug.Log("in1");
    }
    public void FadeText(float temp)
    {
        Debug.Log("in2");
        Debug.Log(txt_Show.color);
    }
    void OnClickNext()
    {
        // Time is resumed here as well as in Exit.
        Time.timeScale = 1;
        Singleton<QUISingleton>.Instance.ClosePopupPanel(true);
    }
    public override void Exit()
    {
        base.Exit();
        Time.timeScale = 1;
        GameMain.Instance.isReady = true;
    }

    public override void End()
    {
    }
}
