/*
 * Holds the shared state of a ball-shooting block game and drives each round. Init reads the
 * screen rectangle, then derives the block width, loaded upgrade levels and boundary walls from
 * it. SetGame resets per-round counters and applies a bought doubling. StartGame spawns three
 * opening lines and then switches to playing, after which Update keeps adding lines as the spawner
 * moves. Block values, random block types, costs and stats are derived from the levels here; timed
 * buffs swap a stat and restore it from saved copies. Coins, levels and a first-launch flag
 * persist through PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

public class GameMain : MonoSingleton<GameMain>
{
    /// <summary>
    /// Persistent coin total: loaded from the playerStar key in Init, compared with the upgrade
    /// costs in IsUpgrade, and saved on quit or pause.
    /// </summary>
    [SerializeField]    public int star;                                    //金币
    [SerializeField]    public int currentScore;                            //当前积分
    public int RecordScore;                                                 //纪录积分
    [SerializeField]    public float buffTime;                              //buff时间
    [SerializeField]    float[] KValue;

    public int currentStar;                                                 //当前回合的金币

    public bool isCreateBall;                                               //判断是否创建小球
    public bool isBuffCreated;                                              //buff是否被创建 
    public bool isCol;                                                      //判断第一颗球接触
    public bool isReady;                                                    //准备就绪
    public bool isDoubleBuff;                                               //双倍奖励

    public Vector3 starGoPos = new Vector3(-2.1f, 3.5f, 0);                      //金币移动位置

    [SerializeField] public int currentWave = 1;                            //方块数
    public int ShootBallCount;                                              //计数第几个小球
    public int maxShootBallCount;                                           //最大小球数


    public int ballCount;                                                   //弹球数量
    public int ballCountLevel;
    public int firepower;                                                   //炮火
    public int firepowerLevel = 1;                                          //炮火等级
    public float ballSpeed;                                                 //球速
    public int ballSpeedLevel = 1;

    /// <summary>
    /// Copies taken before a buff or the doubling changes a stat, so that StopBuff, GameFailed and
    /// GameRestar can put the original value back.
    /// </summary>
    [SerializeField] private float tempSpeed;
    [SerializeField] private int tempFirePower;
    [SerializeField] private int tempSerial;
    [SerializeField] private int tempFirePowerLv;
    [SerializeField] private int tempSpeedLv;

    public float startX;

    BlockType2 bt;

    /// <summary>
    /// Update spawns lines only in the playing state; NextTurnCoroutine and Reborn set it, and
    /// failure and restart leave it.
    /// </summary>
    [SerializeField] private GameState gameState;

    public float blockSetSpeed;                                             //方块下砸速度

    public int LineNum;                                                     //行数
    public int BlockCount;                                                  //预设列总数，用于特殊方块计算

    public bool isCreateGrid;                                               //是否创建列
    public bool isUpgrade;                                                  //是否升级

    [SerializeField]
    public bool isCreateBoss;                                               //是否创建boss

    public float stepX;                                                     //方块宽度

    public bool isFirsrGame = true;                                         //是否第一次开始游戏

    public bool GameStart = true;

    /// <summary>
    /// NonSerialized, so the inspector cannot change it; it is always 7 when Init divides the
    /// screen width by it.
    /// </summary>
    [NonSerialized]
    public int numberOfColumn = 7;                                          //方块列
    [SerializeField] int numberOfRow = 9;                                   //方块行数

    public List<GameObject> ballList = new List<GameObject>();               //小球列表

    public Rect screenRect;                                                  //当前屏幕范围

    public GameObject lastBlockSet;                                          //最后的blockset

    InGameUICtr gameUiCtr;

    [SerializeField] private BoxCollider2D leftWall;                         //游戏边界碰撞体
    [SerializeField] private BoxCollider2D rightWall;
    [SerializeField] private BoxCollider2D bottomWall;
    [SerializeField] private BoxCollider2D topWall;
    [SerializeField] private Transform background;
    public Vector3 bottomLimit;

    public bool isOn_Sound = true;                                         //开启音效音乐
    public bool isOn_Music = true;

    /// <summary>
    /// The buff currently applied, or none; StopBuff reads it to decide which stat to restore.
    /// </summary>
    [SerializeField] private BuffType bt1;
    /// <summary>
    /// Weights passed to Get; each array sums to 1.
    /// </summary>
    float[] weights1 = new float[] { 0.6f, 0.3f, 0.1f };
    float[] bossWeights = new float[] { 0.8f, 0.2f };
    /// <summary>
    /// Real-time stamps of the last two Escape presses, compared with Interval to detect a double
    /// press.
    /// </summary>
    private float firstClicked;
    private float secondClicked;
    public float Interval = 0.5f;

    int uiLayerMask;

    void Start()
    {
    }

    void Update()
    {
        if (gameState == GameState.playing)
        {
            // A new line is created once the spawner's tracked position has risen far enough above
            // the last spawned block set.
            Vector3 posVector = CreateCtr.Instance.vector;

            float currentY = posVector.y;

            if (lastBlockSet != null)
            {
                Vector3 spawnPos = lastBlockSet.transform.position;

                if (LineNum < 12)
                {
                    if ((currentY - spawnPos.y) > (stepX + 0.12f))
                    {
                        CreateCtr.Instance.CreateLine();
                    }
                }
                else
                {
                    if ((currentY - spawnPos.y) > (stepX + 0.12f) * 2f)
                    {
                        CreateCtr.Instance.CreateLine();
                    }
                }
            }
            else
            {
                CreateCtr.Instance.CreateLine();
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Singleton<QUISingleton>.Instance.OpenPanel<QuitUICtr>(ePanelType.Popup);
            // Real time is used so presses still count while Time.timeScale is 0.
            secondClicked = Time.realtimeSinceStartup;
            // Two presses less than Interval apart (0.5 s by default) quit the app; otherwise this
            // press becomes the reference for the next one.
            if (secondClicked - firstClicked < Interval)
            {
                print("clicked");
                Application.Quit();
            }
            else
            {
                firstClicked = secondClicked;
                Debug.Log("Unclicked");
            }
        }
    }

    /// <summary>
    /// 初始化游戏
    /// </summary>
    public void SetGame()
    {
        GameStart = true;
        isCreateBall = true;
        isCol = false;
        blockSetSpeed = 0.3f;
        ShootBallCount = 0;
        // The levels are saved before any doubling, so GameFailed and GameRestar can restore them
        // after a doubled round.
        tempSpeedLv = ballSpeedLevel;
        tempFirePowerLv = firepowerLevel;

        // A bought doubling lasts one round. It doubles the balls shot and the fire and speed
        // levels, then recomputes the stats. Example: 4 balls, fire level 3 and speed level 2 give
        // 8 balls, firepower 6 and speed 4 × 0.1 + 12.4 = 12.8.
        if (isDoubleBuff)
        {
            maxShootBallCount = ballCount * 2;
            firepowerLevel *= 2;
            firepower = UpgradeFire();
            ballSpeedLevel *= 2;
            ballSpeed = UpgradeSpeed();
            isDoubleBuff = false;
        }
        else
        {
            maxShootBallCount = ballCount;
        }

        currentWave = 1;
        currentScore = 0;
        currentStar = 0;
        LineNum = 0;
        bt1 = BuffType.none;
    }

    /// <summary>
    /// 开启游戏
    /// </summary>
    public void StartGame()
    {
        // Looks up the in-game UI by its instantiated name under the first Canvas found.
        // GameFailed and Reborn use this reference, so StartGame must run before them.
        gameUiCtr = FindObjectOfType<Canvas>().transform.Find("InGameUICtr(Clone)").GetComponent<InGameUICtr>();
        StartCoroutine(NextTurnCoroutine());
    }

    /// <summary>
    /// 初始化设置
    /// </summary>
    public void Init()
    {
        // The screen rectangle must be read first, because stepX and the walls are derived from
        // it.
        SetUpScreen();

        // Seven columns share the width, with 0.12 taken off each block. A width of 5.6 gives 0.8
        // - 0.12 = 0.68, and stepX + 0.12 is then the 0.8 row pitch.
        stepX = screenRect.width / numberOfColumn - 0.12f;
        Debug.Log(screenRect.width);

        // The first-launch key is written on quit or pause, so its presence switches SetData to
        // loading saved levels.
        if (PlayerPrefs.HasKey("第一次打开游戏"))
        {
            isFirsrGame = false;
        }
        else
        {
            isFirsrGame = true;
        }
        SetData();

        startX = 0.06f;
        isCreateGrid = false;

        isDoubleBuff = false;
        SetUpLevelBounds();
        // A missing key reads as 0 coins.
        star = PlayerPrefs.GetInt("playerStar");
    }

    /// <summary>
    /// 开启游戏协程
    /// </summary>
    /// <returns></returns>
    IEnumerator NextTurnCoroutine()
    {
        // Three lines are created at once; after half a second the state turns to playing and
        // Update takes over spawning.
        isCreateGrid = true;
        for (int i = 0; i < 3; i++)
        {
            CreateCtr.Instance.CreateLine();
        }
        yield return new WaitForSeconds(0.5f);
        gameState = GameState.playing;
    }


    /// <summary>
    /// 设置数据
    /// </summary>
    void SetData()
    {
        // A first game starts at level 1 with 4 balls, firepower 1 and speed 12.5. These are the
        // values UpgradeCount, UpgradeFire and UpgradeSpeed give for level 1.
        if (isFirsrGame)
        {
            ballCount = 4;
            firepower = 1;
            ballSpeed = 12.5f;
            ballCountLevel = 1;
            firepowerLevel = 1;
            ballSpeedLevel = 1;
        }
        else
        {
            ballCountLevel = PlayerPrefs.GetInt("ballCountLevel");  //获取小球数量等级
            firepowerLevel = PlayerPrefs.GetInt("firepowerLevel");  //获取炮火等级
            ballSpeedLevel = PlayerPrefs.GetInt("ballSpeedLevel");  //获取小球速度等级
            ballSpeed = UpgradeSpeed();
            ballCount = UpgradeCount();
            firepower = UpgradeFire();

            // A level below 1, such as a missing key read as 0, falls back to the level-1 stat,
            // while the level itself stays as loaded.
            if (ballCountLevel < 1)
            {
                ballCount = 4;
            }
            if (firepowerLevel < 1)
            {
                firepower = 1;
            }
            if (ballSpeedLevel < 1)
            {
                ballSpeed = 12.5f;
            }
        }
        RecordScore = PlayerPrefs.GetInt("score");
    }

    /// <summary>
    /// 加载全部预制路径
    /// </summary>
    public void LoadAllPrefab()
    {
        StartCoroutine(_LoadAllPrefab());
    }

    /// <summary>
    /// 加载游戏所有预制路径
    /// </summary>
    /// <returns></returns>
    IEnumerator _LoadAllPrefab()
    {
        // Reflects over PanelPath's non-public instance fields, each holding a resource path. Each
        // prefab is loaded and registered under its QUIPanel type.
        QUISingleton.PanelPath path = new QUISingleton.PanelPath();
        Type t = typeof(QUISingleton.PanelPath);
        FieldInfo[] infos = t.GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase);
        int lenth = infos.Length;
        string strPath = string.Empty;
        QUIPanel uiBase = null;
        for (int i = 0; i < lenth; i++)
        {
            // Yielding at the top of each pass loads one prefab per frame.
            yield return 1;
            strPath = infos[i].GetValue(path).ToString();
            uiBase = Resources.Load<GameObject>(strPath).GetComponent<QUIPanel>();
            // The load-finished flag is raised when the field whose name contains _pathQuitUI is
            // reached, whatever its position among the fields.
            if (infos[i].ToString().Contains("_pathQuitUI"))
            {
                Singleton<QUISingleton>.Instance.isLoadFinish = true;
            }
            // Each path must load a prefab that has a QUIPanel component, and no two may share a
            // panel type, because Dictionary.Add throws on a duplicate key.
            Singleton<QUISingleton>.Instance._dicAllPanelPrefab.Add(uiBase.GetType(), uiBase.gameObject);
        }
    }

    /// <summary>
    /// 数值计算
    /// </summary>
    public int NumCount()
    {
        // Example: wave 1, 4 balls, fire level 1 and speed level 1 give 5.5 × 4 × 1250 / 992 ≈
        // 27.7, which rounds to 28.
        int cal = Mathf.RoundToInt(((3.5f + currentWave * 2) * maxShootBallCount * firepowerLevel * (1240f + 10f * ballSpeedLevel) / 992f));
        return cal;
    }

    /// <summary>
    /// 设置特殊方块的个数
    /// </summary>
    /// <returns></returns>
    public int SetSpecialNum()
    {
        int num = 0;
        if (LineNum < 5)
        {
            num = UnityEngine.Random.Range(1, 5);
        }
        else if (LineNum >= 5 && LineNum < 9)
        {
            num = UnityEngine.Random.Range(0, 2);
        }
        else if (LineNum >= 9 && LineNum <= 12)
        {
            num = UnityEngine.Random.Range(1, 4);
        }
        return num;
    }

    /// <summary>
    /// 产生方块个数数值
    /// </summary>
    /// <returns></returns>
    public int CountCal()
    {
        // A roll of 1 to 12 maps to a block count. 2 has a 1/12 chance, 3 has 2/12, 4 and 5 have
        // 3/12 each, 6 has 2/12 and 7 has 1/12.
        int range = UnityEngine.Random.Range(1, 13);
        if (range == 1)
        {
            BlockCount = 2;
        }
        else if (range == 2 || range == 3)
        {
            BlockCount = 3;
        }
        else if (range > 3 && range <= 6)
        {
            BlockCount = 4;
        }
        else if (range > 6 && range <= 9)
        {
            BlockCount = 5;
        }
        else if (range == 10 || range == 11)
        {
            BlockCount = 6;
        }
        else if (range == 12)
        {
            BlockCount = 7;
        }
        return BlockCount;
    }

    /// <summary>
    /// 范围设置屏幕
    /// </summary>
    private void SetUpScreen()
    {
        screenRect = CameraCtr.GetScreenRect();
        Debug.Log("screenRect: " + screenRect);
    }

    /// <summary>
    /// 总数值设置
    /// </summary>
    public int SumBlockValue()
    {
        int cal = 0;
        switch (LineNum)
        {
            case 1:
                if (GameStart == true)
                {
                    cal = (int)(0.25 * (maxShootBallCount * firepower) + 1d) * 7;
                }
                else
                {
                    // Example: NumCount 28 with KValue 0.5 gives 14.
                    cal = (int)(NumCount() * KValue[0]);
                }
                break;
            case 2:
                if (GameStart == true)
                {
                    cal = (int)(0.37 * (maxShootBallCount * firepower) + 1.3) * 7;
                }
                else
                {
                    cal = (int)(NumCount() * KValue[1]);
                }
                break;
            case 3:
                cal = (int)(NumCount() * KValue[2]);
                break;
            case 4:
                cal = (int)(NumCount() * KValue[3]);
                break;
            case 5:
                cal = (int)(NumCount() * KValue[4]);
                break;
            case 6:
                cal = (int)(NumCount() * KValue[5]);
                break;
            case 7:
                cal = (int)(NumCount() * KValue[6]);
                break;
            case 8:
                cal = (int)(NumCount() * KValue[7]);
                break;
            case 9:
                cal = (int)(NumCount() * KValue[8]);
                break;
            case 10:
                cal = (int)(NumCount() * KValue[9]);
                break;
            case 11:
                cal = (int)(NumCount() * KValue[10]);
                break;
            case 12:
                cal = (int)(NumCount() * KValue[11]);
                break;
            default:
                break;
        }
        return cal;
    }

    /// <summary>
    /// 增加球数花费
    /// </summary>
    public int UpgradeCountCost()
    {
        // Level 1 costs 10 and each level adds 10; the fire cost below follows the same rule.
        int cost = ballCountLevel * 10;
        return cost;
    }

    /// <summary>
    /// 增加速度花费
    /// </summary>
    /// <returns></returns>
    public int UpgradeSpeedCost()
    {
        // Level 1 costs 10 and each level adds 30.
        int cost = ballSpeedLevel * 30 - 20;
        return cost;
    }

    /// <summary>
    /// 增加炮火花费
    /// </summary>
    public int UpgradeFireCost()
    {
        int cost = firepowerLevel * 10;
        return cost;
    }

    /// <summary>
    /// 球数
    /// </summary>
    /// <returns></returns>
    public int UpgradeCount()
    {
        // Level 1 gives 4 balls.
        int count = ballCountLevel + 3;
        return count;
    }

    /// <summary>
    /// 球速
    /// </summary>
    /// <returns></returns>
    public float UpgradeSpeed()
    {
        // Level 1 gives 12.5 and each level adds 0.1.
        float speed = ballSpeedLevel * 0.1f + 12.4f;
        return speed;
    }

    /// <summary>
    /// 火力
    /// </summary>
    /// <returns></returns>
    public int UpgradeFire()
    {
        int fire = firepowerLevel;
        return fire;
    }

    /// <summary>
    /// 销毁特效颜色随机处理
    /// </summary>
    /// <param name="Ego"></param>
    /// <param name="tf"></param>
    public void OnDestroyEffect(GameObject Ego, Transform tf, int serial,List<Color> colors)
    {
        // Spawns the effect prefab at the transform's position and destroys it after 1.5 s. Serial
        // 3 keeps the prefab's own colour.
        GameObject tempGo = Instantiate<GameObject>(Ego, tf.position, Quaternion.identity);
        //把判断颜色写在GameMain里                                       
        if (serial != 3)
        {
            // Seeded from a new GUID on each call. Next(1, 3) returns 1 or 2, which picks the
            // first or last colour of the list with equal odds, so colors needs at least one
            // entry.
            System.Random tempR = new System.Random(System.Guid.NewGuid().GetHashCode());
            tempGo.GetComponent<ParticleSystem>().startColor = (tempR.Next(1, 3) == 1) ? colors[0] : colors[colors.Count - 1];
        }
        Destroy(tempGo, 1.5f);
    }

    private void SetUpLevelBounds()
    {
        Debug.Log("stepX " + stepX);                        //打印方块宽度

        // Walls are 0.5 thick and sit half a thickness outside the screen edges, so their inner
        // faces line up with the edges. The top wall is lowered by otherArea.
        float otherArea = 1.15f;
        float otherArea2 = 1.1f;
        bottomLimit = new Vector3(0, screenRect.yMin + otherArea2, 0);
        Debug.Log("otherArea2 " + otherArea2);
        Debug.Log("bottomLimit " + bottomLimit);
        Debug.Log("screenRect.yMax " + screenRect.yMax);
        Vector2 size1 = new Vector2(screenRect.width + 1, 0.5f);
        Vector2 size2 = new Vector2(0.5f, screenRect.height + 1);
        // The top wall's centre is yMax - 1.15 + 0.55 = yMax - 0.6, so its lower face is at yMax -
        // 0.85.
        topWall.transform.position = new Vector3(0, screenRect.yMax - otherArea + (0.5f + 0.05f), 0);
        topWall.size = size1;
        bottomWall.transform.position = new Vector3(0, screenRect.yMin - (0.5f / 2), 0);
        bottomWall.size = size1;
        leftWall.transform.position = new Vector3(screenRect.xMin - (0.5f / 2), 0, 0);
        leftWall.size = size2;
        rightWall.transform.position = new Vector3(screenRect.xMax + (0.5f / 2), 0, 0);
        rightWall.size = size2;
    }

    /// <summary>
    /// 随机方块
    /// </summary>
    /// <returns></returns>
    public BlockType GetRandomItem()
    {
        BlockType bt;
        // The weight index becomes the enum value: 0 with weight 0.6, 1 with 0.3 and 2 with 0.1.
        int result = Get(weights1);
        bt = (BlockType)result;
        return bt;
    }

    /// <summary>
    /// boss 方块
    /// </summary>
    /// <returns></returns>
    public BlockType GetBossItem()
    {
        BlockType bt;
        int result = Get(bossWeights);
        // Result 1 gives type 1, and otherwise type 1 or 2 is chosen evenly. Overall, type 1 comes
        // up about 0.2 + 0.4 = 0.6 of the time and type 2 about 0.4.
        if (result == 1)                              //1/5几率出现特殊方块
        {
            bt = (BlockType)result;
        }
        else                                          //4/5几率出现加倍方块
        {
            bt = (BlockType)UnityEngine.Random.Range(1, 3);
        }
        return bt;
    }

    //按权重随机取索引
    static int Get(float[] prob)
    {
        int value = 0;
        // The weights are scaled by 1000 to draw an integer, so with a total of 1 the draw runs
        // from 0 to 0.999.
        int total = (int)(prob.Sum() * 1000);                        //取得结果，界限
        System.Random sysRandom = new System.Random(Guid.NewGuid().GetHashCode());
        float rnum = sysRandom.Next(0, total) / 1000f;

        for (int i = 0; i < prob.Count(); i++)
        {
            // Index i owns the range from the sum of the weights before it up to that sum plus its
            // own weight. For weights1, a draw of 0.75 falls in [0.6, 0.9) and returns 1. If no
            // range matches, the result stays 0.
            if (rnum >= prob.Take(i).Sum() && rnum < prob.Take(i + 1).Sum())
            {
                value = i;
                break;
            }
        }
        return value;
    }

    /// <summary>
    /// 运行buff
    /// </summary>
    /// <param name="bt"></param>
    /// <param name="buffTime"></param>
    public void Startbuff(BuffType bt, int buffTime)
    {
        // The running timer is stopped and its effect reverted before the new buff is applied, so
        // buffs replace rather than stack.
        StopCoroutine("BuffTimeReduce");
        StopBuff();
        Singleton<QEventSingleton>.Instance.RunEvent(EventName.ShowBuffTime, (int)bt);
        this.bt1 = bt;
        // Started by name so the StopCoroutine call by name above can end it.
        StartCoroutine("BuffTimeReduce", buffTime);
    }

    /// <summary>
    /// buff时间
    /// </summary>
    /// <param name="buffTime"></param>
    /// <returns></returns>
    IEnumerator BuffTimeReduce(int buffTime)
    {
        // Each branch saves the original stat before changing it, so StopBuff can restore it. Ice
        // sets the block speed to 0, and speed and fire double.
        tempSerial = (int)bt1;
        Debug.Log("tempSerial " + tempSerial);
        if (bt1 == BuffType.BuffIce)
        {
            blockSetSpeed = 0;
            Debug.Log("buffTimeIce " + buffTime);
        }
        else if (bt1 == BuffType.BuffSpeed)
        {
            tempSpeed = ballSpeed;
            ballSpeed *= 2f;
            Debug.Log("buffTimeCount " + buffTime);
        }
        else if (bt1 == BuffType.BuffFirePower)
        {
            tempFirePower = firepower;
            firepower *= 2;
            Debug.Log("buffTimeCountFire " + firepower);
        }
        // The wait runs in scaled time.
        yield return new WaitForSeconds(buffTime);
        StopBuff();
    }

    /// <summary>
    /// 停止buff
    /// </summary>
    void StopBuff()
    {
        // Undoes only the stat that bt1 names, then clears it; with none active it changes nothing
        // but the flag.
        if (bt1 == BuffType.BuffIce)
        {
            blockSetSpeed = 0.3f;
        }
        else if (bt1 == BuffType.BuffSpeed)
        {
            ballSpeed = tempSpeed;
        }
        else if (bt1 == BuffType.BuffFirePower)
        {
            firepower = tempFirePower;
        }
        bt1 = BuffType.none;
    }

    /// <summary>
    /// 游戏失败
    /// </summary>
    public void GameFailed()
    {
        Handheld.Vibrate();
        // Restores the levels saved in SetGame and recomputes speed and firepower, which drops any
        // doubling from the finished round.
        ballSpeedLevel = tempSpeedLv;
        firepowerLevel = tempFirePowerLv;
        ballSpeed = UpgradeSpeed();
        firepower = UpgradeFire();
        Time.timeScale = 0f;
        gameState = GameState.failed;
        gameUiCtr.StopAni(true);
        // Stops the buff timer and the opening coroutine. StopBuff below reverts the active buff,
        // and DalayPop is started afterwards so it survives.
        StopAllCoroutines();
        blockSetSpeed = 0;
        isCreateBall = false;
        isCreateGrid = false;
        isCreateBoss = false;
        for (int i = 0; i < ballList.Count; i++)
        {
            Destroy(ballList[i].gameObject);
        }
        StopBuff();
        Singleton<QEventSingleton>.Instance.RunEvent(EventName.StopDeadBreath);
        isReady = false;
        StartCoroutine(DalayPop());
        // Time scale is set back to 1 before returning, so the popup wait below runs in normal
        // time.
        Time.timeScale = 1f;
    }

    IEnumerator DalayPop()
    {
        yield return new WaitForSeconds(1f);
        Singleton<QUISingleton>.Instance.OpenPanel<RestarUICtr>(ePanelType.Popup);
    }

    /// <summary>
    /// 游戏重新开始
    /// </summary>
    public void GameRestar()
    {
        // Same stat restore as GameFailed, with no popup. The spawner's children, the block sets,
        // are destroyed as well.
        StopAllCoroutines();
        gameState = GameState.failed;
        ballSpeedLevel = tempSpeedLv;
        firepowerLevel = tempFirePowerLv;
        ballSpeed = UpgradeSpeed();
        firepower = UpgradeFire();
        blockSetSpeed = 0;
        isCreateBall = false;
        isCreateGrid = false;
        isCreateBoss = false;
        StopBuff();
        for (int i = 0; i < ballList.Count; i++)
        {
            Destroy(ballList[i].gameObject);
        }
        // Destroy takes effect at the end of the frame, so childCount stays fixed while the loop
        // walks every index.
        for (int i = 0; i < CreateCtr.Instance.transform.childCount; i++)
        {
            Destroy(CreateCtr.Instance.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// 重生
    /// </summary>
    public void Reborn()
    {
        // Reactivates every block set and moves it up by five row pitches. Its x is set to the
        // left edge plus half a block.
        gameUiCtr.ShowStopBg();
        isCreateBall = true;
        isCreateGrid = false;
        isCreateBoss = false;
        isCol = false;
        ShootBallCount = 0;
        gameState = GameState.playing;
        foreach (Transform item in CreateCtr.Instance.transform)
        {
            item.gameObject.SetActive(true);
            // Example: with stepX 0.68 each set rises 5 × 0.8 = 4 units.
            item.transform.position = new Vector3(screenRect.xMin + stepX / 2, item.transform.position.y + (stepX + 0.12f) * 5f, 0);
        }
        blockSetSpeed = 0.3f;
        isCreateGrid = true;
    }


    /// <summary>
    /// 是否能升级
    /// </summary>
    /// <returns></returns>
    public bool IsUpgrade(int upId)
    {
        // upId 1 checks the ball-count cost and 2 the fire cost; any other value checks the speed
        // cost. The answer is also left in isUpgrade.
        if (upId == 1)
        {
            if (star >= UpgradeCountCost())
            {
                isUpgrade = true;
            }
            else
            {
                isUpgrade = false;
            }
            return isUpgrade;
        }
        else if (upId == 2)
        {
            if (star >= UpgradeFireCost())
            {
                isUpgrade = true;
            }
            else
            {
                isUpgrade = false;
            }
            return isUpgrade;
        }
        else
        {
            if (star >= UpgradeSpeedCost())
            {
                isUpgrade = true;
            }
            else
            {
                isUpgrade = false;
            }
            return isUpgrade;
        }
    }


    /// <summary>
    /// 金币数值显示
    /// </summary>
    /// <param name="count"></param>
    /// <returns></returns>
    public string CountShowChange(int count)
    {
        // Values are truncated to one decimal. 12345 gives 12.3k, 1,500,000 gives 1.5m, and
        // negatives print as they are.
        if (count < 10000)//小于1W 显示原数值
        {
            return count.ToString();
        }
        else if (count >= 10000 && count < 1000000)//大于1W小于100W 显示k对应数值
        {
            int num = count / 1000;
            int remain = count - num * 1000;
            int remainNum = remain / 100;
            return num + "." + remainNum + "k";
        }
        else if (count >= 1000000 && count < 1000000000)//大于100W小于10亿 显示m对应数值
        {
            int num = count / 1000000;
            int remain = count - num * 1000000;
            int remainNum = remain / 100000;
            return num + "." + remainNum + "m";
        }
        else//大于10亿
        {
            int num = count / 1000000000;
            int remain = count - num * 1000000000;
            int remainNum = remain / 100000000;
            return num + "." + remainNum + "b";
        }
    }


    /// <summary>
    /// 判断声音
    /// </summary>
    public void LastSoundAndMusic()
    {
        // A stored 0, or a missing key, means on, and any other value means off; each flag is
        // pushed to the setup singleton.
        if (PlayerPrefs.GetInt("isOnMusic") == 0)
        {
            isOn_Music = true;
            Singleton<QGameSetupSingleton>.Instance.SoundMusic = true;
        }
        else
        {
            isOn_Music = false;
            Singleton<QGameSetupSingleton>.Instance.SoundMusic = false;
        }
        if (PlayerPrefs.GetInt("isOnSound") == 0)
        {
            isOn_Sound = true;
            Singleton<QGameSetupSingleton>.Instance.SoundEffect = true;
        }
        else
        {
            isOn_Sound = false;
            Singleton<QGameSetupSingleton>.Instance.SoundEffect = false;
        }
    }


    /// <summary>
    /// 音效与音乐控制器
    /// </summary>
    public void MusicAndSoundController()
    {
        // Reloads the saved flags, then applies them again.
        LastSoundAndMusic();
        if (isOn_Music)
        {
            Singleton<QGameSetupSingleton>.Instance.SoundMusic = true;
        }
        else
        {
            Singleton<QGameSetupSingleton>.Instance.SoundMusic = false;
        }
        if (isOn_Sound)
        {
            Singleton<QGameSetupSingleton>.Instance.SoundEffect = true;
        }
        else
        {
            Singleton<QGameSetupSingleton>.Instance.SoundEffect = false;
        }
    }

    /// <summary>
    /// 触摸禁用
    /// </summary>
    /// <returns></returns>
    public bool IsPointerOverUIObject()
    {
        // Raycasts every UI element under the mouse position and returns true if any hit is on the
        // TopUI layer.
        uiLayerMask = LayerMask.GetMask("TopUI");
        bool ret = false;
        PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
        pointerEventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        pointerEventData.pressPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointerEventData, results);
        for (int i = 0; i < results.Count; i++)
        {
            // OR-ing the hit's layer bit into the mask leaves the mask unchanged only when that
            // bit is already in it.
            if (uiLayerMask == (uiLayerMask | (1 << results[i].gameObject.layer)))
            {
                ret = true;
            }
        }
        return ret;
    }

    /// <summary>
    /// 退出游戏时进行游戏数据保存
    /// </summary>
    private void OnApplicationQuit()
    {
        Debug.Log("保存");
        // Levels are saved only while isFirsrGame is true; coins and the first-launch key are
        // saved every time.
        if (isFirsrGame)
        {
            PlayerPrefs.SetInt("ballCountLevel", ballCountLevel);       //保存小球数量等级
            PlayerPrefs.SetInt("firepowerLevel", firepowerLevel);       //保存炮火等级
            PlayerPrefs.SetInt("ballSpeedLevel", ballSpeedLevel);       //保存小球速度等级
        }
        PlayerPrefs.SetInt("playerStar", star);
        PlayerPrefs.SetInt("第一次打开游戏", 0);
    }

    private void OnApplicationPause(bool pause)
    {
        // Saves the same data as on quit, but only when the app is paused, not when it resumes.
        if (pause)
        {
            if (isFirsrGame)
            {
                PlayerPrefs.SetInt("ballCountLevel", ballCountLevel);       //保存小球数量等级
                PlayerPrefs.SetInt("firepowerLevel", firepowerLevel);       //保存炮火等级
                PlayerPrefs.SetInt("ballSpeedLevel", ballSpeedLevel);       //保存小球速度等级
            }
            PlayerPrefs.SetInt("playerStar", star);
            PlayerPrefs.SetInt("第一次打开游戏", 0);
        }
    }
}
