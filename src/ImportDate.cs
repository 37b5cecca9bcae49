/*
 * Reads text assets from Resources under "DateFile/" and splits them into strings. GetStrs returns
 * the file's lines with trailing blank lines removed. GetDate(string[]) turns each line into a
 * key/value pair from its first two whitespace-separated tokens. GetDate(string) chains the two.
 * GetstrInString splits a single line on whitespace runs, and GameDateLoad uses it for its row
 * parsing.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;

public class ImportDate
{
    // 路径
    const string path = "DateFile/";

    /// <summary>
    /// 根据名称返回string数组
    /// 内部排除排在最后的空行
    /// </summary>
    /// <param name="name">文件名</param>
    /// <returns></returns>
    public static string[] GetStrs(string name)
    {
        // 加载文件
        TextAsset text = Resources.Load<TextAsset>(path + name);
        // A missing asset only logs a warning and returns null, so every caller has to handle
        // null. GetDate(string[]) does, and GameDateLoad skips that file.
        if (text == null)
        {
            Debug.LogWarning("文件不存在，请查看文件路径是否有误！  " + name);
            return null;
        }
        //按换行符分割文本
        string[] datestr = text.text.Split('\n');
        //转换为集合
        List<string> listStr = datestr.ToList();
        //判断是否有空行，遍历列表，如果最后一行是空白的就删除
        for (int i = listStr.Count - 1; i > 0; i--)
        {
            // The scan runs from the end and stops at the first non-blank line, so only trailing
            // lines that are empty or whitespace-only (such as a lone '\r') are removed. Because i
            // never reaches 0, the first line is kept even when the whole file is blank.
            if (string.IsNullOrEmpty(listStr[i].Trim()))
            {
                listStr.RemoveAt(i);
            }
            else
            { //如果str[i]不为空 ，就退出
                break;
            }
        }
        //再转换为数组  返回
        string[] temp = listStr.ToArray();
        return temp;
    }

    /// <summary>
    /// 获得文件里的字典
    /// </summary>
    /// <param name="strs"></param>
    /// <returns></returns>
    public static Dictionary<string, string> GetDate(string[] strs)
    {
        if (strs == null) //如果字符串长度为空
        {
            Debug.LogWarning("传入参数为null!");
            return null;
        }
        //new 一个list用于最终都返回
        Dictionary<string, string> temp = new Dictionary<string, string>();
        //遍历字符串数组
        for (int i = 0; i < strs.Length; i++)
        {
            ///将字符串中的空白 全部换成 &  
            string linestr = Regex.Replace(strs[i], @"\s+", "&");
            ///按 & 进行分割字符串
            string[] part = linestr.Split('&');
            //如果两者不为null时，才添加，为0时也不可以添加
            if (part.Length > 1 && !string.IsNullOrEmpty(part[0]) && !string.IsNullOrEmpty(part[1]))
            {
                //列表添加数据
                temp.Add(part[0], part[1]);
            }
        }
        // Only the first two tokens of a line count. "hp 10 extra" adds hp→10, while a line with
        // leading whitespace becomes "&hp&10", gets an empty first part and is skipped. A repeated
        // key makes Add throw.
        return temp;
    }
    /// <summary>
    /// 将string格式数据空格转换为逗号格式
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string[] GetstrInString(string str)
    {
        string[] number;
        // Each whitespace run becomes one comma, so "a  b\r" becomes "a,b," and splits to a, b and
        // an empty last token. Commas already in the text also split.
        string a = Regex.Replace(str, @"\s+", ",");
        number = a.Split(',');
        return number;
    }

    /// <summary>
    /// 直接通过名字获取返回字典
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static Dictionary<string, string> GetDate(string name)
    {
        if (string.IsNullOrEmpty(name))//如果字符串长度为空
        {
            // An empty name only logs a warning. Loading still goes ahead, and GetStrs then warns
            // and yields null, which GetDate passes back.
            Debug.LogWarning("文件名为空！");
        }
        //初始化
        Dictionary<string, string> temp = new Dictionary<string, string>();
        //取得字符串
        string[] strs = GetStrs(name);
        //返回字典
        temp = GetDate(strs);

        return temp;
    }
}
