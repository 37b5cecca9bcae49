/*
 * Gives a plain C# class one lazily created shared instance, built by reflection on the first
 * Instance read through T's parameterless non-public constructor. If T declares no such
 * constructor, the read throws. Because _instance is static in a generic class, each T keeps its
 * own instance.
 */
using System.Reflection;
using UnityEngine;

/// <summary>
/// 单例模式
/// </summary>
public abstract class Singleton<T> where T:Singleton<T> {

    private static T _instance;

    protected Singleton()
    {
    }

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                ConstructorInfo[] ca = typeof(T).GetConstructors(BindingFlags.Instance |BindingFlags.NonPublic   );
                ConstructorInfo c=   System.Array.Find(ca, x=>x.GetParameters().Length==0);
                if (c == null)
                {
                    throw new System.Exception("没有私有的构造方法");
                }
                _instance = c.Invoke(null) as T;
            }
            return _instance;
        }
    }
}
