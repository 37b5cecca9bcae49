/*
 * Base for UI scripts. It finds descendants by name through a depth-first search that also matches
 * the object itself, and fetches components on them. It also wires button clicks and loads prefabs
 * and sprites from Resources. Lookups log and return null when nothing matches, so callers have to
 * check for null.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class QUIBase : MonoBehaviour
{

    /// <summary>
    /// 获取子物体
    /// </summary>
    /// <param name="_Name">名字</param>
    /// <returns></returns>
    protected GameObject GetGo(string _Name)
    {
        // Only logs for this name; the search below runs as usual.
        if (_Name == "SignImageParent")
        {
            Debug.Log("什么鬼");
        }
        Transform _childTransform = FindChildRecursive(transform, _Name);
        if (_childTransform == null)
        {

            Debug.LogError("找不到名字为:" + _Name + "的Transform");
            return null;
        }
        return _childTransform.gameObject;
    }

    /// <summary>
    /// 获取子物体体上的脚本
    /// <param name="_Name">名字</param>
    /// return 脚本
    /// </summary>
    protected T GetGo<T>(string _Name) where T : MonoBehaviour
    {
        GameObject _go = GetGo(_Name);
        if (_go != null)
        {
            // Null when the child is missing or has no T component.
            return _go.GetComponent<T>();
        }
        return null;
    }

    /// <summary>
    /// 给按钮设置Listener
    /// </summary>
    /// <param name="_Btn">按钮名字</param>
    /// <param name="_Action">Listener函数</param>
    protected void AddEventOnBtn(Button _Btn, UnityAction _Action)
    {
        // Adds without removing earlier listeners, so calling it twice for one button runs the
        // action twice per click.
        _Btn.onClick .AddListener(_Action);
    }

    /// <summary>
    /// 加载Prefab
    /// </summary>
    /// <param name="_Path">Panel路径</param>
    /// <returns></returns>
    protected GameObject LoadUIPrefab(string _Path)
    {
        GameObject _prefab = null;
        try
        {
            // Resources.Load returns null for a path with no asset, so null comes back both for a
            // missing asset and when loading throws.
            _prefab = Resources.Load<GameObject>(_Path);
        }
        catch (System.Exception _e)
        {
            Debug.LogError("加载错误:" + _e.Message);
        }

        return _prefab;
    }

    /// <summary>
    /// 加载图片
    /// </summary>
    /// <param name="_Path">图片地址</param>
    /// <returns></returns>
    protected Sprite LoadTexture(string _Path)
    {
        Sprite _sprite = null;
        try
        {
            // Same null result as for prefabs: a missing sprite and a thrown exception both yield
            // null.
            _sprite = Resources.Load<Sprite>(_Path);
        }
        catch (System.Exception _e)
        {
            Debug.LogError("加载错误:" + _e.Message);
        }
        return _sprite;
    }

    /// <summary>
    /// Checks the node itself, then a direct child through Transform.Find, then recurses into each
    /// child in order. The first match in that order is returned.
    /// </summary>
    private Transform FindChildRecursive(Transform _T, string _Name)
    {
        if (_T.name == _Name)
        {
            return _T;
        }
        Transform child = _T.Find(_Name);
        if (child != null)
        {
            return child;
        }
        foreach (Transform item in _T)
        {
            child = FindChildRecursive(item, _Name);
            if (child != null)
            {
                return child;
            }
        }

        return null;
    }
}
