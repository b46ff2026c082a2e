// Stand-in for UnityEngine.UI, UnityEngine.EventSystems and UnityEngine.Events: Canvas, UI components, events, clicks.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // listeners wired while the host builds a scene or a prefab stand for the inspector's (persistent) ones:
    // they are copied by Instantiate and kept by RemoveAllListeners, as in Unity
    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> persistent = new List<Delegate>();
        [NonSerialized] internal List<Delegate> runtime = new List<Delegate>();
        internal void Add(Delegate d) { if (d == null) return; if (World.suspend > 0 || World.assetScope > 0) persistent.Add(d); else runtime.Add(d); }
        /// <summary>
        /// Only the last matching runtime listener is removed here, while Unity removes every
        /// runtime listener equal to the one given; persistent listeners stay in both.
        /// </summary>
        internal void Remove(Delegate d) { int i = runtime.LastIndexOf(d); if (i >= 0) runtime.RemoveAt(i); }
        public int GetPersistentEventCount() => persistent.Count;
        internal Delegate[] Listeners => persistent.Concat(runtime).ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void Invoke() { foreach (UnityAction a in Listeners) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Listeners) a(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public bool IsActive() => isActiveAndEnabled;
    }

    public class BaseEventData
    {
        protected readonly EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 delta { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public int clickCount { get; set; }
        public InputButton button { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public Vector2 screenPosition;
    }

    public class EventSystem : UIBehaviour
    {
        internal static GameObject selected;
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject => selected;

        void OnEnable() { if (current == null) current = this; }
        /// <summary>
        /// Disabling the current system leaves current null even while another system is enabled,
        /// whereas Unity falls back to another registered EventSystem.
        /// </summary>
        void OnDisable() { if (current == this) current = null; }

        // the only thing under the pointer that is known here is the object being clicked
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            if (selected != null && selected.activeInHierarchy)
                raycastResults.Add(new RaycastResult { gameObject = selected, screenPosition = selected.transform.position });
        }

        // a click goes to the nearest object (the target or above) with an active IPointerClickHandler, as ExecuteEvents does
        internal static bool Dispatch(GameObject target, bool run)
        {
            if (!target || !target.activeInHierarchy) return false;
            var (holder, handlers) = Nearest<IPointerClickHandler>(target);
            bool acted = handlers.Any(h => !(h is UI.Button b) || b.IsInteractable());
            if (!run || holder == null) return acted;
            Input.Point(target.transform.position);
            var data = new PointerEventData(current)
            {
                position = target.transform.position, pressPosition = target.transform.position,
                pointerEnter = target, pointerPress = holder, rawPointerPress = target, clickCount = 1
            };
            Send(handlers, h => h.OnPointerClick(data));
            return acted;
        }

        // a drag by delta: begin, drag and end each go to the nearest object (the target or above) that handles them
        internal static bool Drag(GameObject target, Vector2 delta, bool run)
        {
            if (!target || !target.activeInHierarchy) return false;
            if (!run) return Nearest<IDragHandler>(target).holder != null;
            Vector2 at = target.transform.position;
            var data = new PointerEventData(current) { position = at, pressPosition = at, pointerPress = target, rawPointerPress = target };
            Send(Nearest<IBeginDragHandler>(target).handlers, h => h.OnBeginDrag(data));
            data.position = at + delta;
            data.delta = delta;
            Send(Nearest<IDragHandler>(target).handlers, h => h.OnDrag(data));
            data.delta = Vector2.zero;
            var end = Nearest<IEndDragHandler>(target).handlers;
            Send(end, h => h.OnEndDrag(data));
            return end.Count > 0;
        }

        // the nearest object (the target or above) with active handlers of type T, and those handlers
        static (GameObject holder, List<T> handlers) Nearest<T>(GameObject target)
        {
            for (var t = target.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject.comps.OfType<T>().Where(h => h is Behaviour b && b.isActiveAndEnabled).ToList();
                if (handlers.Count > 0) return (t.gameObject, handlers);
            }
            return (null, new List<T>());
        }

        static void Send<T>(List<T> handlers, Action<T> call)
        {
            foreach (var h in handlers)
            {
                try { call(h); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;
        public virtual void SetNativeSize() { }
    }
    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        float fill = 1;
        public Sprite sprite { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
        public override void SetNativeSize() { if (sprite != null) rectTransform.sizeDelta = sprite.rect.size; }
    }

    public class Text : MaskableGraphic
    {
        string t = "";
        public string text { get => t; set => t = value ?? ""; }
        public int fontSize { get; set; } = 14;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        /// <summary>
        /// Only the flag counts here; Unity also returns false when an enclosing CanvasGroup
        /// disallows interaction.
        /// </summary>
        public virtual bool IsInteractable() => interactable;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        float max = 1, v;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float maxValue { get => max; set { max = value; Set(v); } }
        public float value { get => v; set => Set(value); }
        /// <summary>
        /// The range is fixed at 0 to maxValue, with no minValue and no whole-number rounding as in
        /// Unity's Slider.
        /// </summary>
        void Set(float x)
        {
            x = Mathf.Clamp(x, 0, max);
            if (v == x) return;
            v = x;
            onValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        float v;
        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
        // not clamped when set, as in Unity: a drag may take the bar past its ends
        public float value { get => v; set { if (value == v) return; v = value; onValueChanged.Invoke(v); } }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content { get; set; }
        public Scrollbar horizontalScrollbar { get; set; }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        // the bar moves by the drag's share of the width that can scroll (the content's beyond the view's)
        public virtual void OnDrag(PointerEventData eventData)
        {
            float width = content.rect.width - ((RectTransform)transform).rect.width;
            // Only the horizontal bar's value moves here and the content stays put, whereas
            // Unity's ScrollRect moves the content and updates its bars from it; with content 500
            // wide and a view 300 wide, a drag of 50 lowers the value by 50 / 200 = 0.25.
            if (horizontalScrollbar != null && width > 0) horizontalScrollbar.value -= eventData.delta.x / width;
        }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        string t = "";
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public int characterLimit { get; set; }
        public Text textComponent { get; set; }
        public string text
        {
            get => t;
            set
            {
                var x = value ?? "";
                if (characterLimit > 0 && x.Length > characterLimit) x = x.Substring(0, characterLimit);
                if (x == t) return;
                t = x;
                if (textComponent != null) textComponent.text = x;
                onValueChanged.Invoke(x);
            }
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        /// <summary>
        /// Stored only; nothing here scales the canvas, unlike Unity's CanvasScaler.
        /// </summary>
        public float matchWidthOrHeight { get; set; }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }
    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 spacing { get; set; }
    }
}

namespace UnityEngine
{
}
