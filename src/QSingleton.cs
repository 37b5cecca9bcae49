/*
 * QSaveSingleton uses reflection to find every loaded type that implements IQDataCache, creates
 * one instance of each and keys it by type. Its load and save calls loop over those instances.
 * QEventSingleton keeps four string-keyed registries, one per delegate signature, and combines
 * handlers per name as multicast delegates. Init must run before any Add, Remove or Run, because
 * Init creates the dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
/// <summary>
/// 加载保存总管理
/// </summary>
public class QSaveSingleton : Singleton<QSaveSingleton>
{
    /// <summary>
    /// 所有数据
    /// </summary>
    private Dictionary<Type, IQDataCache> _dicAllData;

    /// <summary>
    /// Number of discovered IQDataCache types, used as the loop bound.
    /// </summary>
    private int _lenth;
    /// <summary>
    /// 构造函数
    /// </summary>
    private QSaveSingleton()
    {
        _dicAllData = new Dictionary<Type, IQDataCache>();
        // Every loaded assembly is scanned. Each match must be a concrete type with a public
        // parameterless constructor, or Activator.CreateInstance throws. The interface itself is
        // not listed among its own interfaces, so it is not matched.
        Type[] types = AppDomain.CurrentDomain.GetAssemblies().
             SelectMany(a => a.GetTypes().Where(t => t.GetInterfaces().Contains(typeof(IQDataCache)))).ToArray();

        _lenth = types.Length;
        for (int i = 0; i < _lenth; i++)
        {
            IQDataCache tIQ = (IQDataCache)Activator.CreateInstance(types[i]);
            // Entries are keyed by runtime type, so SaveData(Type) needs the exact implementing
            // type, not a base or the interface.
            _dicAllData.Add(tIQ.GetType(), tIQ);
        }
    }
    /// <summary>
    /// 加载本地数据
    /// </summary>
    public void LoadingData()
    {
        LoadLocalData();
    }
    /// <summary>
    /// 保存所有数据
    /// </summary>
    public void SaveData()
    {
        foreach (KeyValuePair<Type, IQDataCache> item in _dicAllData)
        {
            // Saves every discovered cache in turn.
            item.Value.Save();
        }
    }
    /// <summary>
    /// 保存指定类型的数据
    /// </summary>
    /// <param name="_Type"></param>
    public void SaveData(Type _Type)
    {
        // An unknown type only logs an error and saves nothing.
        if (_dicAllData.ContainsKey(_Type))
        {
            _dicAllData[_Type].Save();
        }
        else
        {
            Debug.LogError("没有该类型");
        }
    }
    private void LoadLocalData()
    {
        foreach (KeyValuePair<Type, IQDataCache> item in _dicAllData)
        {
            // Loads every discovered cache in turn.
            item.Value.Loading();
        }
    }
}
/// <summary>
/// 事件管理★
/// </summary>
public class QEventSingleton : Singleton<QEventSingleton>
{
    /// <summary>
    /// 无参数事件管理★
    /// </summary>
    private Dictionary<string, Action> _dicNoParEvent;
    /// <summary>
    /// Handler事件管理
    /// </summary>
    private Dictionary<string, EventHandler> _dicHandlerEvent;
    /// <summary>
    /// float参数事件管理
    /// </summary>
    private Dictionary<string, Action<float>> _dicFloatEvent;
    /// <summary>
    /// string类型参数事件管理
    /// </summary>
    private Dictionary<string, Action<string>> _dicStrEvent;
    /// <summary>
    /// 构造
    /// </summary>
    private QEventSingleton()
    {
    }
    /// <summary>
    /// Calling Add or Run before this throws NullReferenceException. Calling it again replaces the
    /// dictionaries and drops every registration.
    /// </summary>
    public void Init()
    {
        _dicNoParEvent = new Dictionary<string, Action>();
        _dicHandlerEvent = new Dictionary<string, EventHandler>();
        _dicFloatEvent = new Dictionary<string, Action<float>>();
        _dicStrEvent = new Dictionary<string, Action<string>>();
    }
    /// <summary>
    /// Clears the registries but keeps the dictionaries, so events can be registered again without
    /// another Init.
    /// </summary>
    public void End()
    {
        _dicNoParEvent.Clear();
        _dicHandlerEvent.Clear();
        _dicFloatEvent.Clear();
        _dicStrEvent.Clear();
    }
    #region   无参数类型事件  
    /// <summary>
    /// 添加无参数事件★
    /// </summary>
    /// <param name="_EventName"></param>
    /// <param name="_Action"></param>
    public void AddEvent(string _EventName, Action _Action)
    {
        if (_dicNoParEvent.ContainsKey(_EventName))
        {
            // Handlers are combined, not replaced, so adding the same handler twice makes it run
            // twice per RunEvent.
            _dicNoParEvent[_EventName] += _Action;
        }
        else
        {
            _dicNoParEvent.Add(_EventName, _Action);
        }
    }
    /// <summary>
    /// 移除无参数事件★
    /// </summary>
    /// <param name="_EventName"></param>
    /// <param name="_Action"></param>
    public void RemoveEvent(string _EventName, Action _Action)
    {
        if (_dicNoParEvent.ContainsKey(_EventName))
        {
            // Subtraction removes the last matching handler. Removing the only one leaves a null
            // value under a key that still exists, so a later RunEvent does nothing instead of
            // logging.
            _dicNoParEvent[_EventName] -= _Action;
        }
        else
        {
            Debug.LogError("没有注册过事件：" + _EventName + ",不能移除");
        }
    }
    /// <summary>
    /// 移除方法头事件★
    /// </summary>
    /// <param name="_EventName"></param>
    public void RemoveTheEventAllAction(string _EventName)
    {
        if (_dicNoParEvent.ContainsKey(_EventName))
        {
            // Drops every handler but keeps the key, so RunEvent and GetEvent treat the name as
            // registered but empty.
            _dicNoParEvent[_EventName] = null;
        }
        else
        {
            Debug.LogError("没有注册过事件：" + _EventName + ",不能移除");
        }
    }

    /// <summary>
    /// 无参数类型事件的运行★
    /// </summary>
    /// <param name="_EventName"></param>
    public void RunEvent(string _EventName)
    {
        if (_dicNoParEvent.ContainsKey(_EventName))
        {
            // The null check covers names whose handlers were all removed or nulled. Handlers run
            // in the order they were added.
            if (_dicNoParEvent[_EventName] != null)
            {
                _dicNoParEvent[_EventName]();
            }
        }
        else
        {
            Debug.LogError("没有注册过事件：" + _EventName + ",不能运行");
        }
    }
    /// <summary>
    /// 获取无参事件★
    /// </summary>
    /// <param name="_EventName"></param>
    /// <returns></returns>
    public Action GetEvent(string _EventName)
    {
        // Returns the combined delegate for the caller to invoke. A missing name and an emptied
        // one both log and return null.
        if (_dicNoParEvent.ContainsKey(_EventName) && _dicNoParEvent[_EventName] != null)
        {
            return _dicNoParEvent[_EventName];
        }
        else
        {
            Debug.LogError("没有注册过事件：" + _EventName + ",不能运行");
            return null;
        }
    }
    #endregion

    #region   EventHandler类型
    /// <summary>
    /// 添加EventHandler类型事件
    /// </summary>
    /// <param name="_EventName"></param>
    /// <param name="_Action"></param>
    public void AddEvent(string _EventName, EventHandler _Action)
    {
        if (_dicHandlerEvent.ContainsKey(_EventName))
        {
            // Same pattern as the parameterless registry, kept separately for EventHandler
            // delegates.
            _dicHandlerEvent[_EventName] += _Action;
        }
        else
        {
            _dicHandlerEvent.Add(_EventName, _Action);
        }
    }
    /// <summary>
    /// 移除EventHandler类型事件
    /// </summary>
    /// <param name="_EventName"></param>
    /// <param name="_Action"></param>
    public void RemoveEvent(string _EventName, EventHandler _Action)
    {
        if (_dicHandlerEvent.ContainsKey(_EventName))
        {
            _dicHandlerEvent[_EventName] -= _Action;
        }
        else
        {
            Debug.LogError("没有注册过事件：" + _EventName + ",不能移除");
        }
    }
    /// <summary>
    /// 运行Enter类型事件
    /// </summary>
    /// <param name="_EventName"></param>
    /// <param name="_Go"></param>
    /// <param name="_Value"></param>
    public void RunEvent(string _EventName, object _Go, EventArgs _Value)
    {
        if (_dicHandlerEvent.ContainsKey(_EventName))
        {
            if (_dicHandlerEvent[_EventName] != null)
            {
                // Every handler receives the same sender and args.
                _dicHandlerEvent[_EventName](_Go, _Value);
            }
        }
        else
        {
            Debug.LogError("没有注册过事件：" + _EventName + ",不能运行");
        }
    }
    #endregion

    #region   带float参数类型的事件
    /// <summary>
    /// 添加Float类型事件★
    /// </summary>
    /// <param name="_EventName"></param>
    /// <param name="_Action"></param>
    public void AddEvent(string _EventName, Action<float> _Action)
    {
        if (_dicFloatEvent.ContainsKey(_EventName))
        {
            // Float handlers are stored apart from the other signatures, so the same name can
            // exist independently in each registry.
            _dicFloatEvent[_EventName] += _Action;
        }
        else
        {
            _dicFloatEvent.Add(_EventName, _Action);
        }
    }
    /// <summary>
    /// 移除Float类型事件★
    /// </summary>
    /// <param name="_EventName"></param>
    /// <param name="_Action"></param>
    public void RemoveEvent(string _EventName, Action<float> _Action)
    {
        if (_dicFloatEvent.ContainsKey(_EventName))
        {
            _dicFloatEvent[_EventName] -= _Action;
        }
        else
        {
            Debug.LogError("没有注册过事件：" + _EventName + ",不能移除");
        }
    }
    /// <summary>
    /// 运行float参数事件★
    /// </summary>
    /// <param name="_EventName"></param>
    /// <param name="_Value"></param>
    public void RunEvent(string _EventName, float _Value)
    {
        if (_dicFloatEvent.ContainsKey(_EventName))
        {
            if (_dicFloatEvent[_EventName] != null)
            {
                // Every subscribed handler receives the same value.
                _dicFloatEvent[_EventName](_Value);
            }
        }
        else
        {
            Debug.LogError("没有注册过事件：" + _EventName + ",不能运行");
        }
    }
    #endregion

    #region   带string参数类型的事件
    public void AddEvent(string _EventName, Action<string> _Action)
    {
        if (_dicStrEvent.ContainsKey(_EventName))
        {
            // Same combining rules as the other registries, applied to string handlers.
            _dicStrEvent[_EventName] += _Action;
        }
        else
        {
            _dicStrEvent.Add(_EventName, _Action);
        }
    }
    public void RemoveEvent(string _EventName, Action<string> _Action)
    {
        if (_dicStrEvent.ContainsKey(_EventName))
        {
            _dicStrEvent[_EventName] -= _Action;
        }
        else
        {
            Debug.LogError("没有注册过事件：" + _EventName + ",不能移除");
        }
    }
    public void RunEvent(string _EventName, string _Value)
    {
        if (_dicStrEvent.ContainsKey(_EventName))
        {
            if (_dicStrEvent[_EventName] != null)
            {
                // An unregistered name logs an error; a registered name with no handlers does
                // nothing.
                _dicStrEvent[_EventName](_Value);
            }
        }
        else
        {
            Debug.LogError("没有注册过事件：" + _EventName + ",不能运行");
        }
    }
    #endregion
}
