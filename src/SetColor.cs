/*
 * Loads colour palettes from the color text resource into colorDic. Each line becomes one palette
 * keyed by its order. Each '|'-separated entry on a line is parsed by HexToColor.
 */
using System.Collections.Generic;
using UnityEngine;

public class SetColor : Singleton<SetColor>
{
    TextAsset txtColor;
    /// <summary>
    /// Next key to use. It is never reset, so a second ReadTextInfo call adds palettes under keys
    /// after the first set.
    /// </summary>
    int paletteIndex;
    public Dictionary<int, List<Color>> colorDic = new Dictionary<int, List<Color>>();                    //颜色字典

    private SetColor()
    {

    }


    public void Awake()
    {

    }

    /// <summary>
    /// 读取文件颜色文件
    /// </summary>
    public void ReadTextInfo()
    {
        txtColor = Resources.Load("color") as TextAsset;

        string str1 = txtColor.ToString();

        // Every line, including a trailing empty one, is parsed. Each entry therefore needs at
        // least six hex digits, or parsing throws.
        string[] hexColor1 = str1.Split('\n');

        foreach (string hex in hexColor1)
        {
            string[] hexColor2 = hex.Split('|');
            List<Color> colorList = new List<Color>();
            for (int i = 0; i < hexColor2.Length; i++)
            {
                colorList.Add(HexToColor(hexColor2[i]));
            }
            colorDic.Add(paletteIndex, colorList);
            paletteIndex++;
        }
    }

    /// <summary>
    /// 读取colorTxt里的color十六进制数值，转化成Color颜色属性
    /// </summary>
    /// <param name="hex"></param>
    /// <returns></returns>
    public static Color HexToColor(string hex)
    {
        // Example: 0xFF8000 gives r 255, g 128, b 0 and alpha 255. A fourth digit pair, as in
        // #FF800080, sets alpha to 128.
        hex = hex.Replace("0x", string.Empty);
        hex = hex.Replace("#", string.Empty);

        byte a = 255;
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);

        if (hex.Length == 8)
        {
            a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
        }

        return new Color32(r, g, b, a);
    }
}
