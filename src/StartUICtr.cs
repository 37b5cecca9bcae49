/*
 * Drives the start panel: Init finds its labels and buttons, wires the skin, shop, settings,
 * upgrade and sound handlers, and collects and hides the settings button's children. Enter writes
 * GameMain's three upgrade levels to PlayerPrefs and shows the saved best score and the star
 * count. The settings button slides its children open or shut: MoveToTarget computes a target y
 * for each child, Wait starts one frame-by-frame move coroutine per child, and the last child's
 * move clears the isCanClick lock. The lock is set on click and blocks new clicks while a move
 * runs. SlideStart starts a game when the left mouse button is released.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 开始界面控制脚本
/// </summary>
public class StartUICtr : QUIPanel
{
    private Text txt_Count;
    private Text txt_Score;

    private Button btn_Skin;
    private Button btn_AddStar;
    private Button btn_Set;
    private Button btn_Upgrade;
    private Button btn_Sound;

    private Image img_SetBg;
    private Image img_Sound;



    public override void Init()
    {
        txt_Count = GetGo<Text>("txtStar");
        txt_Score = GetGo<Text>("txtRecord");
        btn_Skin = GetGo<Button>("btnSkin");
        btn_AddStar = GetGo<Button>("btnAddStar");
        btn_Set = GetGo<Button>("btnSet");
        btn_Upgrade = GetGo<Button>("btnUpgrade");
        btn_Sound = GetGo<Button>("btnSound");
        img_SetBg = GetGo<Image>("imgSetBg");
        // The Image on the same btnSound object; ShowSoundButton swaps its sprite to match the
        // sound state.
        img_Sound = GetGo<Image>("btnSound");

        AddEventOnBtn(btn_Skin, OnClickSkinButton);
        AddEventOnBtn(btn_AddStar, OnClickBuyButton);
        AddEventOnBtn(btn_Set, OnClickSetButton);
        AddEventOnBtn(btn_Upgrade, OnClickUpgradeButton);
        AddEventOnBtn(btn_Sound, OnClickSound);

        // This must run after btn_Set has been resolved above.
        SetBtnInit();
    }

    public override void Enter()
    {
        base.Enter();

        // These three levels are written on every entry to the panel, taking whatever GameMain
        // currently holds.
        PlayerPrefs.SetInt("ballCountLevel", MonoSingleton<GameMain>.Instance.ballCountLevel);
        PlayerPrefs.SetInt("firepowerLevel", MonoSingleton<GameMain>.Instance.firepowerLevel);
        PlayerPrefs.SetInt("ballSpeedLevel", MonoSingleton<GameMain>.Instance.ballSpeedLevel);
        ScoreNumShow();
        StarNumShow();
    }







    //皮肤设置界面
    private void OnClickSkinButton()
    {
        Singleton<QUISingleton>.Instance.OpenPanel<SkinUICtr>(ePanelType.Window);
    }

    //买星星界面
    private void OnClickBuyButton()
    {
        Singleton<QUISingleton>.Instance.OpenPanel<ShopUICtr>(ePanelType.Popup);
    }

    //技能升级界面
    private void OnClickUpgradeButton()
    {
        Singleton<QUISingleton>.Instance.OpenPanel<UpgradeUICtr>(ePanelType.Window);
    }

    private void ScoreNumShow()
    {
        // Reads the saved "score", which is 0 if it was never saved.
        txt_Score.text = PlayerPrefs.GetInt("score").ToString();
    }

    private void StarNumShow()
    {
        txt_Count.text = MonoSingleton<GameMain>.Instance.CountShowChange(MonoSingleton<GameMain>.Instance.star);
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void End()
    {
    }

    private void StartGame()
    {
        // GameMain is set up before the in-game panel opens, and the game starts only after that
        // panel is open.
        MonoSingleton<GameMain>.Instance.SetGame();
        Singleton<QUISingleton>.Instance.OpenPanel<InGameUICtr>(ePanelType.Window);
        MonoSingleton<GameMain>.Instance.StartGame();
        Debug.Log("StartGame");
    }

    /// <summary>
    /// GetMouseButtonDown and GetMouseButtonUp are true only in the frame the button changes, so
    /// this reacts only when called during that frame. Any release starts the game, wherever the
    /// press began.
    /// </summary>
    public void SlideStart()
    {
        //按下
        if (Input.GetMouseButtonDown(0))
        {
            startFingerPos = Input.mousePosition;
        }

        //抬起
        if (Input.GetMouseButtonUp(0))
        {
            endFingerPos = Input.mousePosition;
            StartGame();
        }
    }

    public GameObject parent;
    public List<GameObject> child;
    private RectTransform contentRt;
    private Vector2 oriPosition;
    private Vector3 startFingerPos = Vector3.zero;
    private Vector3 endFingerPos = Vector3.zero;
    private float allChildHeight;
    private List<GameObject> allObj = new List<GameObject>();
    private List<float> allPos = new List<float>();
    /// <summary>
    /// Cleared by OnClickSetButton and set again only by the last child's move coroutine, so clicks
    /// during an animation are dropped.
    /// </summary>
    private bool isCanClick = true;//是否可点击标记

    /// <summary>
    /// 设置按钮初始化
    /// </summary>
    private void SetBtnInit()
    {
        // Every child of the settings button is appended to child and hidden, so the menu starts
        // collapsed. child[i] is the entry just added only if the list starts empty.
        for (int i = 0; i < btn_Set.transform.childCount; i++)
        {
            child.Add(btn_Set.transform.GetChild(i).gameObject);
            child[i].SetActive(false);
        }
    }

    private void OnClickSetButton()
    {
        if (!isCanClick)
        {
            Debug.Log("点击过快");
            return;
        }
        isCanClick = false;
        Debug.Log("开始");
        // The first child's active state stands for the whole menu: if it is active, the menu
        // collapses, otherwise it expands.
        if (btn_Set.transform.GetChild(0).gameObject.activeSelf)
        {
            Debug.Log("收回");
            MoveToTarget(btn_Set.gameObject, false);
        }
        else
        {
            Debug.Log("展开");
            MoveToTarget(btn_Set.gameObject, true);
        }
    }

    private void OnClickSound()
    {
        MonoSingleton<GameMain>.Instance.isOn_Sound = !MonoSingleton<GameMain>.Instance.isOn_Sound;
        ShowSoundButton();
    }

    private void ShowSoundButton()
    {
        if (MonoSingleton<GameMain>.Instance.isOn_Sound)
        {
            Debug.Log("yes");
            img_Sound.transform.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Sound_blue");
            Singleton<QGameSetupSingleton>.Instance.SoundEffect = true;
            // "isOnSound" stores 0 when sound is on and 1 when it is off.
            PlayerPrefs.SetInt("isOnSound", 0);
        }
        else
        {
            Debug.Log("no");
            img_Sound.transform.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Sound_white");
            Singleton<QGameSetupSingleton>.Instance.SoundEffect = false;
            PlayerPrefs.SetInt("isOnSound", 1);
        }
    }

    /// <summary>
    /// 子物体的显示与关闭状态
    /// </summary>
    /// <param name="item"></param>
    /// <param name="isShow"></param>
    private void ChildListState(GameObject item, int isShow)
    {
        // An isShow of 2 flips all children based on child[0], which needs a non-empty list. An
        // isShow of 1 shows them, and any other value hides them.
        if (isShow == 2)
        {
            isShow = child[0].activeSelf == true ? 0 : 1;
        }
        for (int i = 0; i < child.Count; i++)
        {
            child[i].SetActive(isShow == 1 ? true : false);
        }
    }

    /// <summary>
    /// 移动到目标位置
    /// </summary>
    /// <param name="item">父亲物体</param>
    /// <param name="isDown">是否展开</param>
    private void MoveToTarget(GameObject item, bool isDown)
    {
        allObj.Clear();
        allPos.Clear();
        allChildHeight = 0;
        if (isDown)
        {
            for (int i = 0; i < child.Count; i++)
            {
                // Each child is flipped; from the collapsed state, where all are hidden, they all
                // become visible.
                ReversalGameObject(child[i], 0);
                if (child[i].activeSelf)
                {
                    allChildHeight += child[i].GetComponent<RectTransform>().sizeDelta.y;
                    allObj.Add(child[i]);
                    // The target for index i is -h - 50 - (h + 39)·i, where h is that child's
                    // height. Example with h = 100: i 0 gives -150, i 1 gives -289 and i 2 gives
                    // -428.
                    allPos.Add(-child[i].GetComponent<RectTransform>().sizeDelta.y - 50 - (child[i].GetComponent<RectTransform>().sizeDelta.y + 39) * i);
                }
            }
        }
        else
        {
            for (int i = 0; i < child.Count; i++)
            {
                allObj.Add(child[i]);
                // When collapsing, every child returns to -50 and is hidden later by
                // SetObjectsPosition.
                allPos.Add(-50);
            }
        }
        StartCoroutine(SetObjectsPosition(isDown));
    }

    /// <summary>
    /// 反转游戏物体显示状态
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="state">状态： 0 ：真假转换  1：真     2：假</param>
    private void ReversalGameObject(GameObject obj, int state = 0)
    {
        // State 0 flips the object, 1 shows it, and any other value hides it.
        if (state == 0)
        {
            obj.SetActive(!obj.activeSelf);
        }
        else
        {
            obj.SetActive(state == 1 ? true : false);
        }
    }

    private IEnumerator SetObjectsPosition(bool isDown)
    {
        GameObject[] items = allObj.ToArray();
        // The items are hidden one frame after Wait returns. When closing, Wait waits for the last
        // item, the one with the longest way back, so all have reached -50 by then.
        yield return StartCoroutine(Wait(isDown));
        yield return null;
        for (int i = 0; i < items.Length; i++)
        {
            if (!isDown)
            {
                ReversalGameObject(items[i], 2);
            }
        }
        // Runs after both expanding and collapsing, once the hide step, if any, has passed.
        CostContentSize();
    }

    private IEnumerator Wait(bool isDown)
    {
        GameObject[] items = allObj.ToArray();
        float[] targets = allPos.ToArray();
        // When expanding, lastUp stays null, so the yield ends after one frame without waiting for
        // the moves; the last item's coroutine clears the click lock itself.
        Coroutine lastUp = null;
        for (int i = 0; i < items.Length; i++)
        {
            if (isDown)
            {
                StartCoroutine(GoToPointDownItem(items[i], targets[i], isDown, (items.Length - 1) == i ? true : false));
            }
            else
            {
                lastUp = StartCoroutine(GoToPointUpItem(items[i], targets[i], isDown, (items.Length - 1) == i ? true : false));
            }
        }
        yield return lastUp;
    }

    /// <summary>
    /// Pixels moved per frame, so the animation speed depends on frame rate.
    /// </summary>
    private float shiftY = 15;

    /// <summary>
    /// 展开情况下-每一个物体移动
    /// </summary>
    /// <param name="currentObj"></param>
    /// <param name="target"></param>
    /// <param name="isDown"></param>
    /// <param name="isFinish"></param>
    /// <returns></returns>
    private IEnumerator GoToPointDownItem(GameObject currentObj, float target, bool isDown, bool isFinish)
    {
        RectTransform rt = currentObj.GetComponent<RectTransform>();
        Vector2 pos = rt.localPosition;
        // Example: from -50 to a target of -150, the item steps -65, -80, … -155 over seven
        // frames, and the next line snaps it back to exactly -150.
        while (pos.y > target)
        {
            pos.y -= shiftY;
            rt.localPosition = pos;
            yield return null;
        }
        currentObj.GetComponent<RectTransform>().localPosition = new Vector2(currentObj.GetComponent<RectTransform>().localPosition.x, target);
        // The lock is released one frame after the last item settles.
        yield return null;
        if (isFinish)
        {
            isCanClick = true;
            Debug.Log("finish");
        }
    }
    /// <summary>
    /// 收回情况下-每一个物体移动
    /// </summary>
    /// <param name="currentObj"></param>
    /// <param name="target"></param>
    /// <param name="isDown"></param>
    /// <param name="isFinish"></param>
    /// <returns></returns>
    private IEnumerator GoToPointUpItem(GameObject currentObj, float target, bool isDown, bool isFinish)
    {
        RectTransform rt = currentObj.GetComponent<RectTransform>();
        Vector2 pos = rt.localPosition;
        // Example: from -289 back to -50 takes 16 steps of 15, overshooting to -49 before the snap
        // to -50.
        while (pos.y < target)
        {
            pos.y += shiftY;
            rt.localPosition = pos;
            yield return null;
        }
        currentObj.GetComponent<RectTransform>().localPosition = new Vector2(currentObj.GetComponent<RectTransform>().localPosition.x, target);

        yield return null;
        if (isFinish)
        {
            isCanClick = true;
            Debug.Log("finish");

        }
    }

    private void CostContentSize()
    {

    }


}
