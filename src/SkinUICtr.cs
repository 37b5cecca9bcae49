/*
 * Runs the skin selection panel: Init looks up its toggles, buttons and skin box by name, wires
 * their handlers and marks skin 0 as unlocked in PlayerPrefs. Enter grays the buy buttons the star
 * balance cannot cover. It then sets each slot in the skin box from the saved "used" index and its
 * "skinN" unlock key, and shows the star count. Checking a use toggle reaches UpdateToggle, which
 * hands that skin's colour list and index to CreateCtr and saves it as "used". A purchase takes
 * stars from GameMain, writes the skin's unlock key and swaps the slot's buy button for its
 * toggle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 皮肤界面
/// </summary>
public class SkinUICtr : QUIPanel
{
    private Text txt_StarCount;
    private Toggle btn_Use0;
    private Toggle btn_Use1;
    private Toggle btn_Use2;
    private Toggle btn_Use3;
    private Toggle btn_Use4;
    private Toggle btn_Use5;

    private Button btn_Buy1;
    private Button btn_Buy2;
    private Button btn_Buy3;
    private Button btn_Buy4;
    private Button btn_Buy5;
    private Button btn_BuyStar;

    private Image img_Use;
    private Image img_SkinBox;

    private Button btn_Bg;   //返回开始界面的按钮

    /// <summary>
    /// Holds the index of whichever use toggle last changed, whether it was checked or unchecked.
    /// </summary>
    private int selectedSkin;
    /// <summary>
    /// Star prices for skins 1 to 5. Buying and the non-gray look both need a balance strictly
    /// greater than the price, so 300 stars is not enough for skin 1 but 301 is.
    /// </summary>
    private int unlockCost1 = 300;
    private int unlockCost2 = 300;
    private int unlockCost3 = 1500;
    private int unlockCost4 = 2800;
    private int unlockCost5 = 8888;

    private string Bg1Path;
    private string Bg2Path;

    /// <summary>
    /// After ShowSkin this is the same list object stored in colorDic for that skin and handed to
    /// CreateCtr, because List is a reference type; a change made through one is seen through all
    /// three.
    /// </summary>
    private List<Color> newColor = new List<Color>();

    /// <summary>
    /// 标准初始化加载
    /// </summary>
    public override void Init()
    {
        txt_StarCount = GetGo<Text>("txtStar");

        btn_Use0 = GetGo<Toggle>("btnUse0");
        btn_Use1 = GetGo<Toggle>("btnUse1");
        btn_Use2 = GetGo<Toggle>("btnUse2");
        btn_Use3 = GetGo<Toggle>("btnUse3");
        btn_Use4 = GetGo<Toggle>("btnUse4");
        btn_Use5 = GetGo<Toggle>("btnUse5");

        btn_Buy1 = GetGo<Button>("btnBuy1");
        btn_Buy2 = GetGo<Button>("btnBuy2");
        btn_Buy3 = GetGo<Button>("btnBuy3");
        btn_Buy4 = GetGo<Button>("btnBuy4");
        btn_Buy5 = GetGo<Button>("btnBuy5");
        btn_BuyStar = GetGo<Button>("btnBuyStar");

        img_SkinBox = GetGo<Image>("imgSkinBox");

        btn_Bg = GetGo<Button>("imgBg");

        // A Toggle raises onValueChanged whenever isOn actually changes, including when code sets
        // it, as Enter and the buy handlers do, not only when tapped.
        btn_Use0.onValueChanged.AddListener(OnClickUseSkin0);
        btn_Use1.onValueChanged.AddListener(OnClickUseSkin1);
        btn_Use2.onValueChanged.AddListener(OnClickUseSkin2);
        btn_Use3.onValueChanged.AddListener(OnClickUseSkin3);
        btn_Use4.onValueChanged.AddListener(OnClickUseSkin4);
        btn_Use5.onValueChanged.AddListener(OnClickUseSkin5);
        AddEventOnBtn(btn_Buy1, OnClickBuy1);
        AddEventOnBtn(btn_Buy2, OnClickBuy2);
        AddEventOnBtn(btn_Buy3, OnClickBuy3);
        AddEventOnBtn(btn_Buy4, OnClickBuy4);
        AddEventOnBtn(btn_Buy5, OnClickBuy5);
        AddEventOnBtn(btn_Bg, NextClick);
        AddEventOnBtn(btn_BuyStar, OnClickAddStar);

        //初始选中0
        selectedSkin = 0;
        Bg1Path = "UI/BT_hui";
        Bg2Path = "UI/BT_lan";

        //默认解锁0
        PlayerPrefs.SetInt("skin0", 1);
    }

    public override void Enter()
    {
        base.Enter();

        // The buy buttons are regrayed on every entry because the star balance may have changed on
        // other panels.
        ChangeBtnColor();

        //刷新图标
        int use = PlayerPrefs.GetInt("used");
        // Each child of the skin box is one slot. The character at index 4 of its name is the skin
        // digit, child 1 holds the use toggle, and child 2 is shown in its place while locked. A
        // shorter name or a non-digit there makes Substring or int.Parse throw, and only skins 0
        // to 9 can be addressed. PlayerPrefs.GetInt returns 0 for a missing key, so "used"
        // defaults to skin 0 and skins never saved count as locked.
        foreach (Transform item in img_SkinBox.transform)
        {
            string skinName = "skin" + item.name.Substring(4, 1);
            // Example: if "used" is saved as 2, the slot whose name has 2 at index 4 is checked
            // and every other slot is unchecked.
            if (int.Parse(item.name.Substring(4, 1)) == use)
            {
                item.GetChild(1).GetComponent<Toggle>().isOn = true;
            }
            else
            {
                item.GetChild(1).GetComponent<Toggle>().isOn = false;
            }
            if (PlayerPrefs.GetInt(skinName) == 0)
            {
                item.GetChild(1).gameObject.SetActive(false);
                item.GetChild(2).gameObject.SetActive(true);
            }
            else
            {
                item.GetChild(1).gameObject.SetActive(true);
                item.GetChild(2).gameObject.SetActive(false);
            }
            // Only a checked call uses the skin argument, so for the checked slot this re-applies
            // the saved skin's colours and saves "used" again. Unchecked slots only get the plain
            // label.
            UpdateToggle(item.GetChild(1), item.GetChild(1).GetComponent<Toggle>().isOn, use);
        }

        CoinsNumShow();
    }

    /// <summary>
    /// Checking a toggle applies that skin and saves it as "used", while unchecking only changes the
    /// label.
    /// </summary>
    private void UpdateToggle(Transform tf, bool check, int skin)
    {
        if (check)
        {
            ShowSkin(skin);
            PlayerPrefs.SetInt("used", skin);
            // Child 1 of the toggle's transform is expected to carry the Text label.
            tf.transform.GetChild(1).GetComponent<Text>().text = "使用中";
        }
        else
        {
            tf.transform.GetChild(1).GetComponent<Text>().text = "使用";
        }
    }

    private void CoinsNumShow()
    {
        // GameMain formats the raw star count through CountShowChange. The label is refreshed on
        // entry and after each purchase.
        txt_StarCount.text = MonoSingleton<GameMain>.Instance.CountShowChange(MonoSingleton<GameMain>.Instance.star);
    }

    private void OnClickUseSkin0(bool check)
    {
        // All six use handlers share this shape: each passes its own fixed index, and both
        // checking and unchecking reach UpdateToggle.
        selectedSkin = 0;
        UpdateToggle(btn_Use0.transform, check, selectedSkin);
    }

    private void OnClickUseSkin1(bool check)
    {
        selectedSkin = 1;
        UpdateToggle(btn_Use1.transform, check, selectedSkin);

    }

    private void OnClickUseSkin2(bool check)
    {
        selectedSkin = 2;
        UpdateToggle(btn_Use2.transform, check, selectedSkin);

    }

    private void OnClickUseSkin3(bool check)
    {
        selectedSkin = 3;
        UpdateToggle(btn_Use3.transform, check, selectedSkin);

    }

    private void OnClickUseSkin4(bool check)
    {
        selectedSkin = 4;
        UpdateToggle(btn_Use4.transform, check, selectedSkin);

    }

    private void OnClickUseSkin5(bool check)
    {
        selectedSkin = 5;
        UpdateToggle(btn_Use5.transform, check, selectedSkin);

    }

    private void OnClickBuy1()
    {
        // The purchase steps run in this order: take the stars, refresh the label, persist the
        // unlock, hide the buy button, and show the toggle unchecked. Last, the remaining buy
        // buttons are regrayed against the lower balance. Setting isOn to false raises the
        // listener only if the toggle was checked.
        if (MonoSingleton<GameMain>.Instance.star > unlockCost1)
        {
            MonoSingleton<GameMain>.Instance.star -= unlockCost1;
            CoinsNumShow();
            LevelUnlock(1);
            btn_Buy1.gameObject.SetActive(false);
            btn_Use1.isOn = false;
            btn_Use1.gameObject.SetActive(true);

            ChangeBtnColor();
        }
    }

    private void OnClickBuy2()
    {
        if (MonoSingleton<GameMain>.Instance.star > unlockCost2)
        {
            MonoSingleton<GameMain>.Instance.star -= unlockCost2;
            CoinsNumShow();
            LevelUnlock(2);
            btn_Buy2.gameObject.SetActive(false);
            btn_Use2.isOn = false;
            btn_Use2.gameObject.SetActive(true);

            ChangeBtnColor();
        }
    }

    private void OnClickBuy3()
    {
        if (MonoSingleton<GameMain>.Instance.star > unlockCost3)
        {
            // For skins 3 to 5 the unlock is written before the stars are taken; the stored result
            // matches skins 1 and 2.
            LevelUnlock(3);
            MonoSingleton<GameMain>.Instance.star -= unlockCost3;
            CoinsNumShow();
            btn_Buy3.gameObject.SetActive(false);
            btn_Use3.isOn = false;
            btn_Use3.gameObject.SetActive(true);

            ChangeBtnColor();
        }
    }

    private void OnClickBuy4()
    {
        if (MonoSingleton<GameMain>.Instance.star > unlockCost4)
        {
            LevelUnlock(4);
            MonoSingleton<GameMain>.Instance.star -= unlockCost4;
            CoinsNumShow();
            btn_Buy4.gameObject.SetActive(false);
            btn_Use4.isOn = false;
            btn_Use4.gameObject.SetActive(true);

            ChangeBtnColor();
        }
    }

    private void OnClickBuy5()
    {
        if (MonoSingleton<GameMain>.Instance.star > unlockCost5)
        {
            LevelUnlock(5);
            MonoSingleton<GameMain>.Instance.star -= unlockCost5;
            CoinsNumShow();
            btn_Buy5.gameObject.SetActive(false);
            btn_Use5.isOn = false;
            btn_Use5.gameObject.SetActive(true);

            ChangeBtnColor();
        }
    }

    //  0：未解锁  1 ：已解锁
    private void LevelUnlock(int name)
    {
        // The key is written as 1 only while still 0, so buying an already unlocked skin leaves it
        // as it is. Save then flushes every pending PlayerPrefs change to disk, including any
        // "used" value set earlier.
        string skinName = "skin" + name.ToString();
        if (PlayerPrefs.GetInt(skinName) == 0)
        {
            PlayerPrefs.SetInt(skinName, 1);
        }
        PlayerPrefs.Save();
    }

    private void ShowSkin(int skin)
    {
        // colorDic is indexed by skin number. CreateCtr receives both that colour list and the
        // same number as effectSerial.
        newColor = Singleton<SetColor>.Instance.colorDic[skin];

        MonoSingleton<CreateCtr>.Instance.blockColors = newColor;
        MonoSingleton<CreateCtr>.Instance.effectSerial = skin;
    }

    private void OnClickAddStar()
    {
        Singleton<QUISingleton>.Instance.OpenPanel<ShopUICtr>(ePanelType.Popup);
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void End()
    {
    }

    public void NextClick()
    {
        // Wired to the background image button in Init, this returns to the start panel.
        Singleton<QUISingleton>.Instance.OpenPanel<StartUICtr>(ePanelType.Window);
    }

    /// <summary>
    /// 按钮颜色变灰
    /// </summary>
    private void ChangeBtnColor()
    {
        // Each buy button's Image gets a null material, so the default UI material applies, when
        // the balance exceeds its price, and the GrayMaterial from Resources otherwise. Buttons of
        // skins already bought are updated too, though hidden. Example: with 1000 stars, buttons 1
        // and 2 render normally and 3 to 5 are gray.
        if (MonoSingleton<GameMain>.Instance.star > unlockCost1)
        {
            btn_Buy1.GetComponent<Image>().material = null;
        }
        else
        {
            btn_Buy1.GetComponent<Image>().material = Resources.Load<Material>("UI/GrayMaterial");
        }
        if (MonoSingleton<GameMain>.Instance.star > unlockCost2)
        {
            btn_Buy2.GetComponent<Image>().material = null;
        }
        else
        {
            btn_Buy2.GetComponent<Image>().material = Resources.Load<Material>("UI/GrayMaterial");
        }
        if (MonoSingleton<GameMain>.Instance.star > unlockCost3)
        {
            btn_Buy3.GetComponent<Image>().material = null;
        }
        else
        {
            btn_Buy3.GetComponent<Image>().material = Resources.Load<Material>("UI/GrayMaterial");
        }
        if (MonoSingleton<GameMain>.Instance.star > unlockCost4)
        {
            btn_Buy4.GetComponent<Image>().material = null;
        }
        else
        {
            btn_Buy4.GetComponent<Image>().material = Resources.Load<Material>("UI/GrayMaterial");
        }
        if (MonoSingleton<GameMain>.Instance.star > unlockCost5)
        {
            btn_Buy5.GetComponent<Image>().material = null;
        }
        else
        {
            btn_Buy5.GetComponent<Image>().material = Resources.Load<Material>("UI/GrayMaterial");
        }
    }
}
