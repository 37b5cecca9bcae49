/*
 * Panel that shows the star balance and three upgrades (ball count, fire power, ball speed) with
 * their levels and costs, all read from the GameMain singleton. Init binds texts and buttons by
 * name and wires click handlers, and Enter refreshes every field. Each upgrade click checks
 * IsUpgrade, spends stars, raises the level, recomputes the stat, refreshes the panel and stores
 * the level in PlayerPrefs. The other buttons open the shop or start panel, or send a request to
 * MIManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeUICtr : QUIPanel
{
    /// <summary>
    /// These Text and Button fields stay null until Init runs, and Enter and every handler assume
    /// Init has already filled them.
    /// </summary>
    private Text txt_StarCount;
    private Text txt_CountCost;
    private Text txt_FireCost;
    private Text txt_SpeedCost;
    private Text txt_Count;
    private Text txt_FireLv;
    private Text txt_SpeedLv;
    private Button btn_UpCount;
    private Button btn_UpFire;
    private Button btn_UpSpeed;
    private Button btn_BuyStar1;
    private Button btn_AddStar;
    private Button btn_WatchAd;
    private Button btn_Bg;

    public override void Init()
    {
        // Each string must match the object name that GetGo searches for, or the field behind it
        // is not bound to the intended control.
        txt_StarCount = GetGo<Text>("txtStar");
        txt_CountCost = GetGo<Text>("txtCountCost");
        txt_FireCost = GetGo<Text>("txtFireCost");
        txt_SpeedCost = GetGo<Text>("txtSpeedCost");
        txt_Count = GetGo<Text>("txtCount");
        txt_FireLv = GetGo<Text>("txtFireLevel");
        txt_SpeedLv = GetGo<Text>("txtSpeedLevel");
        btn_UpCount = GetGo<Button>("btnUpCount");
        btn_UpFire = GetGo<Button>("btnUpFire");
        btn_UpSpeed = GetGo<Button>("btnUpSpeed");
        btn_BuyStar1 = GetGo<Button>("btnBuyStar1");
        btn_AddStar = GetGo<Button>("btnAddStar");
        btn_WatchAd = GetGo<Button>("btnWatchAd");
        btn_Bg = GetGo<Button>("imgBg");

        AddEventOnBtn(btn_UpCount, OnClickCountUp);
        AddEventOnBtn(btn_UpFire, OnClickFireUp);
        AddEventOnBtn(btn_UpSpeed, OnClickSpeedUp);
        // btnBuyStar1 is wired to OnClickBuyStar2, which opens the shop, and btnWatchAd to
        // OnClickBuyStar1, which makes the MIManager call.
        AddEventOnBtn(btn_BuyStar1, OnClickBuyStar2);
        AddEventOnBtn(btn_AddStar, OnClickAddStar);
        AddEventOnBtn(btn_WatchAd, OnClickBuyStar1);
        // The background image acts as a button, and clicking it moves to the start panel.
        AddEventOnBtn(btn_Bg, NextClick);
    }

    /// <summary>
    /// Runs base.Enter first, then rebuilds the button tints and every displayed value, so the
    /// panel matches GameMain's current state each time it opens.
    /// </summary>
    public override void Enter()
    {
        base.Enter();
        ChangeBtnColor();
        UpdateStarCount();
        UpdateBallCost();
        UpdateFireCost();
        UpdateSpeedCost();
        UpdateBall();
        UpdateFireLevel();
        UpdateSpeedLevel();
    }

    private void UpdateStarCount()
    {
        // The star count passes through CountShowChange for display, while levels and costs use
        // plain ToString.
        txt_StarCount.text = MonoSingleton<GameMain>.Instance.CountShowChange(MonoSingleton<GameMain>.Instance.star);
    }

    private void UpdateBall()
    {
        txt_Count.text = MonoSingleton<GameMain>.Instance.ballCount.ToString();
    }

    private void UpdateBallCost()
    {
        txt_CountCost.text = MonoSingleton<GameMain>.Instance.UpgradeCountCost().ToString();
    }

    private void UpdateFireLevel()
    {
        txt_FireLv.text = MonoSingleton<GameMain>.Instance.firepowerLevel.ToString();
    }

    private void UpdateFireCost()
    {
        txt_FireCost.text = MonoSingleton<GameMain>.Instance.UpgradeFireCost().ToString();
    }

    private void UpdateSpeedLevel()
    {
        txt_SpeedLv.text = MonoSingleton<GameMain>.Instance.ballSpeedLevel.ToString();
    }

    private void UpdateSpeedCost()
    {
        txt_SpeedCost.text = MonoSingleton<GameMain>.Instance.UpgradeSpeedCost().ToString();
    }

    private void OnClickCountUp()
    {
        // Argument 1 selects the ball-count upgrade, as 2 and 3 do for fire and speed below; when
        // it returns false nothing changes.
        if (MonoSingleton<GameMain>.Instance.IsUpgrade(1))
        {
            // The cost is read before the level is raised, so the charge equals the cost last
            // shown; swapping these lines would charge the post-increment value if the cost
            // depends on the level.
            MonoSingleton<GameMain>.Instance.star -= MonoSingleton<GameMain>.Instance.UpgradeCountCost();
            MonoSingleton<GameMain>.Instance.ballCountLevel++;
            // ballCount is recomputed through UpgradeCount after the increment rather than being
            // incremented directly.
            MonoSingleton<GameMain>.Instance.ballCount = MonoSingleton<GameMain>.Instance.UpgradeCount();
            UpdateBall();
            UpdateBallCost();
            UpdateStarCount();
            // Tints are refreshed because IsUpgrade is re-evaluated for all three buttons with the
            // new balance and levels.
            ChangeBtnColor();
            // Only the level is stored under this key, not ballCount itself.
            PlayerPrefs.SetInt("ballCountLevel", MonoSingleton<GameMain>.Instance.ballCountLevel);
        }
    }

    private void OnClickFireUp()
    {
        if (MonoSingleton<GameMain>.Instance.IsUpgrade(2))
        {
            // Same order as the count upgrade: charge at the current cost, raise the level, then
            // recompute firepower.
            MonoSingleton<GameMain>.Instance.star -= MonoSingleton<GameMain>.Instance.UpgradeFireCost();
            MonoSingleton<GameMain>.Instance.firepowerLevel++;
            MonoSingleton<GameMain>.Instance.firepower = MonoSingleton<GameMain>.Instance.UpgradeFire();
            UpdateFireLevel();
            UpdateFireCost();
            UpdateStarCount();
            ChangeBtnColor();
            PlayerPrefs.SetInt("firepowerLevel", MonoSingleton<GameMain>.Instance.firepowerLevel);
        }
    }

    private void OnClickSpeedUp()
    {
        if (MonoSingleton<GameMain>.Instance.IsUpgrade(3))
        {
            // Speed follows the same sequence, with ballSpeed recomputed from UpgradeSpeed after
            // the level increment.
            MonoSingleton<GameMain>.Instance.star -= MonoSingleton<GameMain>.Instance.UpgradeSpeedCost();
            MonoSingleton<GameMain>.Instance.ballSpeedLevel++;
            MonoSingleton<GameMain>.Instance.ballSpeed = MonoSingleton<GameMain>.Instance.UpgradeSpeed();
            UpdateSpeedLevel();
            UpdateSpeedCost();
            UpdateStarCount();
            ChangeBtnColor();
            PlayerPrefs.SetInt("ballSpeedLevel", MonoSingleton<GameMain>.Instance.ballSpeedLevel);
        }
    }

    /// <summary>
    /// A null material restores the Image's default rendering when IsUpgrade passes; otherwise the
    /// material at UI/GrayMaterial is loaded from Resources on each call.
    /// </summary>
    private void ChangeBtnColor()
    {
        if (MonoSingleton<GameMain>.Instance.IsUpgrade(1))
        {
            btn_UpCount.GetComponent<Image>().material = null;
        }
        else
        {
            btn_UpCount.GetComponent<Image>().material = Resources.Load<Material>("UI/GrayMaterial");
        }

        if (MonoSingleton<GameMain>.Instance.IsUpgrade(2))
        {
            btn_UpFire.GetComponent<Image>().material = null;
        }
        else
        {
            btn_UpFire.GetComponent<Image>().material = Resources.Load<Material>("UI/GrayMaterial");
        }

        if (MonoSingleton<GameMain>.Instance.IsUpgrade(3))
        {
            btn_UpSpeed.GetComponent<Image>().material = null;
        }
        else
        {
            btn_UpSpeed.GetComponent<Image>().material = Resources.Load<Material>("UI/GrayMaterial");
        }
    }

    private void OnClickBuyStar1()
    {
        // Sends the string attribute_double through UnityToAndroid; this method neither waits for
        // nor applies any result.
        MonoSingleton<MIManager>.Instance.UnityToAndroid("attribute_double");
    }

    private void OnClickBuyStar2()
    {
        // Both star buttons open the same ShopUICtr popup.
        Singleton<QUISingleton>.Instance.OpenPanel<ShopUICtr>(ePanelType.Popup);
    }

    private void OnClickAddStar()
    {
        Singleton<QUISingleton>.Instance.OpenPanel<ShopUICtr>(ePanelType.Popup);
    }

    public override void Exit()
    {
        // Exit adds nothing beyond the base behaviour, and End below is empty.
        base.Exit();
    }

    public override void End()
    {
    }

    private void NextClick()
    {
        // Opens StartUICtr as a window panel; any effect on this panel is left to QUISingleton.
        Singleton<QUISingleton>.Instance.OpenPanel<StartUICtr>(ePanelType.Window);
    }
}
