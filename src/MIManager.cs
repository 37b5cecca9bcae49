/*
 * Bridges to Android through AndroidJavaClass. Start caches the current activity and calls its
 * login method, and the two pay methods pass a product key to Java. GetPayMessgae receives a
 * result key, applies the matching reward to GameMain or PlayerPrefs, and raises an event so the
 * UI refreshes.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 与米币交互接口
/// </summary>
public class MIManager : MonoSingleton<MIManager>
{
    private string MessageFromAndroid;
    AndroidJavaClass _jc;
    AndroidJavaObject _jo;
    string m_strMessages = string.Empty;

    void Start()
    {
        // Works only in an Android player; Pay2 calls the activity cached here.
        _jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        _jo = _jc.GetStatic<AndroidJavaObject>("currentActivity");
        _jo.Call("login_test");
    }

    /// <summary>
    /// 发送购买信息
    /// </summary>
    /// <param name="buykey">Buykey.</param>
    public void UnityToAndroid(string buykey)
    {
        // Uses a separate Java class's static GetInstance rather than the cached activity. A null
        // instance logs an error and sends nothing.
        AndroidJavaClass jc = new AndroidJavaClass("com.gardatra.ninja.mi.MainActivity");
        AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("GetInstance");

        if (jo == null)
        {
            Debug.LogError("获得不到JAVA对象");
            return;
        }
        jo.Call("Pay_test1", buykey);
    }

    /// <summary>
    /// 测试购买
    /// </summary>
    /// <param name="buykey"></param>
    public void Pay2(string buykey)
    {
        if (_jo == null)
        {
            Debug.LogError("获得不到JAVA对象");
            return;
        }
        _jo.Call("buy_test2", buykey);
    }
    /// <summary>
    /// 接收购买成功的结果
    /// </summary>
    /// <param name="message">Message.</param>
    public void GetPayMessgae(string message)
    {
        MessageFromAndroid = message;
        // Keys must match exactly, and an unknown key changes nothing. The coins added are not
        // always the number in the key: gold_7000 adds 7700 and gold_20000 adds 25000.
        if (MessageFromAndroid == "gold_300")
        {
            MonoSingleton<GameMain>.Instance.star += 300;
            Singleton<QEventSingleton>.Instance.RunEvent(EventName.UpdateCoinShow);
        }
        else if (MessageFromAndroid == "gold_1500")
        {
            MonoSingleton<GameMain>.Instance.star += 1500;
            Singleton<QEventSingleton>.Instance.RunEvent(EventName.UpdateCoinShow);
        }
        else if (MessageFromAndroid == "gold_7000")
        {
            MonoSingleton<GameMain>.Instance.star += 7700;
            Singleton<QEventSingleton>.Instance.RunEvent(EventName.UpdateCoinShow);
        }
        else if (MessageFromAndroid == "gold_20000")
        {
            MonoSingleton<GameMain>.Instance.star += 25000;
            Singleton<QEventSingleton>.Instance.RunEvent(EventName.UpdateCoinShow);
        }
        else if (MessageFromAndroid == "attribute_double")
        {
            MonoSingleton<GameMain>.Instance.isDoubleBuff = true;
            Singleton<QEventSingleton>.Instance.RunEvent(EventName.ShowDoubleBtnState);
        }
        else if (MessageFromAndroid == "Resurrection_life")
        {
            Singleton<QEventSingleton>.Instance.RunEvent(EventName.Reborn);
        }
        else if (MessageFromAndroid == "gold_double")
        {
            // Stores the string true in PlayerPrefs.
            PlayerPrefs.SetString("DoubleCoin", "true");
            Singleton<QEventSingleton>.Instance.RunEvent(EventName.ShowBtnState);
        }
    }

    /// <summary>
    /// 消息提示
    /// </summary>
    /// <param name="str"></param>
    public void Messgae(string str)
    {
        // Appends each message followed by three spaces.
        m_strMessages += str + "   ";
    }
}
