using UnityEngine;

/// <summary>
/// 对象池管理
/// </summary>
public class QPoolSingleton : MonoSingleton<QPoolSingleton>
{
    /// <summary>
    /// 初始化对象池; 目前没有物体入池, 所以没有要准备的内容
    /// </summary>
    public void Init()
    {
    }
}
