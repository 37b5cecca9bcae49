using LitJson;
using UnityEngine;
/// <summary>
/// PlayerPrefs本地化存储工具类
/// </summary>
public static class QIOHelper// 不继承monobehaviour的静态类不能使用monobehaviour的方法。  
{

    /// <summary>
    /// PlayerPrefs本地化存储工具类
    /// </summary>
    /// <param name="_Key"></param>
    /// <param name="pObject"></param>

    public static void SetData(string _Key, object pObject)
    {
        // The value is stored as URL-escaped JSON, so it can only be read back through GetData,
        // which unescapes before parsing.
        string strSave = SerializeObject(pObject);
        SaveStrDataByKey(_Key, strSave);
    }
    /// <summary>
    /// PlayerPrefs本地化存储工具类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="_Key"></param>
    /// <returns></returns>

    public static T GetData<T>(string _Key) where T : class
    {
        T t = default(T);
        string str = GetStrDateByKey(_Key);
        // A missing key reads as the empty default, so GetData returns null instead of throwing.
        if (str != string.Empty)
        {
            t = DeserializeObject<T>(str);
        }
        return t;
    }
    /// <summary>
    /// 通过PlayerPrefs 本地存储string数据
    /// </summary>
    /// <param name="_Key"></param>
    /// <param name="_DefaultValues"></param>
    /// <returns></returns>

    public static string GetStrDateByKey(string _Key, string _DefaultValues = "")
    {
        return PlayerPrefs.GetString(_Key, _DefaultValues);
    }
    /// <summary>
    /// 通过PlayerPrefss 保存string类型数据
    /// </summary>
    /// <param name="_Key"></param>
    /// <param name="_Value"></param>

    public static void SaveStrDataByKey(string _Key, string _Value)
    {
        PlayerPrefs.SetString(_Key, _Value);
        // Every Save* method writes to disk on each call, so many sets in a row pay that cost each
        // time.
        PlayerPrefs.Save();
    }
    /// <summary>
    ///  通过PlayerPrefs 本地存储 Int 类型数据
    /// </summary>
    /// <param name="_Key"></param>
    /// <param name="_DefaultValue"></param>
    /// <returns></returns>

    public static int GetIntDateByKey(string _Key, int _DefaultValue)
    {
        return PlayerPrefs.GetInt(_Key, _DefaultValue);
    }
    /// <summary>
    /// 通过PlayerPrefss 保存Int类型数据
    /// </summary>
    /// <param name="_Key"></param>
    /// <param name="_Value"></param>

    public static void SaveIntDataByKey(string _Key, int _Value)
    {
        PlayerPrefs.SetInt(_Key, _Value);
        PlayerPrefs.Save();
    }
    /// <summary>
    ///  通过PlayerPrefs 本地存储 float 类型数据
    /// </summary>
    /// <param name="_Key"></param>
    /// <param name="_DefaultValue"></param>
    /// <returns></returns>

    public static float GetFloatDateByKey(string _Key, float _DefaultValue)
    {
        return PlayerPrefs.GetFloat(_Key, _DefaultValue);
    }

    /// <summary>
    /// 通过PlayerPrefss 保存float类型数据
    /// </summary>
    /// <param name="_Key"></param>
    /// <param name="_Value"></param>

    public static void SaveFloatDataByKey(string _Key, float _Value)
    {
        PlayerPrefs.SetFloat(_Key, _Value);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// 删除数据
    /// </summary>
    /// <param name="_Key"></param>

    public static void DeleteData(string _Key)
    {
        // Unlike the Save* methods this does not call PlayerPrefs.Save, so the removal reaches
        // disk at Unity's next save.
        PlayerPrefs.DeleteKey(_Key);
    }

    /// <summary>
    /// 清空所有数据
    /// </summary>

    public static void DeleteAllData()
    {
        // Like DeleteData, this does not call PlayerPrefs.Save.
        PlayerPrefs.DeleteAll();
    }

    //------------------------辅助方法---------------------------

    //序列化  
    private static string SerializeObject(object pObject)
    {
        string strTemp = string.Empty;
        strTemp = JsonMapper.ToJson(pObject);
        // Escaping turns JSON punctuation into %-codes; for example, a double quote becomes %22.
        strTemp = WWW.EscapeURL(strTemp);
        return strTemp;
    }

    //反序列化   
    private static T DeserializeObject<T>(string pString) where T : class
    {
        // The string must be unescaped before parsing, because LitJson throws on input that is not
        // valid JSON.
        T obj = JsonMapper.ToObject<T>(WWW.UnEscapeURL(pString));
        return obj;
    }
}
