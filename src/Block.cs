/*
 * Holds a block's hit count and colours its sprite and number by how large that count is against
 * the total passed to SetColors. It also resolves what happens when the count runs out. BallCtr
 * lowers Count and calls the parameterless SetColors, which relies on the palette and total stored
 * by the first SetColors call. Each frame Update either refreshes the shown number or, at zero or
 * below, grants the reward for the special type, asks GameMain for the destroy effect and destroys
 * the object. Hexagon blocks spin, and reaching the fail line calls GameMain.GameFailed once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Block : MonoBehaviour
{
    [SerializeField] private SpriteRenderer spriteRenderer;
    public float _RotationSpeed;
    [SerializeField] private Text number;
    [SerializeField] private Image imgSpecial;

    public SpecialType _st { get; set; }

    public BlockType2 _bt { get; set; }

    public BuffType _buff { get; set; }


    public BlockType _block { get; set; }

    private Vector3 startScale;

    private int _count;

    public int Count
    {
        get { return _count; }
        set { _count = value; }
    }

    public Color Color
    {
        get
        {
            return spriteRenderer.color;
        }

        set
        {
            spriteRenderer.color = value;
        }
    }

    private int SumBlockValue;

    private GameObject effectPrefab;

    private int _serial;

    private List<Color> _colors = new List<Color>();

    /// <summary>
    /// Must run before the parameterless overload; it stores the palette, the total that colour
    /// bands are measured against and the effect serial.
    /// </summary>
    public void SetColors(List<Color> colors, int num, int serial)
    {
        _colors = colors;
        SumBlockValue = num;
        Color = GetColorFromCount(_count, SumBlockValue);
        SetCountColor();
        SetEffect(serial);
        _serial = serial;
    }

    public void SetColors()
    {
        Color = GetColorFromCount(_count, SumBlockValue);
        SetCountColor();
    }

    private void SetEffect(int serial)
    {
        // Effect prefab is chosen by serial, e.g. serial 3 loads Prefabs/Effects/Effect_3 from
        // Resources.
        string url = "Prefabs/Effects/Effect_" + serial;
        effectPrefab = Resources.Load<GameObject>(url);
    }



    /// <summary>
    /// Bands by fraction of num: under 10% gives colour 0, 10–20% colour 1, 20–35% colour 2, 35–50%
    /// colour 3, and 50% or more colour 4, so the palette needs five entries. With num 200 and
    /// count 60, 60 lies between 40 and 70, giving colour 2.
    /// </summary>
    private Color GetColorFromCount(int count, int num)
    {
        var level = 0;

        if (count < num * 0.1f)
        {
            level = 0;
        }
        else if (count >= 0.1f * num && count < 0.2 * num)
        {
            level = 1;
        }
        else if (count >= 0.2f * num && count < 0.35 * num)
        {
            level = 2;
        }
        else if (count >= 0.35f * num && count < 0.5f * num)
        {
            level = 3;
        }
        else if (count >= 0.5f * num)
        {
            level = 4;
        }

        return _colors[level];
    }

    private void Awake()
    {

        startScale = spriteRenderer.transform.localScale;
    }

    public void SetCount(int count)
    {
        number.text = count.ToString();
    }


    public void SetCountColor()
    {
        number.color = Color;
    }
    private void Start()
    {
        _RotationSpeed = 1.5f;

        // Picks the icon from the special type. Ball and star icons are sized 20 by 20 and placed
        // 25 units below centre. Buff icons keep their layout and also spawn a coloured buff
        // effect as a child.
        switch (_st)
        {
            case SpecialType.ball:
                imgSpecial.enabled = true;
                imgSpecial.sprite = Resources.Load<Sprite>("UI/imgBall");
                imgSpecial.rectTransform.sizeDelta = new Vector2(20, 20);
                imgSpecial.rectTransform.localPosition = new Vector2(0, -25);
                break;

            case SpecialType.star:
                imgSpecial.enabled = true;

                imgSpecial.sprite = Resources.Load<Sprite>("UI/imgStar");
                imgSpecial.rectTransform.sizeDelta = new Vector2(20, 20);
                imgSpecial.rectTransform.localPosition = new Vector2(0, -25);
                break;

            case SpecialType.buff:
                if (_buff == BuffType.BuffIce)
                {
                    imgSpecial.enabled = true;
                    imgSpecial.sprite = Resources.Load<Sprite>("UI/imgIce");
                    BuffEffect("Buff_Blue", this.transform);
                }
                else if (_buff == BuffType.BuffSpeed)
                {
                    imgSpecial.enabled = true;
                    imgSpecial.sprite = Resources.Load<Sprite>("UI/imgSpeed");
                    BuffEffect("Buff_Green", this.transform);
                }
                else if (_buff == BuffType.BuffFirePower)
                {
                    imgSpecial.enabled = true;
                    imgSpecial.sprite = Resources.Load<Sprite>("UI/imgFirePower");
                    BuffEffect("Buff_Red", this.transform);
                }

                break;

            default:
                imgSpecial.enabled = false;
                break;

        }
    }


    public void BuffEffect(string name, Transform tf)
    {
        string url = "Prefabs/Effects/" + name;
        Debug.Log(url);
        // Parented to tf so the effect moves with the block.
        GameObject.Instantiate(Resources.Load<GameObject>(url), tf.position, Quaternion.identity, tf);


    }
    private void Update()
    {
        if (_block == BlockType.Hexagon)
        {
            transform.Rotate(Vector3.forward * _RotationSpeed, 0);
            // The first child is turned back by the same amount, so it keeps its orientation while
            // the block spins.
            transform.GetChild(0).Rotate(Vector3.forward * (-_RotationSpeed), 0);
        }

       


        // Checked here rather than where Count is set, so damage applied in BallCtr's tween
        // callback is resolved on the next Update.
        if (Count <= 0)
        {
            if(_bt== BlockType2.Common)
            {
                switch (_st)
                {
                    case SpecialType.ball:
                        // Ball blocks raise the shot cap, letting BatteryCtr keep one more ball in
                        // play.
                        MonoSingleton<GameMain>.Instance.maxShootBallCount++;
                        Singleton<QEventSingleton>.Instance.RunEvent(EventName.UpdateBallCount);
                        break;

                    case SpecialType.star:
                        MonoSingleton<GameMain>.Instance.currentStar++;

                        Singleton<QEventSingleton>.Instance.RunEvent(EventName.CoinsNumShow);
                        break;

                    case SpecialType.buff:
                        Handheld.Vibrate();
                        // Starts the block's buff with a value of 8 and passes its type as an int
                        // to ShowBreath listeners.
                        MonoSingleton<GameMain>.Instance.Startbuff(_buff, 8);
                        Singleton<QEventSingleton>.Instance.RunEvent(EventName.ShowBreath,(int)_buff);
                        break;

                    default:
                        break;
                }
                MonoSingleton<GameMain>.Instance.OnDestroyEffect(effectPrefab, this.transform, _serial, _colors);
                Destroy(this.gameObject);
            }
            else
            {
                // Any type other than Common gives three stars instead of a type-specific reward.
                Handheld.Vibrate();
                MonoSingleton<GameMain>.Instance.currentStar += 3;
                Singleton<QEventSingleton>.Instance.RunEvent(EventName.CoinsNumShow);
                MonoSingleton<GameMain>.Instance.OnDestroyEffect(effectPrefab, this.transform, _serial, _colors);
                Destroy(this.gameObject);
            }
           
        }
        else
        {
            if (this.gameObject.tag=="Block"|| this.gameObject.tag == "Boss")
            {
                if (_st==SpecialType.buff)
                {
                    // Buff blocks show their icon instead of a number.
                    number.text = null;
                }
                else
                {
                    number.text = MonoSingleton<GameMain>.Instance.CountShowChange(_count);
                }
            
            }

           
        }
    }
    
    
    
   
    

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "FailLine")
        {
            // isCol makes only the first block reaching the fail line call GameFailed.
            if (!MonoSingleton<GameMain>.Instance.isCol)
            {
                MonoSingleton<GameMain>.Instance.GameFailed();
                MonoSingleton<GameMain>.Instance.isCol = true;
            }


        }
    }
}
