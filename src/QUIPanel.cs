using UnityEngine;

public abstract class QUIPanel : QUIBase
{
    /// <summary>
    /// 面板初始化函数,例:获取子物体,添加listener
    /// </summary>
    public abstract void Init();

    /// <summary>
    /// 面板结束函数,例:销毁子物体
    /// </summary>
    public abstract void End();
    protected QUIPanel()
    {
    }

    /// <summary>
    /// 进入界面
    /// </summary>
    public virtual void Enter()
    {
        // Overrides should call base, because QUISingleton shows and hides panels only through
        // Enter and Exit.
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// 离开界面
    /// </summary>
    public virtual void Exit()
    {
        this.gameObject.SetActive(false);
    }
}
