/*
 * Shop popup selling star packs. Each pack button stores its product key in key and hands it to
 * MIManager: four packs go through UnityToAndroid and the double-coins product through Pay2.
 * Updates come back as events: UpdateCoinShow redraws the star total, and ShowBtnState disables
 * the double button once PlayerPrefs "DoubleCoin" is "true". Enter runs both handlers so the popup
 * opens up to date, and the background closes it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 购物 界面
/// </summary>
public class ShopUICtr : QUIPanel
{
    #region UI

    Button btn_BuyStar1;//300
    Button btn_BuyStar2;//1500
    Button btn_BuyStar3;//7000
    Button btn_BuyStar4;//20000
    Button btn_BuyStar5;//double
    Button btn_Bg;
    Text txt_StarCount;
    int i;
    int j;
    /// <summary>
    /// Holds the product key of the last purchase request.
    /// </summary>
    string key;

    #endregion

    public override void Init()
    {
        txt_StarCount = GetGo<Text>("txtStar");

        btn_BuyStar1 = GetGo<Button>("btnBuyStar1");
        btn_BuyStar2 = GetGo<Button>("btnBuyStar2");
        btn_BuyStar3 = GetGo<Button>("btnBuyStar3");
        btn_BuyStar4 = GetGo<Button>("btnBuyStar4");
        btn_BuyStar5 = GetGo<Button>("btnBuyStar5");
        btn_Bg = GetGo<Button>("imgBg");

        AddEventOnBtn(btn_Bg, OnClickNext);
        AddEventOnBtn(btn_BuyStar1, OnClick300);
        AddEventOnBtn(btn_BuyStar2, OnClick1500);
        AddEventOnBtn(btn_BuyStar3, OnClick7000);
        AddEventOnBtn(btn_BuyStar4, OnClick20000);
        AddEventOnBtn(btn_BuyStar5, OnClickDouble);

        Singleton<QEventSingleton>.Instance.AddEvent(EventName.UpdateCoinShow, UpdateCoinShow);
        Singleton<QEventSingleton>.Instance.AddEvent(EventName.ShowBtnState, ShowBtnState);


    }
    public override void Enter()
    {
        base.Enter();
        UpdateCoinShow();
        ShowBtnState();
    }

    void OnClick300()
    {
        key = "gold_300";
        MIManager.Instance.UnityToAndroid(key);
    }

    void OnClick1500()
    {
        key = "gold_1500";
        MIManager.Instance.UnityToAndroid(key);
    }

    void OnClick7000()
    {
        key = "gold_7000";
        MIManager.Instance.UnityToAndroid(key);
    }

    void OnClick20000()
    {
        key = "gold_20000";
        MIManager.Instance.UnityToAndroid(key);
    }


    void OnClickDouble()
    {
        key = "gold_double";
        // Unlike the gold packs, this product goes through Pay2.
        MIManager.Instance.Pay2(key);
    }

    void ShowBtnState()
    {
        // The same rule as SettlementUICtr.InitStar: only the exact string "true" counts as owned.
        string temp = PlayerPrefs.GetString("DoubleCoin");
        if (temp != "true")
        {
            Debug.Log("没有双倍金币");
            btn_BuyStar5.interactable = true;
        }
        else
        {
            Debug.Log("有双倍金币");
            btn_BuyStar5.interactable = false;
        }
    }

    /// <summary>
    /// 更新商店钱的信息
    /// </summary>
    void UpdateCoinShow()
    {
        // Shows the banked total GameMain.Instance.star directly, unlike the settlement screen's
        // trailing count.
        txt_StarCount.text = GameMain.Instance.CountShowChange(GameMain.Instance.star);
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void End()
    {
    }

    public void OnClickNext()
    {
        // Closes this popup through the UI manager.
        Singleton<QUISingleton>.Instance.ClosePopupPanel(true);
    }
}
