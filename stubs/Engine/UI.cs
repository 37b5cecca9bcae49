// Stand-in for Unity's UI (uGUI), its events and its event system: state only, nothing is drawn.
// The event system finds the UI objects under the pointer; the player turns a tap into onClick.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        /// <summary>Listeners set in the view (target and method), kept by Instantiate.</summary>
        internal readonly List<(Object target, string method)> persistent = new List<(Object, string)>();

        internal void AddPersistent(Object target, string method)
        {
            persistent.Add((target, method));
        }

        internal void CopyPersistent(UnityEventBase source, Dictionary<Object, Object> map)
        {
            persistent.AddRange(source.persistent.Select(p => ((Object)Cloner.Remap(p.target, map), p.method)));
        }

        protected void InvokePersistent(object arg)
        {
            foreach (var (target, method) in persistent.Where(p => p.target != null))
            {
                Engine.Call((MonoBehaviour)target, method, arg);
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        private UnityAction calls;

        public void AddListener(UnityAction call)
        {
            calls += call;
        }

        public void Invoke()
        {
            InvokePersistent(null);
            calls?.Invoke();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private UnityAction<T0> calls;

        public void AddListener(UnityAction<T0> call)
        {
            calls += call;
        }

        public void Invoke(T0 arg)
        {
            InvokePersistent(arg);
            calls?.Invoke(arg);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class PointerEventData
    {
        /// <summary>
        /// The event system passed in is not kept here, whereas Unity's PointerEventData stores it
        /// in its base event data.
        /// </summary>
        public PointerEventData(EventSystem eventSystem)
        {
        }

        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current => Engine.Active<EventSystem>().FirstOrDefault();

        /// <summary>The UI graphics under the pointer, topmost first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            // Unlike Unity's RaycastAll, which clears raycastResults first, this adds to whatever
            // the list already holds.
            Vector3 p = Camera.main.ScreenToWorldPoint(eventData.position);
            raycastResults.AddRange(Canvas.DrawOrder<UI.Graphic>().Where(g => g.raycastTarget && g.enabled && g.rectTransform.WorldRect().Contains(p))
                .Reverse().Select(g => new RaycastResult { gameObject = g.gameObject }));
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private Material m_Material;
        public bool raycastTarget = true;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual Material material
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        public RectTransform rectTransform => (RectTransform)transform;

        public virtual void SetNativeSize()
        {
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public override Material material
        {
            get { return base.material; }
            set { base.material = value; }
        }

        public override void SetNativeSize()
        {
            if (sprite != null)
            {
                // Unity's Image also sets anchorMax to anchorMin here; this stub sets only
                // sizeDelta.
                rectTransform.sizeDelta = sprite.size;
            }
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick => m_OnClick;
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : Events.UnityEvent<bool>
        {
        }

        [SerializeField] private bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                // Turning a grouped toggle off always succeeds here, while in Unity its
                // ToggleGroup keeps it on when no other toggle in the group is on, unless
                // allowSwitchOff is set.
                if (m_IsOn != value)
                {
                    m_IsOn = value;
                    if (value && group != null)
                    {
                        foreach (Toggle other in Engine.Active<Toggle>().Where(t => t != this && t.group == group))
                        {
                            other.isOn = false;
                        }
                    }
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    /// <summary>Toggles that name the same group are exclusive: turning one on turns the others off.</summary>
    public class ToggleGroup : UIBehaviour
    {
    }
}
