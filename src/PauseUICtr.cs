/*
 * Pause popup opened by InGameUICtr.OnClickPause, which has set Time.timeScale to 0. Both buttons
 * set it back to 1: Menu opens the start window and restarts the game, and Next reopens the
 * in-game window.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pause 界面
/// </summary>
public class PauseUICtr : QUIPanel
{

    Button btn_Menu;
    Button btn_Next;

    public override void Init()
    {
        btn_Menu = GetGo<Button>("btnMenu");
        btn_Next = GetGo<Button>("btnNext");
        AddEventOnBtn(btn_Menu, OnClickMenu);
        AddEventOnBtn(btn_Next, OnClickNext);
    }

    public override void Enter()
    {
        base.Enter();
    }

    void OnClickMenu()
    {
        Singleton<QUISingleton>.Instance.OpenPanel<StartUICtr>(ePanelType.Window);
        // The restart runs after the start window is opened, and time is unfrozen last.
        GameMain.Instance.GameRestar();
        Time.timeScale = 1;
    }

    void OnClickNext()
    {
        Time.timeScale = 1;
        Singleton<QUISingleton>.Instance.OpenPanel<InGameUICtr>(ePanelType.Window);
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void End()
    {
    }

}
