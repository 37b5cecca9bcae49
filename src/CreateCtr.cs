/*
 * Builds the numbered blocks of the play field, one line per CreateLine call. Init first copies
 * the step size, palette and effect index from GameMain, SetColor and the saved "used" preference.
 * CreateLine then advances GameMain's line counter and makes a fresh container through SetUpGrid.
 * It picks which columns get blocks, splits a target total among them with AllotBlockValue and
 * spawns each through CreateBlock. When the counter reaches 12 it instead fills two rows around a
 * gap and spawns one double-size boss block. Flags on GameMain (GameStart, isCreateBoss,
 * isBuffCreated) steer this flow, and this class both reads and sets them.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreateCtr : MonoSingleton<CreateCtr>
{
    /// <summary>
    /// The container of the current line. SetUpGrid replaces it, and CreateBlock, CreateBoss and
    /// the final BlockSetCtr all attach to whatever it holds at that moment, so SetUpGrid has to
    /// run before them.
    /// </summary>
    private GameObject gridContainer;
    private List<Transform> blocks;

    [SerializeField]
    Block[] blockPrefabs;
    [SerializeField]
    float stepX;
    /// <summary>
    /// Containers keyed by line number 1 to 12. Dictionary.Add throws on a key already present, so
    /// a number's earlier entry has to be gone before the counter wraps back to it.
    /// </summary>
    public Dictionary<int, Transform> gridDic = new Dictionary<int, Transform>();
    public List<Color> blockColors = new List<Color>();

    public Vector3 vector;

    int ran;
    
    [SerializeField]
    int colorStep = 10;
    public int effectSerial;
    /// <summary>
    /// Per-block counts for the current row, written by AllotBlockValue and read by CreateBlock at
    /// the block's index within the row.
    /// </summary>
    List<int> ValueList = new List<int>();
    void Start()
    {

    }

    /// <summary>
    /// Has to run before CreateLine: it replaces the serialized stepX with GameMain's, and the one
    /// saved "used" index picks both the color list and effectSerial.
    /// </summary>
    public void Init()
    {
        stepX = GameMain.Instance.stepX;
        blockColors = SetColor.Instance.colorDic[PlayerPrefs.GetInt("used")];
        effectSerial = PlayerPrefs.GetInt("used");
    }
    void SetUpGrid(int serial)
    {
        // Half a step, so the container's origin sits half a cell in from the left and top edges
        // of screenRect.
        var a = stepX / 2;
        gridContainer = new GameObject(serial.ToString());
        gridContainer.transform.parent = transform;
        gridContainer.AddComponent<CanvasGroup>();
        if (serial == 1 || serial == 2)
        {
            if (GameMain.Instance.GameStart)
                gridContainer.transform.position = new Vector3(GameMain.Instance.screenRect.xMin + a,
                    GameMain.Instance.screenRect.yMax - a - (stepX + 0.12f) * (3 - serial));
            else
                gridContainer.transform.position = new Vector3(GameMain.Instance.screenRect.xMin + a,
                    GameMain.Instance.screenRect.yMax - a);
        }
        else
            gridContainer.transform.position = new Vector3(GameMain.Instance.screenRect.xMin + a,
            GameMain.Instance.screenRect.yMax - a);

        GameMain.Instance.lastBlockSet = gridContainer;
        gridDic.Add(serial, gridContainer.transform);

    }

    public void CreateBlock(int x, SpecialType st, Vector3 Pos, int LineNum)
    {
        Block block = null;
        // The drawn index both selects the prefab and becomes its BlockType, so blockPrefabs must
        // follow BlockType's order. While GameStart holds, every block is prefab 0, a Circle.
        var a = (int)GameMain.Instance.GetRandomItem();
        if (GameMain.Instance.GameStart)
        {
            block = Instantiate(blockPrefabs[0]);
            block._block = BlockType.Circle;
        }
        else    //正常block
        {
            block = Instantiate(blockPrefabs[a]);
            block._block = (BlockType)a;
        }
        block._bt = BlockType2.Common;
        // Random.Range with int bounds excludes the upper one, so the buff is one of the first
        // three BuffType values.
        block._buff = (BuffType)UnityEngine.Random.Range(0, 3);
        block.transform.SetParent(gridContainer.transform);
        block.gameObject.name = block.gameObject.name + "_" + x.ToString();
        // Multiplies the prefab's own scale, so prefabs are sized for a step of 1.
        block.transform.localScale *= stepX;
        block.transform.localPosition = Pos;
        block._st = st;
        if (LineNum < 3)    //這樣前兩行是1的batch機率比較低，不會出現很多個1
        {
            if (GameMain.Instance.GameStart)
            {
                // During GameStart every block gets SumBlockValue() / numberOfColumn in integer
                // division, with a floor of 1. A sum of 20 over 6 columns gives 3, and a sum of 5
                // gives 0 and so 1. Outside GameStart the count comes from ValueList, which
                // AllotBlockValue fills only then.
                if (GameMain.Instance.SumBlockValue() / GameMain.Instance.numberOfColumn < 1)
                    block.SetCount(block.Count = 1);
                else
                    block.SetCount(block.Count = (GameMain.Instance.SumBlockValue() / GameMain.Instance.numberOfColumn));
            }
            else
            {
                block.SetCount(block.Count = ValueList[x]);
            }
        }
        else
        {
            block.SetCount(block.Count = ValueList[x]);
        }

        block.SetColors(blockColors, GameMain.Instance.SumBlockValue(), effectSerial);
        // Records the container's world position after each block.
        vector = block.transform.parent.position;
    }

    void CreateBoss(Vector3 Pos, int bossValue)
    {
        Block block = null;
        var a = (int)GameMain.Instance.GetBossItem();
        block = Instantiate(blockPrefabs[a]);
        block.tag = "Boss";
        block._bt = BlockType2.Boss;

        block._block = (BlockType)a;

        block.transform.SetParent(gridContainer.transform);
        block.gameObject.name = block.gameObject.name + "_Boss";

        // Twice the normal scale matches the 2-by-2 cell hole CreateLine leaves for the boss.
        block.transform.localScale *= stepX * 2;
        block.transform.localPosition = Pos;
        block._st = SpecialType.star;
        block.SetCount(block.Count = bossValue);

        block.SetColors(blockColors, GameMain.Instance.SumBlockValue(), effectSerial);
    }
    /// <summary>
    /// Splits SumBlockValue() into BlockCount positive parts. It draws BlockCount - 1 distinct cut
    /// points from 1 to Sum - 1 and takes the gaps between them. During GameStart it leaves
    /// ValueList empty.
    /// </summary>
    void AllotBlockValue(int BlockCount)
    {
        ValueList.Clear();
        if (!GameMain.Instance.GameStart)
        {
            var list = new List<int>();
            for (int i = 0; i < BlockCount - 1; i++)
            {
                var b = UnityEngine.Random.Range(1, GameMain.Instance.SumBlockValue());

                // A duplicate is redrawn while a free cut point is left; only a sum below BlockCount
                // leaves none, and then a part of zero can't be avoided.
                while (list.Contains(b))
                {
                    if (list.Count >= GameMain.Instance.SumBlockValue() - 1)
                        break;
                    b = UnityEngine.Random.Range(1, GameMain.Instance.SumBlockValue());
                }

                list.Add(b);
            }
            Debug.Log("<color=red>SumBlockValue() " + GameMain.Instance.SumBlockValue() + "</color>");

            // With a sum of 10 and BlockCount 3, cuts 7 and 3 sort to 3, 7, and the loop below
            // yields 3, 4, 3, which add back to 10.
            list.Sort();
            for (int i = 0; i < BlockCount; i++)
            {
                if (i == 0)
                    ValueList.Add(list[0]);
                else if (i > 0 && i < BlockCount - 1)
                    ValueList.Add(list[i] - list[i - 1]);
                else
                    ValueList.Add(GameMain.Instance.SumBlockValue() - list[i - 1]);
            }
        }
    }
    Vector3 GetPositionFromModel(int x, int y)//確定block位置
    {
        // Columns are spaced by stepX plus a 0.12 gap, as in CreateLine, while rows go down by
        // stepX with no gap.
        var newPosition = new Vector3(GameMain.Instance.startX + x * (stepX + 0.12f), -y * stepX, 0);
        return newPosition;
    }
    public void CreateLine()//生成方塊
    {
        if (GameMain.Instance.isCreateGrid)
        {
            // Wrapping from 12 back to 1 starts a new wave and clears the boss flag.
            if (GameMain.Instance.LineNum < 12)//頂到第12行後LineNum重設回1
                GameMain.Instance.LineNum++;
            else
            {
                GameMain.Instance.LineNum = 1;
                GameMain.Instance.currentWave++;
                GameMain.Instance.isCreateBoss = false;
            }
            SetUpGrid(GameMain.Instance.LineNum);
            Debug.Log("LineNum " + GameMain.Instance.LineNum);
            if (GameMain.Instance.LineNum > 2)
            {
                GameMain.Instance.GameStart = false;
            }

            // Reaching 12 makes this call build the boss rows. It also resets isBuffCreated so the
            // next wave can place a buff.
            if (GameMain.Instance.LineNum >= 12)
            {
                GameMain.Instance.isCreateBoss = true;

                GameMain.Instance.isBuffCreated = false;
            }

            // ran is how many columns get a block: the full row during GameStart, otherwise
            // CountCal().
            if (GameMain.Instance.GameStart)
                ran = GameMain.Instance.numberOfColumn;
            else
                ran = GameMain.Instance.CountCal();

            var grids = new List<Vector3>();
            var selectedPos = new List<int>();
            var grids2 = new List<Vector3>();
            var grids3 = new List<Vector3>();
            var specials = new List<int>();

            var NumOfSpecial = GameMain.Instance.SetSpecialNum();
            SpecialType st;
            if (!GameMain.Instance.isCreateBoss)//一般方塊
            {
                for (var x = 0; x < GameMain.Instance.numberOfColumn; x++)
                {
                    grids.Add(new Vector3(GameMain.Instance.startX + x * (stepX + 0.12f), 0, 0));
                }
                for (int i = 0; i < grids.Count; i++)
                {
                    selectedPos.Add(i);
                }
                while (selectedPos.Count > ran)//方塊被取出來，因為要OOXXX型
                {
                    // Only removals happen, so the surviving column indices stay in ascending
                    // order.
                    selectedPos.Remove(selectedPos[UnityEngine.Random.Range(0, selectedPos.Count)]);
                }
                // Values are allotted after trimming, so the surviving blocks share
                // SumBlockValue() among them.
                AllotBlockValue(selectedPos.Count);
                if (!GameMain.Instance.GameStart)//開始遊戲前兩行沒有特殊block
                {
                    for (int i = 0; i < selectedPos.Count; i++)
                    {
                        specials.Add(i);
                    }
                    // specials holds row indices, not column numbers. Random removal leaves
                    // NumOfSpecial of them, or all of them if fewer exist.
                    while (specials.Count > NumOfSpecial)
                    {
                        specials.Remove(specials[UnityEngine.Random.Range(0, specials.Count)]);
                    }

                }
                for (int i = 0; i < selectedPos.Count; i++)
                {
                    // grids2 lines up with i, so block i takes column selectedPos[i] and count
                    // ValueList[i].
                    grids2.Add(grids[selectedPos[i]]);
                    //設置特殊方塊
                    if (specials.Contains(i))
                    {
                        var tmp = UnityEngine.Random.Range(0, 100);
                        // Range(0, 100) gives 0 to 99, so a roll of 39 or less, 40% of draws,
                        // picks a star and the rest a ball.
                        if (tmp <= 39)
                            st = SpecialType.star;
                        else
                            st = SpecialType.ball;//star或放大縮小的block
                        if (GameMain.Instance.LineNum == 4 && GameMain.Instance.currentWave > 1 && !GameMain.Instance.isBuffCreated)
                        {
                            st = SpecialType.buff;//一開始四行要有一個buff block
                            GameMain.Instance.isBuffCreated = true;//這樣後面行數就不會有buff block了
                        }
                        CreateBlock(i, st, grids2[i], GameMain.Instance.LineNum);//特殊方塊
                    }
                    else
                    {
                        st = SpecialType.none;
                        CreateBlock(i, st, grids2[i], GameMain.Instance.LineNum);//一般方塊
                    }
                }
            }
            else//生成boss
            {
                var sum = 0;
                for (int i = 0; i < GameMain.Instance.numberOfColumn - 3; i++)
                {
                    // Each candidate spot is the centre of columns i+1 and i+2, half a row up. The
                    // boss therefore never covers the first or last column; with 7 columns there
                    // are 4 spots, from columns 1-2 to 4-5.
                    grids3.Add(new Vector3(GameMain.Instance.startX + (stepX + 0.12f) + (stepX + 0.12f) / 2 + i * (stepX + 0.12f),
                        (stepX + 0.12f) / 2, 0));
                }
                var ranPos = UnityEngine.Random.Range(0, grids3.Count);
                var bossPos = grids3[ranPos];
                for (var j = 0; j < 2; j++)//生成大方塊
                {
                    for (var x = 0; x < GameMain.Instance.numberOfColumn; x++)
                    {
                        // Both rows, j 0 and 1, skip the boss's two columns, leaving the 2-by-2
                        // hole the boss fills.
                        if (x != ranPos + 1 && x != ranPos + 2)
                            grids.Add(new Vector3(GameMain.Instance.startX + x * (stepX + 0.12f), j * (stepX + 0.12f), 0));
                    }
                    for (int i = 0; i < grids.Count; i++)
                    {
                        selectedPos.Add(i);
                    }
                    while (selectedPos.Count > ran)
                    {
                        selectedPos.Remove(selectedPos[UnityEngine.Random.Range(0, selectedPos.Count)]);
                    }
                    AllotBlockValue(selectedPos.Count);


                    for (int i = 0; i < selectedPos.Count; i++)
                    {
                        specials.Add(i);
                    }
                    while (specials.Count > NumOfSpecial)
                    {
                        specials.Remove(specials[UnityEngine.Random.Range(0, specials.Count)]);
                    }

                    for (int i = 0; i < selectedPos.Count; i++)
                    {
                        grids2.Add(grids[selectedPos[i]]);
                        //設置特殊方塊
                        if (specials.Contains(i))
                        {
                            var tmp = UnityEngine.Random.Range(0, 100);
                            if (tmp <= 39)
                                st = SpecialType.star;
                            else
                                st = SpecialType.ball;//star或放大縮小的block
                            if (GameMain.Instance.LineNum == 4 && !GameMain.Instance.isBuffCreated)
                            {
                                st = SpecialType.buff;//一開始四行要有一個buff block
                                GameMain.Instance.isBuffCreated = true;//這樣後面行數就不會有buff block了
                            }
                            CreateBlock(i, st, grids2[i], GameMain.Instance.LineNum);//特殊方塊
                        }
                        else
                        {
                            st = SpecialType.none;
                            CreateBlock(i, st, grids2[i], GameMain.Instance.LineNum);//一般方塊
                        }
                    }
                    // Cleared so the second row starts its indices from zero again.
                    grids.Clear();
                    selectedPos.Clear();
                    grids2.Clear();
                    specials.Clear();
                    // Each row's parts add up to SumBlockValue(). If it returns 15 for both rows,
                    // the boss gets 30.
                    sum += GameMain.Instance.SumBlockValue();
                }
                CreateBoss(bossPos, sum);//要生成boss的值為生成方塊的所有值的總和
            }
            // Added only after every block of the line is parented to the container.
            gridContainer.AddComponent<BlockSetCtr>();
        }
    }
}
