/*
 * Provides a ScriptableObject event channel that passes named or ordered parameters to a set of
 * listeners. Init must run before any other call, because every collection starts null. A sender
 * chains AddPara calls and then calls Trigger. Each listener receives the channel and reads the
 * parameters during the callback. Once all listeners have returned, the parameters are cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

// ReSharper disable Unity.PerformanceCriticalCodeInvocation
public class EventChannelSO : ScriptableObject
{
    /// <summary>
    /// A set, so adding the same delegate twice still yields only one call per Trigger.
    /// </summary>
    HashSet<Action<EventChannelSO>>_callbacks;
    Dictionary<string,object> _paraDic;
    List<object> _paraList;
    
    
    
    [NonSerialized] bool _triggerProtect ;

    public void Init()
    {
        _paraDic = new Dictionary<string,object>();
        _paraList = new List<object>();
        _callbacks=new HashSet<Action<EventChannelSO>>();
        _triggerProtect = false;
    }

    public void Clear()
    {
        _callbacks.Clear();
        // After Clear, AddListener and Trigger throw until Init runs again; RemoveListener
        // tolerates the null set.
        _callbacks = null;
    }


    public EventChannelSO AddPara(string key, object value)
    {
        // The value is appended to the list even when the key repeats, so index order keeps both
        // values while the dictionary keeps only the last.
        _paraList.Add(value);
        if (_paraDic.ContainsKey(key))
        {
            Debug.LogError(key + "已经存在");
        }

        _paraDic[key] = value;
        return this;
    }

    public T GetFirstParaValue<T>()
    {
        // Returns the first parameter added since the previous Trigger. It throws if none was
        // added.
        return (T)_paraList[0];
    }

    public T GetParaValueByKey<T>(string key)
    {
        
        if (_paraDic.TryGetValue(key,out var re))
        {
            // Unboxing requires the exact stored type, so asking an int parameter as long throws
            // InvalidCastException.
            return (T)re;
        }
        else
        {
            Debug.LogError("没有这个 key 的参数: "+key);
            
        }

        return default(T);
    }

    public void Trigger(object para)
    {
        // The argument is stored as a parameter, so GetFirstParaValue returns it when nothing was
        // added before this call.
        AddPara("",para);

        Trigger();
    }

    public void Trigger()
    {
        _triggerProtect = true;
        
        // Iterating over a snapshot keeps a listener that adds or removes listeners from breaking
        // the loop. Those changes only take effect on the next Trigger.
        foreach (var action in _callbacks.ToArray())
        {
            action.Invoke(this);    
        }
        _triggerProtect = false;
        // Parameters live only for one Trigger. Listeners must read them inside the callback, not
        // later.
        _paraList.Clear();
        _paraDic.Clear();
    }

    public T GetParaByIndex<T>(int index)
    {
        return (T)_paraList[index];
    }

    /// <summary>
    /// trigger之外专用
    /// </summary>
    /// <param name="callback"></param>
    public void AddListener(Action<EventChannelSO> callback)
    {
        _callbacks.Add(callback);
    }

    /// <summary>
    /// trigger之外专用
    /// </summary>
    /// <param name="callback"></param>
    public void RemoveListener(Action<EventChannelSO> callback)
    {
        if (_callbacks == null)
        {
            return;
        }
        // Removing a delegate that was never added is a silent no-op.
        if (_callbacks.Contains(callback))
        {
            _callbacks.Remove(callback);
        }
    }
}
