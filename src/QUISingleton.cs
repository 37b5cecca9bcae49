/*
 * Manages UI panels as one current window plus a stack of popups. Init must run first to create
 * the panel cache, the prefab table and the popup stack, and to find the root Canvas. OpenPanel
 * sends windows to ShowWindowPanel, which hides every popup and the previous window before showing
 * the new one. It sends popups to ShowPopupPanel, which puts the panel on top of the stack. Both
 * fetch panels through TryGetUI, which instantiates each type once under the Canvas and reuses it
 * afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;


public class QUISingleton : Singleton<QUISingleton>
{
    /// <summary>
    /// 装有所有界面的字典
    /// </summary>
    private Dictionary<Type, QUIPanel> _dicAllPanel;

    /// <summary>
    /// 预值,装有所有界面名和Prefab路径
    /// </summary>
    public Dictionary<Type, GameObject> _dicAllPanelPrefab;

    /// <summary>
    /// 加载完毕
    /// </summary>
    public bool isLoadFinish;

    /// <summary>
    /// 最上面的弹出窗口
    /// </summary>
    private QUIPanel _nowPopup;

    /// <summary>
    /// 弹出窗栈
    /// </summary>
    private Stack<QUIPanel> _stackAllPopup;

    //根画布
    private Canvas _canvas;

    /// <summary>
    /// Singleton&lt;T&gt; builds the instance by reflection through this parameterless non-public
    /// constructor; a public one would make Instance throw.
    /// </summary>
    private QUISingleton()
    {
    }

    /// <summary>
    /// 打开面板
    /// </summary>
    /// <param name="_Type">界面类型</param>
    public void OpenPanel<T>(ePanelType _Type) where T : QUIPanel
    {
        if (_Type == ePanelType.Window)
            ShowWindowPanel<T>();
        else if (_Type == ePanelType.Popup)
            ShowPopupPanel<T>();
        else
        {
            Debug.Log("请输入合法的参数");
        }
    }

    /// <summary>
    /// 关掉面板
    /// <param name="_IsUpdate">是否显示下一层面板</param>
    /// </summary>

    public void ClosePopupPanel(bool _IsUpdate = true)
    {
        QUIPanel _panel = null;
        // An empty stack only logs an error.
        if (0 < _stackAllPopup.Count)
        {
            _panel = _stackAllPopup.Pop();
            _panel.Exit();

            // When true, the popup now on top is shown again, or the current window, if one was
            // opened, when no popup is left. When false, the layer below is left as it is.
            if (_IsUpdate)
            {
                if (0 < _stackAllPopup.Count)
                {
                    _stackAllPopup.Peek().Enter();
                }
                else if (_nowPopup != null)
                {
                    _nowPopup.Enter();
                }
            }

        }
        else
        {
            Debug.LogError("确定还有弹窗吗？");
        }
    }
    /// <summary>
    /// 初始化信息
    /// </summary>
    public void Init()
    {
        // Running Init again replaces all tables and the stack, dropping references to panels
        // already created.
        _dicAllPanel = new Dictionary<Type, QUIPanel>();
        _dicAllPanelPrefab = new Dictionary<Type, GameObject>();
        _stackAllPopup = new Stack<QUIPanel>();
        _canvas = GameObject.FindObjectOfType<Canvas>();
        if (_canvas == null)
        {
            Debug.LogError("请设置根画布");
        }
        GameMain.Instance.LoadAllPrefab();
    }

    /// <summary>
    /// 弹出一个弹窗面板
    /// </summary> 
    /// <returns></returns>
    private T ShowPopupPanel<T>() where T : QUIPanel
    {
        bool HavePanel = false;
        //遍历栈,判断是否已存在指定面板,
        foreach (QUIPanel item in _stackAllPopup)
        {
            // Matches the exact type T only; a subclass of T does not count.
            if (item.GetType().Equals(typeof(T)))
            {
                HavePanel = true;
                break;
            }
        }


        T _panel = null;
        //如果存在则,把面板往上放
        if (HavePanel)
        {
            QUIPanel _panel2;
            // Pops and hides every popup above the target, and the target itself, while popups
            // below stay as they were. Example: with stack C, B, A (top first), opening B pops C
            // and B, then B is pushed back, leaving B, A.
            do
            {
                _panel2 = _stackAllPopup.Pop();
                _panel2.Exit();
            } while (!_panel2.GetType().Equals(typeof(T)));// 结束该循环,当该项是目标对象
            _panel = _panel2 as T;
        }
        //如果不存在,则实例化,入栈
        else
        {
            _panel = TryGetUI<T>();
        }
        //设置层级渲染顺序
        _panel.transform.SetAsLastSibling();
        _panel.Enter();
        _stackAllPopup.Push(_panel);
        return _panel;
    }

    /// <summary>
    /// 显示界面,并关闭所有弹窗
    /// </summary>
    private T ShowWindowPanel<T>() where T : QUIPanel
    {
        T _panel = TryGetUI<T>();

        // Count is read once before popping, because a loop condition reading Count while i grows
        // would stop halfway.
        int _popupCount = _stackAllPopup.Count;

        QUIPanel _popupPanel = null;
        if (0 < _popupCount)
        {
            for (int i = 0; i < _popupCount; i++)
            {
                _popupPanel = _stackAllPopup.Pop();
                _popupPanel.Exit();
            }
        }

        // The previous window is hidden even when it is the same panel, which is then shown again
        // just below.
        if (_nowPopup != null)
        {
            _nowPopup.Exit();
        }

        _panel.transform.SetAsLastSibling();
        _panel.Enter();

        _nowPopup = _panel;
        return _panel;

    }

    /// <summary>
    /// 初始化UI的信息
    /// </summary>
    private void LoadAllPrefab()
    {
        PanelPath panelpath = new PanelPath();
        Type t = typeof(PanelPath);
        // Every instance field of PanelPath, public or private, is read by reflection as a
        // Resources path, so adding a panel needs only a new string field there.
        FieldInfo[] fields = t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

        int _length = fields.Length;
        string _panelPath = string.Empty;
        QUIPanel _panel = null;
        for (int i = 0; i < _length; i++)
        {
            _panelPath = fields[i].GetValue(panelpath).ToString();
            // A path with no prefab makes Load return null and this call throw. Two prefabs with
            // the same panel type make Add throw.
            _panel = Resources.Load<GameObject>(_panelPath).GetComponent<QUIPanel>();
            _dicAllPanelPrefab.Add(_panel.GetType(), _panel.gameObject);
        }
    }

    /// <summary>
    /// 尝试获场景的UI
    /// </summary>
    /// <returns></returns>
    private T TryGetUI<T>() where T : QUIPanel
    {
        T _panel = null;
        //该字典保存的key是界面的类型,value是显示的GameObject
        //如果已经实例了该界面
        if (_dicAllPanel.ContainsKey(typeof(T)))
        {
            _panel = _dicAllPanel[typeof(T)] as T;
        }        
        else if (_dicAllPanelPrefab.ContainsKey(typeof(T)))
        {
            // On first use the prefab is instantiated and parented to the Canvas with
            // worldPositionStays false, keeping its local layout. It is then cached and Init is
            // called once; later calls return the cached panel without running Init again.
            _panel = GameObject.Instantiate(_dicAllPanelPrefab[typeof(T)]).GetComponent<T>();
            _panel.transform.SetParent(_canvas.transform, false);
            _dicAllPanel.Add(typeof(T), _panel);
            _panel.Init();
        }
        else
        {
            // A type missing from both tables logs and returns null.
            Debug.LogError("PanelPath里面找不到该类型");
        }
        return _panel;
    }


    /// <summary>
    /// 查找地址的结构体
    /// </summary>
    public class PanelPath
    {
        /// <summary>
        /// 游戏主界面路径 
        /// </summary>
        private string _pathInGameUICtr = "Prefabs/UI/InGameUICtr";

        /// <summary>
        /// 开始界面路径
        /// </summary>
        private string _pathStartUI = "Prefabs/UI/StartUICtr";

        /// <summary>
        /// 暂停界面路径
        /// </summary>
        private string _pathPauseUI = "Prefabs/UI/PauseUICtr";

        /// <summary>
        /// 重新开启界面
        /// </summary>
        private string _pathRestarUI = "Prefabs/UI/RestarUICtr";

        /// <summary>
        /// 皮肤界面
        /// </summary>
        private string _pathSkinUI = "Prefabs/UI/SkinUICtr";

        /// <summary>
        /// 结算界面
        /// </summary>
        private string _pathSettlementUI = "Prefabs/UI/SettlementUICtr";

        /// <summary>
        /// 商店界面
        /// </summary>
        private string _pathShopUI = "Prefabs/UI/ShopUICtr";

        /// <summary>
        /// 升级界面
        /// </summary>
        private string _pathUpgradeUI = "Prefabs/UI/UpgradeUICtr";

        /// <summary>
        /// 双倍星星界面
        /// </summary>
        private string _pathDoubleStarUI = "Prefabs/UI/DoubleStarUICtr";

        /// <summary>
        /// 退出界面
        /// </summary>
        private string _pathQuitUI = "Prefabs/UI/QuitUICtr";
    }
}
