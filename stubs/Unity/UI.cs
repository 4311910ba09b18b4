// Stand-in for Unity's UI (UnityEngine.Events, UnityEngine.UI, UnityEngine.EventSystems): widgets and pointer events, no drawing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>
    /// Runtime listeners (AddListener) plus persistent ones (what Unity's inspector wired, read from
    /// a view): a persistent listener calls a method on a target object, with a fixed argument or
    /// the event's own.
    /// </summary>
    public abstract class UnityEventBase
    {
        internal class Persistent { public Object target; public string method; public object arg; }
        internal List<Persistent> persistent = new List<Persistent>();
        protected readonly List<Delegate> listeners = new List<Delegate>();

        internal void AddPersistent(Object target, string method, object arg) => persistent.Add(new Persistent { target = target, method = method, arg = arg });
        public int GetPersistentEventCount() => persistent.Count;
        public void RemoveAllListeners() => listeners.Clear();

        /// <summary>A copy for Instantiate: persistent listeners with remapped targets; runtime listeners are not copied.</summary>
        internal UnityEventBase CloneRemapped(Func<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var p in persistent) copy.persistent.Add(new Persistent { target = map(p.target), method = p.method, arg = p.arg is Object o ? map(o) : p.arg });
            return copy;
        }

        protected void InvokeAll(object[] args)
        {
            foreach (var p in persistent.ToList())
            {
                if (p.target == null) continue;
                // Methods are picked only by name and by how many parameters they have, preferring
                // one parameter when a fixed argument is stored; Unity finds the exact method from
                // the argument type it has stored.
                var m = p.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(x => x.Name == p.method && x.GetParameters().Length <= 1)
                    .OrderBy(x => p.arg != null ? -x.GetParameters().Length : Math.Abs(x.GetParameters().Length - args.Length)).FirstOrDefault();
                if (m == null) { Debug.LogError($"Persistent listener {p.method} not found on {p.target.GetType().Name}"); continue; }
                var ps = m.GetParameters();
                object[] call = ps.Length == 0 ? null : new[] { p.arg == null ? args.FirstOrDefault() : p.arg is Object ? p.arg : System.Convert.ChangeType(p.arg, ps[0].ParameterType) };
                try { m.Invoke(p.target, call); }
                catch (TargetInvocationException e) { throw e.InnerException; }
            }
            foreach (var l in listeners.ToList()) l.DynamicInvoke(args);
        }
    }
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke() => InvokeAll(new object[0]);
    }
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 });
    }
    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => listeners.Remove(call);
        public void Invoke(T0 arg0, T1 arg1) => InvokeAll(new object[] { arg0, arg1 });
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

    public class BaseEventData
    {
        public bool used;
    }
    public struct RaycastResult
    {
        public GameObject gameObject;
        public Vector3 worldPosition;
        public Vector2 screenPosition;
    }
    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public Vector2 position, delta, pressPosition;
        public InputButton button;
        public GameObject pointerEnter, pointerPress, pointerDrag, rawPointerPress;
        public RaycastResult pointerCurrentRaycast, pointerPressRaycast;
        public int pointerId, clickCount = 1;
        public bool dragging, eligibleForClick = true;
        public Camera enterEventCamera, pressEventCamera;
        /// <summary>
        /// The event system argument is ignored here; Unity keeps it on the event data.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }
    }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected, Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    /// <summary>
    /// This stub implements only the pointer, drag and drop handlers, so entries for Scroll,
    /// Select, Deselect, Move, Submit, Cancel, UpdateSelected and InitializePotentialDrag never
    /// fire; Unity's EventTrigger delivers those too.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler
    {
        [Serializable] public class TriggerEvent : Events.UnityEvent<BaseEventData> { }
        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }
        public List<Entry> triggers = new List<Entry>();
        void Fire(EventTriggerType id, BaseEventData d) { foreach (var e in triggers.ToList()) if (e.eventID == id) e.callback.Invoke(d); }
        public void OnPointerClick(PointerEventData d) => Fire(EventTriggerType.PointerClick, d);
        public void OnPointerDown(PointerEventData d) => Fire(EventTriggerType.PointerDown, d);
        public void OnPointerUp(PointerEventData d) => Fire(EventTriggerType.PointerUp, d);
        public void OnPointerEnter(PointerEventData d) => Fire(EventTriggerType.PointerEnter, d);
        public void OnPointerExit(PointerEventData d) => Fire(EventTriggerType.PointerExit, d);
        public void OnBeginDrag(PointerEventData d) => Fire(EventTriggerType.BeginDrag, d);
        public void OnDrag(PointerEventData d) => Fire(EventTriggerType.Drag, d);
        public void OnEndDrag(PointerEventData d) => Fire(EventTriggerType.EndDrag, d);
        public void OnDrop(PointerEventData d) => Fire(EventTriggerType.Drop, d);
    }

    /// <summary>
    /// Delivers pointer events the way Unity's event system does: to the target's handler, else to
    /// the nearest ancestor that has one. Blocked by a CanvasGroup with blocksRaycasts false.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current;

        public static bool Blocked(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                var cg = t.GetComponent<CanvasGroup>();
                if (cg != null && cg.enabled && !cg.blocksRaycasts) return true;
                if (cg != null && cg.ignoreParentGroups) break;
            }
            return false;
        }

        /// <summary>The GameObject that handles T for a pointer on target (target or its nearest ancestor).</summary>
        public static GameObject HandlerFor<T>(GameObject target) where T : IEventSystemHandler
        {
            for (var t = target?.transform; t != null; t = t.parent)
                if (t.gameObject.GetComponents<T>().Any(h => !(h is Behaviour b) || b.isActiveAndEnabled)) return t.gameObject;
            return null;
        }

        public static bool Execute<T>(GameObject target, PointerEventData data, Action<T, PointerEventData> call) where T : IEventSystemHandler
        {
            var go = HandlerFor<T>(target);
            if (go == null) return false;
            foreach (var h in go.GetComponents<T>().ToList())
                if (!(h is Behaviour b) || b.isActiveAndEnabled)
                {
                    // as Unity's event system does, an exception in a handler is logged and the event goes on
                    try { call(h, data); }
                    catch (Exception e) { Debug.LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e); }
                }
            return true;
        }

        /// <summary>
        /// The screen point is the transform's world x and y as they are, with no projection
        /// through a camera, unlike a real pointer position.
        /// </summary>
        static Vector2 ScreenPos(GameObject go)
        {
            var cam = Camera.main;
            var p = go.transform.position;
            return new Vector2(p.x, p.y);
        }

        /// <summary>A click: down, up and click on the target (as a tap on the screen).</summary>
        public static void Click(GameObject target, Vector2? screen = null)
        {
            if (Blocked(target)) return;
            var data = new PointerEventData(current) { position = screen ?? ScreenPos(target), pointerEnter = target, pressPosition = screen ?? ScreenPos(target) };
            data.pointerCurrentRaycast = data.pointerPressRaycast = new RaycastResult { gameObject = target, screenPosition = data.position };
            Execute<IPointerDownHandler>(target, data, (h, d) => h.OnPointerDown(d));
            Execute<IPointerUpHandler>(target, data, (h, d) => h.OnPointerUp(d));
            // pointerPress is set only after the up event here, so OnPointerUp handlers see it
            // null; Unity's input module sets it right after the down event, so up handlers
            // already have it.
            data.pointerPress = HandlerFor<IPointerClickHandler>(target);
            Execute<IPointerClickHandler>(target, data, (h, d) => h.OnPointerClick(d));
        }

        /// <summary>
        /// Enter or exit goes only to the nearest handler and skips the CanvasGroup check; Unity
        /// sends them to every object in the hierarchy between the old and new hovered objects.
        /// </summary>
        public static void Hover(GameObject target, bool enter)
        {
            var data = new PointerEventData(current) { position = ScreenPos(target), pointerEnter = enter ? target : null };
            if (enter) Execute<IPointerEnterHandler>(target, data, (h, d) => h.OnPointerEnter(d));
            else Execute<IPointerExitHandler>(target, data, (h, d) => h.OnPointerExit(d));
        }

        /// <summary>A drag by (dx, dy) screen pixels in a few steps; released over onto (or nothing).</summary>
        public static void Drag(GameObject target, float dx, float dy, GameObject onto, int steps = 4)
        {
            if (Blocked(target)) return;
            var start = ScreenPos(target);
            var data = new PointerEventData(current) { position = start, pressPosition = start, pointerEnter = target, dragging = true };
            data.pointerPressRaycast = data.pointerCurrentRaycast = new RaycastResult { gameObject = target, screenPosition = start };
            Execute<IPointerDownHandler>(target, data, (h, d) => h.OnPointerDown(d));
            data.pointerDrag = HandlerFor<IDragHandler>(target) ?? HandlerFor<IBeginDragHandler>(target);
            Execute<IBeginDragHandler>(target, data, (h, d) => h.OnBeginDrag(d));
            for (int i = 1; i <= steps; i++)
            {
                data.delta = new Vector2(dx / steps, dy / steps);
                data.position = start + new Vector2(dx * i / steps, dy * i / steps);
                Execute<IDragHandler>(target, data, (h, d) => h.OnDrag(d));
            }
            data.pointerEnter = onto != null && !Blocked(onto) ? onto : null;
            data.pointerCurrentRaycast = new RaycastResult { gameObject = data.pointerEnter, screenPosition = data.position };
            Execute<IPointerUpHandler>(target, data, (h, d) => h.OnPointerUp(d));
            // End drag is sent before drop here; Unity's input module sends the drop first and
            // then ends the drag.
            Execute<IEndDragHandler>(target, data, (h, d) => h.OnEndDrag(d));
            if (onto != null) Execute<IDropHandler>(onto, data, (h, d) => h.OnDrop(d));
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public Material material;
        public bool raycastTarget = true;
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        public virtual void SetNativeSize() { }
    }
    public abstract class MaskableGraphic : Graphic { public bool maskable = true; }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public Type type;
        public float fillAmount = 1;
        public override void SetNativeSize()
        {
            // The size is taken from the whole texture; Unity's Image uses the sprite's own rect
            // divided by its pixels per unit.
            if (sprite != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(sprite.texture.width, sprite.texture.height);
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public int fontSize = 14;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var cg = t.GetComponent<CanvasGroup>();
                if (cg != null && !cg.interactable) return false;
                if (cg != null && cg.ignoreParentGroups) break;
            }
            return true;
        }
        /// <summary>
        /// Does nothing here; Unity makes this object the event system's selected object.
        /// </summary>
        public virtual void Select() { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        internal readonly List<Toggle> toggles = new List<Toggle>();
        internal void NotifyOn(Toggle on) { foreach (var t in toggles.ToList()) if (t != on && t.isOn) t.isOn = false; }
    }
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group
        {
            get => m_Group;
            set { m_Group?.toggles.Remove(this); m_Group = value; if (value != null && !value.toggles.Contains(this)) value.toggles.Add(this); }
        }
        void Awake() { if (m_Group != null && !m_Group.toggles.Contains(this)) m_Group.toggles.Add(this); }
        public bool isOn { get => m_IsOn; set => Set(value, true); }
        void Set(bool value, bool notify)
        {
            if (m_IsOn == value) return;
            if (!value && m_Group != null && !m_Group.allowSwitchOff && m_Group.toggles.Count(t => t.isOn) <= 1 && m_Group.toggles.Contains(this) && notify && isActiveAndEnabled)
                return;
            m_IsOn = value;
            if (value && m_Group != null) m_Group.NotifyOn(this);
            if (notify) onValueChanged.Invoke(value);
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class InputField : Selectable, IPointerClickHandler
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [SerializeField] string m_Text = "";
        public Text textComponent;
        public Graphic placeholder;
        public bool readOnly;
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public bool isFocused { get; private set; }
        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (m_Text == value) return;
                m_Text = value;
                if (textComponent != null) textComponent.text = value;
                onValueChanged.Invoke(value);
            }
        }
        /// <summary>What a user's typing does: sets the text, then ends the edit.</summary>
        public void Type(string value)
        {
            if (!IsInteractable() || readOnly) return;
            text = value;
            onEndEdit.Invoke(m_Text);
        }
        public void OnPointerClick(PointerEventData eventData) => isFocused = true;
    }

    public class Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public Sprite image;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(Sprite image) { this.image = image; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        public Text captionText;
        public RectTransform template;
        [SerializeField] int m_Value;
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        public List<OptionData> options { get => m_Options; set { m_Options = value; RefreshShownValue(); } }
        public int value
        {
            get => m_Value;
            set => Set(value, true);
        }
        void Start() => RefreshShownValue();
        void Set(int v, bool notify)
        {
            v = m_Options.Count == 0 ? 0 : Mathf.Clamp(v, 0, m_Options.Count - 1);
            if (m_Value == v) return;
            m_Value = v;
            RefreshShownValue();
            if (notify) onValueChanged.Invoke(v);
        }
        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = m_Options.Count > 0 && m_Value < m_Options.Count ? m_Options[m_Value].text : "";
        }
        public void AddOptions(List<string> list) { m_Options.AddRange(list.Select(s => new OptionData(s))); RefreshShownValue(); }
        public void AddOptions(List<OptionData> list) { m_Options.AddRange(list); RefreshShownValue(); }
        public void AddOptions(List<Sprite> list) { m_Options.AddRange(list.Select(s => new OptionData(s))); RefreshShownValue(); }
        /// <summary>
        /// Show, Hide and clicks do nothing, so no option list is ever opened; Unity builds the
        /// list from the template on a click.
        /// </summary>
        public void Show() { }
        public void Hide() { }
        public void OnPointerClick(PointerEventData eventData) { }
    }



    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true, vertical = true, inertia = true;
        public Vector2 velocity;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        RectTransform View => viewport != null ? viewport : transform as RectTransform;
        float Range(int axis) => content == null ? 0 : Math.Max(0, content.sizeDelta[axis] - View.sizeDelta[axis]);
        /// <summary>0 = content at its left/bottom end, 1 = its right/top end (content moves the other way).</summary>
        public float horizontalNormalizedPosition
        {
            get { float r = Range(0); return r <= 0 ? 0 : Mathf.Clamp01(-content.localPosition.x / r); }
            set { if (content == null) return; float r = Range(0); content.localPosition = new Vector3(-Mathf.Clamp01(value) * r, content.localPosition.y, content.localPosition.z); onValueChanged.Invoke(normalizedPosition); }
        }
        public float verticalNormalizedPosition
        {
            get { float r = Range(1); return r <= 0 ? 0 : Mathf.Clamp01(1 - content.localPosition.y / r); }
            set { if (content == null) return; float r = Range(1); content.localPosition = new Vector3(content.localPosition.x, (1 - Mathf.Clamp01(value)) * r, content.localPosition.z); onValueChanged.Invoke(normalizedPosition); }
        }
        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; }
        }
        public virtual void OnBeginDrag(PointerEventData e) { }
        public virtual void OnDrag(PointerEventData e)
        {
            if (content == null) return;
            var p = content.localPosition;
            // Content moves by the raw pointer delta with no clamping, elasticity, canvas scaling
            // or onValueChanged event, and there is no inertia after release; Unity's ScrollRect
            // does all of these.
            content.localPosition = new Vector3(horizontal ? p.x + e.delta.x : p.x, vertical ? p.y + e.delta.y : p.y, p.z);
        }
        public virtual void OnEndDrag(PointerEventData e) { }
    }

    public class Mask : UIBehaviour { public bool showMaskGraphic = true; }
    public class Shadow : UIBehaviour { public Color effectColor; }

    public class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
    }
    public class RectOffset { public int left, right, top, bottom; }
    public class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
    }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        public Vector2 cellSize = new Vector2(100, 100), spacing;
        public Constraint constraint;
        public int constraintCount = 2;
    }
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }
        public FitMode horizontalFit, verticalFit;
    }

    /// <summary>No real layout: a rebuild sizes a content-size-fitted rect from its children's rects.</summary>
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform rect) => LayoutUtility.Fit(rect);
    }
    public static class LayoutUtility
    {
        internal static void Fit(RectTransform rect)
        {
            if (rect == null) return;
            var fitter = rect.GetComponent<ContentSizeFitter>();
            if (fitter == null) return;
            var kids = rect.children.Where(c => c.gameObject.activeSelf).OfType<RectTransform>().ToList();
            var grid = rect.GetComponent<GridLayoutGroup>();
            var hv = rect.GetComponent<HorizontalOrVerticalLayoutGroup>();
            float w = rect.sizeDelta.x, h = rect.sizeDelta.y;
            if (grid != null)
            {
                // A Flexible grid puts every child in one row here; Unity fits as many columns as
                // the rect's width allows.
                int cols = grid.constraint == GridLayoutGroup.Constraint.FixedColumnCount ? grid.constraintCount : Math.Max(1, kids.Count);
                int rows = (kids.Count + cols - 1) / cols;
                if (grid.constraint == GridLayoutGroup.Constraint.FixedRowCount) { rows = grid.constraintCount; cols = (kids.Count + rows - 1) / Math.Max(1, rows); }
                w = cols * grid.cellSize.x + Math.Max(0, cols - 1) * grid.spacing.x + grid.padding.left + grid.padding.right;
                h = rows * grid.cellSize.y + Math.Max(0, rows - 1) * grid.spacing.y + grid.padding.top + grid.padding.bottom;
            }
            else if (hv is HorizontalLayoutGroup)
            {
                w = kids.Sum(k => k.sizeDelta.x) + Math.Max(0, kids.Count - 1) * hv.spacing + hv.padding.left + hv.padding.right;
                h = kids.Count == 0 ? 0 : kids.Max(k => k.sizeDelta.y) + hv.padding.top + hv.padding.bottom;
            }
            else
            {
                float sp = hv?.spacing ?? 0;
                w = kids.Count == 0 ? 0 : kids.Max(k => k.sizeDelta.x);
                h = kids.Sum(k => k.sizeDelta.y) + Math.Max(0, kids.Count - 1) * sp + (hv != null ? hv.padding.top + hv.padding.bottom : 0);
            }
            rect.sizeDelta = new Vector2(fitter.horizontalFit == ContentSizeFitter.FitMode.Unconstrained ? rect.sizeDelta.x : w,
                                         fitter.verticalFit == ContentSizeFitter.FitMode.Unconstrained ? rect.sizeDelta.y : h);
        }
        /// <summary>
        /// Min size is the same as preferred size here, and both resize the rect when it has a
        /// ContentSizeFitter; Unity's LayoutUtility only reads layout elements and changes nothing.
        /// </summary>
        public static float GetMinSize(RectTransform rect, int axis) => GetPreferredSize(rect, axis);
        public static float GetPreferredSize(RectTransform rect, int axis) { Fit(rect); return rect.sizeDelta[axis]; }
    }
}
