using UnityEngine;
using DG.Tweening;

public class Basics : MonoBehaviour {
    public Transform cubeA;
    public Transform cubeB;

    /// <summary>
    /// Init runs before any tween below is created, so its safe-mode and logging settings apply to
    /// them.
    /// </summary>
    void Start() {
        //初始化DoTween：不回收、安全模式、只输出错误日志
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

        // SetRelative makes (-2,2,0) an offset from the start position, and Yoyo with -1 loops
        // moves there and back forever.
        cubeA
        .DOMove(new Vector3(-2, 2, 0), 1)
        .SetRelative()  //设置为是否相对,默认是绝对的（传true为相对, false 什么都不算为绝对）
        .SetLoops(-1, LoopType.Yoyo);//循环设置   -1为无线循环   LoopType.Yoyo 移动形式

        //添加心跳效果（移动效果）
        DOTween.To(
            () => cubeB.position,        //DG.Tween.Core.DOGetter<T> getter
            (x) => cubeB.position = x,  //DG.Tween.Core.DOSetter<T> setter
            new Vector3(-2, 2, 0),       //T endValue 可以是vector3形式（移动效果）
            1)                          //float duration  持续时间
        .SetRelative()      //是否相对                                                    
        .SetLoops(-1, LoopType.Yoyo);//循环  
    }
}
