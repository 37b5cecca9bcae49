/*
 * In-game HUD panel. Init looks up its widgets and subscribes handlers to global game events, and
 * from then on the game updates this display by raising those events (star, score, ball count,
 * buff banner, glow, death warning). Enter refreshes the counters from GameMain.Instance and
 * clears the death line, glow and animator flag each time the panel opens. Pausing and the stop
 * background both change Time.timeScale and GameMain.Instance.isReady together; resuming from the
 * stop background also starts a random buff. The buff banner and the glow each run a tween plus a
 * coroutine started by name, so a new request can stop the previous one.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class InGameUICtr : QUIPanel
{
    Text txt_StarCount;
    Text txt_Score;
    Text txt_BallCount;

    Button btn_Pause;
    Button btn_StopBG;

    Image img_DeadLine;
    Image img_BuffTime;
    Image img_Breath;
    Image img_People;

    Animator mAni;

    BatteryCtr batC;

    Sequence seq;
    Tween breathFade;

    public override void Init()
    {
        txt_StarCount = GetGo<Text>("txtStar");
        txt_Score = GetGo<Text>("txtScore");
        txt_BallCount = GetGo<Text>("txtBallCount");
        img_BuffTime = GetGo<Image>("imgBuffTime");
        img_DeadLine = GetGo<Image>("imgFailLine");
        img_Breath = GetGo<Image>("imgBreath");
        img_People = GetGo<Image>("imgPeople");
        btn_Pause = GetGo<Button>("btnStop");
        btn_StopBG = GetGo<Button>("btnStopBG");
        mAni = transform.Find("imgPeople").GetComponent<Animator>();

        Singleton<QEventSingleton>.Instance.AddEvent(EventName.CoinsNumShow, CoinsNumShow);
        Singleton<QEventSingleton>.Instance.AddEvent(EventName.ScoreNumShow, ScoreNumShow);
        Singleton<QEventSingleton>.Instance.AddEvent(EventName.BeforeDead, BeforeDead);
        Singleton<QEventSingleton>.Instance.AddEvent(EventName.UpdateBallCount, UpdateBallCount);
        Singleton<QEventSingleton>.Instance.AddEvent(EventName.ShowBuffTime, ShowBuffTime);
        Singleton<QEventSingleton>.Instance.AddEvent(EventName.ShowBreath, ShowBreath);
        Singleton<QEventSingleton>.Instance.AddEvent(EventName.StopDeadBreath, StopDeadBreath);

        AddEventOnBtn(btn_Pause, OnClickPause);
        AddEventOnBtn(btn_StopBG, OnClickStopGame);

        // The death line is set in world position so it sits at the same y as
        // GameMain.Instance.bottomLimit.
        img_DeadLine.rectTransform.position = new Vector3(0, GameMain.Instance.bottomLimit.y, 100);
        // Parks the banner 900 units right of its anchor, off screen; ImgBuffTimeMove slides it in
        // from here.
        img_BuffTime.rectTransform.localPosition = new Vector3(900, 0, 0);

        batC = transform.Find("imgPeople/Send").GetComponent<BatteryCtr>();

    }

    public override void Enter()
    {
        base.Enter();
        CoinsNumShow();
        ScoreNumShow();
        UpdateBallCount();
        img_DeadLine.enabled = false;
        mAni.SetBool("isDead", false);
        img_Breath.enabled = false;
        batC.Reset();
    }

    /// <summary>
    /// i picks the sprite: 0 ice, 1 speed, 2 fire; any other value leaves the current sprite as it
    /// is.
    /// </summary>
    void ShowBuffTime(float i)
    {
        Debug.Log("ShowBuffImg " + i);
        // Stopping by name only finds the coroutine because it is started by string below.
        StopCoroutine("ImgBuffTimeMove");
        // A banner still sliding is stopped and parked again, as the stopped coroutine would have
        // done, so the new slide starts from 900.
        if (seq != null)
        {
            seq.Kill();
        }
        img_BuffTime.transform.localPosition = new Vector3(900, 0, 0);

        if (i == 0)
        {
            img_BuffTime.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/imgIceTime");
        }
        else if (i == 1)
        {
            img_BuffTime.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/imgSpeedTime");
        }
        else if (i == 2)
        {
            img_BuffTime.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/imgFireTime");
        }

        // Resizes the image to the newly loaded sprite, since the three banners may differ in
        // size.
        img_BuffTime.SetNativeSize();

        StartCoroutine("ImgBuffTimeMove");
    }

    System.Collections.IEnumerator ImgBuffTimeMove()
    {
        seq = DOTween.Sequence();
        // Trace from x=900: a 0.5 s linear move brings it to 0, it holds there for 1 s, then a 0.2
        // s move takes it to -900, off the left side, after 1.7 s in all.
        seq.Append(img_BuffTime.transform.DOBlendableLocalMoveBy(new Vector3(-900, 0, 0), 0.5f).SetEase(Ease.Linear))
            .AppendInterval(1f)
            .Append(img_BuffTime.transform.DOBlendableLocalMoveBy(new Vector3(-900, 0, 0), 0.2f));

        // WaitForSeconds runs on scaled time, so while Time.timeScale is 0 the reset is delayed.
        yield return new WaitForSeconds(2.5f);

        img_BuffTime.sprite = null;
        img_BuffTime.transform.localPosition = new Vector3(900, 0, 0);
    }

    void UpdateBallCount()
    {
        txt_BallCount.text = GameMain.Instance.maxShootBallCount.ToString();
    }

    void CoinsNumShow()
    {
        txt_StarCount.text = GameMain.Instance.currentStar.ToString();
    }

    void ScoreNumShow()
    {
        txt_Score.text = GameMain.Instance.currentScore.ToString();
    }

    void OnClickPause()//暂停
    {
        // With timeScale 0, scaled-time tweens and coroutine waits stop until PauseUICtr sets it
        // back to 1.
        Time.timeScale = 0;
        GameMain.Instance.isReady = false;
        Singleton<QUISingleton>.Instance.OpenPanel<PauseUICtr>(ePanelType.Popup);
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void End()
    {
    }

    /// <summary>
    /// 玩家表现的法
    /// </summary>
    void BeforeDead()
    {
        img_DeadLine.enabled = true;
        // Fades the line to half alpha over one second.
        img_DeadLine.DOFade(.5f, 1);
    }

    /// <summary>
    /// 玩家表现的法
    /// </summary>
    void StopDeadBreath()
    {
        // The line is hidden at once; the fade back to 0 runs on the hidden image.
        img_DeadLine.enabled = false;
        img_DeadLine.DOFade(0, 1);
    }

    public void StopAni(bool isDead)
    {
        // Enter resets this flag to false each time the panel opens.
        mAni.SetBool("isDead", isDead);
    }

    void OnClickStopGame()
    {
        btn_StopBG.gameObject.SetActive(false);
        GameMain.Instance.isReady = true;
        Time.timeScale = 1;
        // Random.Range with int bounds excludes the upper one, so temp is 0, 1 or 2; it selects
        // both the BuffType and the glow sprite BLN_0 to BLN_2.
        int temp = Random.Range(0, 3);
        GameMain.Instance.Startbuff((BuffType)temp, 10);
        // The glow lasts 10 s, the same duration that is passed to Startbuff.
        ShowBreath2(temp);
    }

    /// <summary>
    /// Freezes play and shows the full-screen stop button; tapping it runs OnClickStopGame, which
    /// undoes both steps.
    /// </summary>
    public void ShowStopBg()
    {
        btn_StopBG.gameObject.SetActive(true);
        GameMain.Instance.isReady = false;
        Time.timeScale = 0;
    }

    void ShowBreath(float serial)
    {
        StopCoroutine("EBreath");
        img_Breath.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        // serial is a float, and concatenation formats it, so 1f gives "UI/BLN_1".
        string str = "UI/BLN_" + serial;
        img_Breath.sprite = Resources.Load<Sprite>(str);
        img_Breath.color = Color.white;
        img_Breath.enabled = true;
        // Glows from events last 8 s, while ShowBreath2 uses 10 s. Only this path first resets the
        // colour to opaque white.
        StartCoroutine("EBreath", 8);
    }

    void ShowBreath2(float serial)
    {
        StopCoroutine("EBreath");
        string str = "UI/BLN_" + serial;
        img_Breath.sprite = Resources.Load<Sprite>(str);
        img_Breath.enabled = true;
        StartCoroutine("EBreath", 10);
    }

    /// <summary>
    /// 背景光影响
    /// </summary>
    System.Collections.IEnumerator EBreath(int buffTime)
    {
        // Yoyo with -1 loops pulses alpha between full and zero until the next glow kills it.
        if (breathFade != null)
        {
            breathFade.Kill();
        }
        breathFade = img_Breath.GetComponent<Image>().DOFade(0, 1).SetLoops(-1, LoopType.Yoyo);

        yield return new WaitForSeconds(buffTime);
        Debug.Log(buffTime);
        // Restores full alpha because the yoyo fade may have stopped anywhere between 0 and 1.
        img_Breath.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        img_Breath.enabled = false;
    }
}
