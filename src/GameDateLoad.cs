/*
 * Builds lookup tables of text rows from data files, for each language. LoadLanguage reads every
 * file named in textAssetName through ImportDate.GetStrs. It treats the first line of each file as
 * column names, and GetInfoToltal turns each later line into a column-to-value dictionary keyed by
 * its parsed "id" column. The result maps file name to rows and is returned, not stored.
 * QLanguageSingleton assigns one language's result to _dicAllWords, which GetDicInfo then reads.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameDateLoad : MonoSingleton<GameDateLoad>
{
    //存储数据文件的名称
    string[] textAssetName;//在UnityEngine.TextAsset中的名字

    //所有的单词字典
    public Dictionary<string, Dictionary<int, Dictionary<string, string>>> _dicAllWords;
    /// <summary>
    /// Only declared here; nothing in this class fills or reads it.
    /// </summary>
    public List<Dictionary<int, Dictionary<string, string>>> listDic;

    /// <summary>
    /// 整合信息  两个方法中获得一个语言
    /// </summary>
    /// <param name="str1">描述字符串</param>
    /// <param name="str2">数据字符串</param>
    /// <returns></returns>
    public Dictionary<string, string> GetInfoSingle(string str1, string str2)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        string[] inStr = ImportDate.GetstrInString(str1);
        string[] valuestr = ImportDate.GetstrInString(str2);
        // The loop stops one short, so the last header token is dropped. For a header ending in
        // whitespace, such as a '\r' from CRLF files, that token is the empty string left by the
        // split. For example, "id word\r" splits to id, word and an empty string, so only id and
        // word become keys. A value line with fewer tokens than used headers throws
        // IndexOutOfRange, and a repeated header name makes Add throw.
        for (int i = 0; i < inStr.Length - 1; i++)
        {
            dic.Add(inStr[i], valuestr[i]);
        }

        return dic;
    }

    /// <summary>
    /// 1.3加载信息，在对应语言文本中读取数据   给加载语言使用
    /// </summary>
    /// <param name="str1"></param>
    /// <param name="str2"></param>
    public Dictionary<int, Dictionary<string, string>> GetInfoToltal(string str1, string[] str2)
    {
        Dictionary<int, Dictionary<string, string>> temp = new Dictionary<int, Dictionary<string, string>>();

        // Index 0 is the header line, which the caller also passes as str1, so data rows start at
        // 1. The first empty line ends the loop, and any rows after it are ignored.
        for (int i = 1; i < str2.Length; i++)
        {
            Dictionary<string, string> tepDic = new Dictionary<string, string>();//初始化

            if (str2[i] == string.Empty)
            {
                break;
            }
            else
            {
                tepDic = GetInfoSingle(str1, str2[i]);//将描述str1和对应的value值整合为字典   获得的tepDic字典为一个段    俗称集合
                // Every row must have an "id" column holding an integer once its spaces are
                // removed. " 12 " gives 12, a non-number makes int.Parse throw, and two rows with
                // the same id make the next Add throw.
                int key = int.Parse(tepDic["id"].Replace(" ", string.Empty));//将id类型转换为int类型，并去除空格（trim()去掉空格）
                temp.Add(key, tepDic);
            }
        }
        return temp;
    }


    /// <summary>
    /// 遍历字典组  里面装了多个字典
    /// </summary>
    /// <param name="dic"></param>
    public void Bianli(Dictionary<int, Dictionary<string, string>> dic)
    {
        // Logs every cell of every row, one line per column, as "id: key column: value".
        foreach (KeyValuePair<int, Dictionary<string, string>> item in dic)
        {
            int key = item.Key;
            foreach (var tem in item.Value)
            {
                UnityEngine.Debug.Log(" id:  " + key + "  " + tem.Key + "   :" + tem.Value);
            }
        }
    }

    /// <summary>
    /// 加载语言  返回语言包
    /// </summary>
    /// <returns></returns>
    public Dictionary<string, Dictionary<int, Dictionary<string, string>>> LoadLanguage(eLanguageType _Type)
    {
        //储存所有语言
        Dictionary<string, Dictionary<int, Dictionary<string, string>>> dicAllWords = new Dictionary<string, Dictionary<int, Dictionary<string, string>>>();
        
        //储存所有文档加载完毕后的所有的文档
        if (textAssetName == null)
        {
            // textAssetName is null only on the first call, so _dicAllWords is created empty only
            // once. Later calls reuse the names and leave _dicAllWords untouched.
            SetTextAssetName();//执行后获得文档名
            _dicAllWords = new Dictionary<string, Dictionary<int, Dictionary<string, string>>>();
        }

        for (int i = 0; i < textAssetName.Length; i++)//将该语言加载到dicAllWords字典中
        {
            //将一门语言储存进来
            string[] strtotle = null;
            Dictionary<int, Dictionary<string, string>> dictotle = null;
            //调用导入数据方法，将数据获得
            strtotle = ImportDate.GetStrs(_Type + "/" + textAssetName[i]);
            //调用整合绑到文本，  将string和第一行数据配对
            dictotle = strtotle == null ? null : GetInfoToltal(strtotle[0], strtotle);
            if (dictotle != null)
            {
                dicAllWords.Add(textAssetName[i], dictotle);
            }
        }

        return dicAllWords;//返回所有语言
    }



    /// <summary>
    ///调用GetDicInfo(中文、名字)
    /// </summary>
    /// <param name="name">文档名字</param>
    /// <returns></returns>
    public Dictionary<int, Dictionary<string, string>> GetDicInfo(string name)
    {
        Dictionary<int, Dictionary<string, string>> dic = null;
        // _dicAllWords must already exist, either created by the first LoadLanguage or assigned by
        // the language singleton. An unknown name returns null.
        _dicAllWords.TryGetValue(name, out dic);
        return dic;
    }
    /// <summary>
    /// 设置文本文件的名字
    /// </summary>
    private void SetTextAssetName()//放在art资源文件夹下的resource里， 如果不放在这里就报错了
    {
        textAssetName = new string[] { "Letter","LatterTable","ChallengeWord" };//加载得到文文件的名字都放在这里
    }

}
