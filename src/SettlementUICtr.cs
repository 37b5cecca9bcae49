/*
 * Result screen shown after a round. It banks the round's stars, records a new best score and
 * sells three upgrades. InitStar runs first in Enter: it stores the old total in starTemp1, puts
 * the earnings (doubled when PlayerPrefs "DoubleCoin" is "true") in starTemp2, and adds them to
 * GameMain.Instance.star at once. StarReduce only animates the display by moving starTemp2 into
 * starTemp1 one at a time. Each upgrade stops that animation, deducts the cost, raises the level,
 * saves it to PlayerPrefs and redraws the labels and the button greying.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 结算界面
/// </summary>
public class SettlementUICtr : QUIPanel
{
    #region UI

    Text txt_StarCount;
    Text txt_CurrentStar;
    Text txt_Score;
    Text txt_CountCost;
    Text txt_FireCost;
    Text txt_SpeedCost;
    Text txt_Count;
    Text txt_FireLv;
    Text txt_SpeedLv;
    Text txt_record;

    Button btn_UpCount;
    Button btn_UpFire;
    Button btn_UpSpeed;
    Button btn_WatchAd;
    Button btn_BuyStar1;
    Button btn_Bg;

    /// <summary>
    /// The star total currently on screen; it trails GameMain.Instance.star while StarReduce is
    /// counting.
    /// </summary>
    int starTemp1;
    /// <summary>
    /// Earnings not yet counted into the displayed total.
    /// </summary>
    int starTemp2;
    #endregion

    public override void Init()
    {
        txt_StarCount = GetGo<Text>("txtStar");
        txt_CurrentStar = GetGo<Text>("txtCurrentStar");
        txt_Score = GetGo<Text>("txtScore");
        txt_CountCost = GetGo<Text>("txtCountCost");
        txt_FireCost = GetGo<Text>("txtFireCost");
        txt_SpeedCost = GetGo<Text>("txtSpeedCost");
        txt_Count = GetGo<Text>("txtCount");
        txt_FireLv = GetGo<Text>("txtFireLevel");
        txt_SpeedLv = GetGo<Text>("txtSpeedLevel");
        txt_record = GetGo<Text>("txtRecord");

        btn_UpCount = GetGo<Button>("btnUpCount");
        btn_UpFire = GetGo<Button>("btnUpFire");
        btn_UpSpeed = GetGo<Button>("btnUpSpeed");
        btn_WatchAd = GetGo<Button>("btnWatchAd");
        btn_BuyStar1 = GetGo<Button>("btnBuyStar1");
        btn_Bg = GetGo<Button>("imgBg");

        AddEventOnBtn(btn_UpCount, OnClickCountUp);
        AddEventOnBtn(btn_UpFire, OnClickFireUp);
        AddEventOnBtn(btn_UpSpeed, OnClickSpeedUp);
        AddEventOnBtn(btn_WatchAd, OnClickBuyStar1);
        AddEventOnBtn(btn_BuyStar1, OnClickBuyStar2);
        AddEventOnBtn(btn_Bg, NextClick);

        Singleton<QEventSingleton>.Instance.AddEvent(EventName.ShowDoubleBtnState, ShowDoubleBtnState);
    }

    public override void Enter()
    {
        base.Enter();

        txt_record.enabled = false;
        txt_CurrentStar.enabled = true;
        InitStar();
        ShowDoubleBtnState();
        // Runs after InitStar, so GameMain.Instance.star already includes this round's earnings.
        ChangeBtnColor();
        UpdateStarCount();
        UpdateCurrentStar();
        UpdateScoreCount();
        UpdateBallCost();
        UpdateFireCost();
        UpdateSpeedCost();
        UpdateBall();
        UpdateFireLevel();
        UpdateSpeedLevel();
        // Counts the round's earnings into the shown total after a delay.
        // Started by name so the upgrades' StopCoroutine("StarReduce") can find it.
        StartCoroutine("StarReduce");
    }

    void InitStar()
    {
        starTemp1 = GameMain.Instance.star;
        // Any value other than "true", including a missing key, counts as no double coins.
        string temp = PlayerPrefs.GetString("DoubleCoin");
        if (temp != "true")
        {
            Debug.Log("没有双倍金币");
            starTemp2 = GameMain.Instance.currentStar;
        }
        else
        {
            Debug.Log("有双倍金币");
            // Example: star 100, currentStar 15, doubled: starTemp2 becomes 30, star becomes 130,
            // and the display starts at 100 with "+30".
            starTemp2 = GameMain.Instance.currentStar * 2;
        }
        GameMain.Instance.star += starTemp2;
        // Zeroed so the same earnings are not added again.
        GameMain.Instance.currentStar = 0;
    }

    public void updateStar()
    {
        txt_StarCount.text = GameMain.Instance.star.ToString();
    }

    /// <summary>
    /// 显示加上本轮获得的分数
    /// </summary>
    void UpdateStarCount()
    {
        // Shows starTemp1 rather than GameMain.Instance.star, so the display trails the real total
        // until counting ends.
        txt_StarCount.text = GameMain.Instance.CountShowChange(starTemp1);
    }

    void UpdateCurrentStar()
    {
        txt_CurrentStar.text = "+" + starTemp2.ToString();
    }

    /// <summary>
    /// 切换最新分数和最高分数的显示
    /// </summary>
    void UpdateScoreCount()
    {
        int maxScore;
        // A strict comparison, so a tie keeps the old record and does not show the record label; a
        // new best is also saved under "score".
        if (GameMain.Instance.currentScore > GameMain.Instance.RecordScore)
        {
            txt_record.enabled = true;
            Debug.Log(txt_record.enabled);
            maxScore = GameMain.Instance.currentScore;
            GameMain.Instance.RecordScore = maxScore;
            PlayerPrefs.SetInt("score", maxScore);
        }
        else
        {
            maxScore = GameMain.Instance.RecordScore;
        }
        txt_Score.text = maxScore.ToString();
    }

    void UpdateBall()
    {
        txt_Count.text = GameMain.Instance.ballCount.ToString();
    }

    void UpdateBallCost()
    {
        txt_CountCost.text = GameMain.Instance.UpgradeCountCost().ToString();
    }

    void UpdateFireLevel()
    {
        txt_FireLv.text = GameMain.Instance.firepowerLevel.ToString();
    }

    void UpdateFireCost()
    {
        txt_FireCost.text = GameMain.Instance.UpgradeFireCost().ToString();
    }

    void UpdateSpeedLevel()
    {
        txt_SpeedLv.text = GameMain.Instance.ballSpeedLevel.ToString();
    }

    void UpdateSpeedCost()
    {
        txt_SpeedCost.text = GameMain.Instance.UpgradeSpeedCost().ToString();
    }

    void OnClickCountUp()
    {
        // IsUpgrade is passed 1 for ball count, 2 for firepower and 3 for speed, and the same
        // numbers are used in ChangeBtnColor.
        if (GameMain.Instance.IsUpgrade(1))
        {
            // Upgrades show the new total immediately, so the running count is stopped and the
            // pending amount zeroed.
            StopCoroutine("StarReduce");
            // The cost is read before the level increment, so the player pays the current level's
            // price; UpgradeCount is read after the increment to get the new ball count.
            GameMain.Instance.star -= GameMain.Instance.UpgradeCountCost();
            GameMain.Instance.ballCountLevel++;
            GameMain.Instance.ballCount = GameMain.Instance.UpgradeCount();
            starTemp1 = GameMain.Instance.star;
            // Nothing is left to count, so the earnings label is hidden as at the loop's end.
            starTemp2 = 0;
            txt_CurrentStar.enabled = false;
            UpdateBall();
            UpdateBallCost();
            UpdateStarCount();
            ChangeBtnColor();
            PlayerPrefs.SetInt("ballCountLevel", GameMain.Instance.ballCountLevel);
        }
    }

    void OnClickFireUp()
    {
        if (GameMain.Instance.IsUpgrade(2))
        {
            StopCoroutine("StarReduce");
            GameMain.Instance.star -= GameMain.Instance.UpgradeFireCost();
            GameMain.Instance.firepowerLevel++;
            GameMain.Instance.firepower = GameMain.Instance.UpgradeFire();
            starTemp1 = GameMain.Instance.star;
            starTemp2 = 0;
            txt_CurrentStar.enabled = false;
            ChangeBtnColor();
            UpdateFireLevel();
            UpdateFireCost();
            UpdateStarCount();
            PlayerPrefs.SetInt("firepowerLevel", GameMain.Instance.firepowerLevel);
        }
    }

    void OnClickSpeedUp()
    {
        if (GameMain.Instance.IsUpgrade(3))
        {
            // When nothing is left to count, the coroutine is not stopped; its loop then sees 0
            // and only hides the label.
            if (starTemp2 > 0)
            {
                StopCoroutine("StarReduce");
            }
            GameMain.Instance.star -= GameMain.Instance.UpgradeSpeedCost();
            GameMain.Instance.ballSpeedLevel++;
            GameMain.Instance.ballSpeed = GameMain.Instance.UpgradeSpeed();
            starTemp1 = GameMain.Instance.star;
            starTemp2 = 0;
            txt_CurrentStar.enabled = false;
            ChangeBtnColor();
            UpdateSpeedLevel();
            UpdateSpeedCost();
            UpdateStarCount();
            PlayerPrefs.SetInt("ballSpeedLevel", GameMain.Instance.ballSpeedLevel);
        }
    }

    /// <summary>
    /// An upgrade button is greyed with the shared GrayMaterial when IsUpgrade is false, and a null
    /// material restores the default look.
    /// </summary>
    void ChangeBtnColor()
    {
        if (GameMain.Instance.IsUpgrade(1))
        {
            btn_UpCount.GetComponent<Image>().material = null;
        }
        else
        {
            btn_UpCount.GetComponent<Image>().material = Resources.Load<Material>("UI/GrayMaterial");
        }
        if (GameMain.Instance.IsUpgrade(2))
        {
            btn_UpFire.GetComponent<Image>().material = null;
        }
        else
        {
            btn_UpFire.GetComponent<Image>().material = Resources.Load<Material>("UI/GrayMaterial");
        }
        if (GameMain.Instance.IsUpgrade(3))
        {
            btn_UpSpeed.GetComponent<Image>().material = null;
        }
        else
        {
            btn_UpSpeed.GetComponent<Image>().material = Resources.Load<Material>("UI/GrayMaterial");
        }
    }

    /// <summary>
    /// Sends the ad request for double coins to the Android side.
    /// </summary>
    void OnClickBuyStar1()//看广告得双倍
    {
        MIManager.Instance.UnityToAndroid("attribute_double");
    }

    void OnClickBuyStar2()//买双倍得金币
    {
        Singleton<QUISingleton>.Instance.OpenPanel<ShopUICtr>(ePanelType.Popup);
    }

    void ShowDoubleBtnState()
    {
        // The button can be pressed only while the double buff is inactive.
        if (!GameMain.Instance.isDoubleBuff)
        {
            btn_WatchAd.interactable = true;
        }
        else
        {
            btn_WatchAd.interactable = false;
        }
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void End()
    {
    }

    /// <summary>
    /// 点击事件切换主菜单界面
    /// </summary>
    public void NextClick()
    {
        Singleton<QUISingleton>.Instance.OpenPanel<StartUICtr>(ePanelType.Window);
    }

    /// <summary>
    /// 延迟消失
    /// </summary>
    System.Collections.IEnumerator StarReduce()
    {
        // Counting starts after 2 s of scaled time. Trace: 30 pending stars take 30 × 0.1 = 3 s
        // more, and each tick subtracts 1 from the label and adds 1 to the total.
        yield return new WaitForSeconds(2f);
        while (starTemp2 > 0)
        {
            yield return new WaitForSeconds(0.1f);
            starTemp2--;
            UpdateCurrentStar();
            starTemp1++;
            UpdateStarCount();
        }
        // Hidden once all earnings are counted, the same state the upgrade handlers set directly.
        txt_CurrentStar.enabled = false;
    }
}
