/*
 * Gives each MonoBehaviour subclass a lazily resolved shared instance. The first Instance read
 * searches the scene. When none is found, it reuses or creates a GameObject named after the type,
 * adds the component and keeps that object across scene loads.
 */
using UnityEngine;

/// <summary>
/// 继承自Mono的单例
/// </summary>
public abstract class MonoSingleton<T>:MonoBehaviour where T:MonoSingleton<T>
{
    /// <summary>
    /// 静态对象
    /// </summary>
    protected static T _instance;

    protected MonoSingleton()
    {
    }

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                // With more than one in the scene it logs, then returns the one already found
                // without creating anything.
                if (1 < FindObjectsOfType<T>().Length)
                {
                    Debug.Log("该类型存在不止一个");
                    return _instance;
                }
                if (_instance == null)
                {
                    string _instanceName = typeof(T).Name;
                    GameObject go = GameObject.Find(_instanceName);
                    if (go == null)
                    {
                        go = new GameObject(_instanceName);
                    }
                    _instance = go.AddComponent<T>();
                    DontDestroyOnLoad(go);
                }
            }
            return _instance;
        }
    }
}
