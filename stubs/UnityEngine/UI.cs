// Stand-in for Unity's uGUI, UnityEvents and EventSystem (headless): components hold their state and fire their events; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> calls = new List<Delegate>();
        /// <summary>
        /// This is always 0 here, since the stub keeps only listeners added from code, whereas
        /// Unity counts the persistent listeners set up in the Inspector.
        /// </summary>
        public int GetPersistentEventCount() { return 0; }
        public void RemoveAllListeners() { calls.Clear(); }
        protected void AddCall(Delegate call) { if (call != null) calls.Add(call); }
        protected void RemoveCall(Delegate call) { calls.RemoveAll(c => c.Equals(call)); }
        protected IEnumerable<T> Calls<T>() { return calls.ToArray().OfType<T>(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke() { foreach (var c in Calls<UnityAction>()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0) { foreach (var c in Calls<UnityAction<T0>>()) c(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (var c in Calls<UnityAction<T0, T1>>()) c(arg0, arg1); }
    }
}

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public float planeDistance { get; set; } = 100f;
        public float scaleFactor { get; set; } = 1f;
        public float referencePixelsPerUnit { get; set; } = 100f;
        public bool pixelPerfect { get; set; }
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool isRootCanvas { get { var p = transform.parent; return p == null || p.GetComponentInParent<Canvas>() == null; } }
        public Canvas rootCanvas { get { var all = GetComponentsInParent<Canvas>(true); return all.Length > 0 ? all[all.Length - 1] : this; } }
        /// <summary>
        /// This does nothing here, whereas Unity forces every canvas to update its content.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }

    /// <summary>
    /// Alpha is only stored here and is never applied to child graphics, whereas in Unity it fades
    /// everything under the group; interactable and blocksRaycasts are read by Selectable and
    /// RaycastAll.
    /// </summary>
    public sealed class CanvasGroup : Behaviour
    {
        float alphaValue = 1f;
        public float alpha { get { return alphaValue; } set { alphaValue = Mathf.Clamp01(value); } }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) { return blocksRaycasts; }
    }

    public sealed class CanvasRenderer : Component
    {
        Color colorValue = Color.white;
        public bool cull { get; set; }
        public void SetColor(Color color) { colorValue = color; }
        public Color GetColor() { return colorValue; }
        public void SetAlpha(float alpha) { colorValue = new Color(colorValue.r, colorValue.g, colorValue.b, alpha); }
        public float GetAlpha() { return colorValue.a; }
        public void Clear() { }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
        public bool IsDestroyed() { return this == null; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
    public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }

    public enum MoveDirection { Left, Up, Right, Down, None }

    public abstract class AbstractEventData
    {
        protected bool m_Used;
        public virtual bool used { get { return m_Used; } }
        public virtual void Use() { m_Used = true; }
        public virtual void Reset() { m_Used = false; }
    }

    public class BaseEventData : AbstractEventData
    {
        readonly EventSystem eventSystem;
        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
        public GameObject selectedObject
        {
            get { return eventSystem != null ? eventSystem.currentSelectedGameObject : null; }
            set { if (eventSystem != null) eventSystem.SetSelectedGameObject(value, this); }
        }
    }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 moveVector { get; set; }
        public MoveDirection moveDir { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public float distance;
        public float index;
        public int depth;
        public int sortingOrder;
        public Vector3 worldPosition;
        public Vector2 screenPosition;
        public bool isValid { get { return gameObject != null; } }
        public void Clear() { this = default(RaycastResult); }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public enum FramePressState { Pressed, Released, PressedAndReleased, NotChanged }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public List<GameObject> hovered = new List<GameObject>();
        public GameObject pointerEnter { get; set; }
        public GameObject lastPress { get; private set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public bool eligibleForClick { get; set; }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public float clickTime { get; set; }
        public int clickCount { get; set; }
        public Vector2 scrollDelta { get; set; }
        public bool useDragThreshold { get; set; } = true;
        public bool dragging { get; set; }
        public InputButton button { get; set; }
        public bool IsPointerMoving() { return delta.sqrMagnitude > 0f; }
        public bool IsScrolling() { return scrollDelta.sqrMagnitude > 0f; }
        GameObject press;
        public GameObject pointerPress
        {
            get { return press; }
            set { if (press == value) return; lastPress = press; press = value; }
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static T ValidateEventData<T>(BaseEventData data) where T : class
        {
            if (!(data is T t)) throw new ArgumentException("Invalid type: " + data.GetType() + " passed to event expecting " + typeof(T));
            return t;
        }

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, d) => h.OnPointerEnter(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, d) => h.OnPointerExit(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IInitializePotentialDragHandler> initializePotentialDrag { get; } = (h, d) => h.OnInitializePotentialDrag(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = (h, d) => h.OnBeginDrag(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IDragHandler> dragHandler { get; } = (h, d) => h.OnDrag(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, d) => h.OnEndDrag(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IDropHandler> dropHandler { get; } = (h, d) => h.OnDrop(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IScrollHandler> scrollHandler { get; } = (h, d) => h.OnScroll(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IUpdateSelectedHandler> updateSelectedHandler { get; } = (h, d) => h.OnUpdateSelected(d);
        public static EventFunction<ISelectHandler> selectHandler { get; } = (h, d) => h.OnSelect(d);
        public static EventFunction<IDeselectHandler> deselectHandler { get; } = (h, d) => h.OnDeselect(d);
        public static EventFunction<IMoveHandler> moveHandler { get; } = (h, d) => h.OnMove(ValidateEventData<AxisEventData>(d));
        public static EventFunction<ISubmitHandler> submitHandler { get; } = (h, d) => h.OnSubmit(d);
        public static EventFunction<ICancelHandler> cancelHandler { get; } = (h, d) => h.OnCancel(d);

        static List<T> Handlers<T>(GameObject go) where T : IEventSystemHandler
        {
            if (go == null || !go.activeInHierarchy) return new List<T>();
            return go.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
        }

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            var list = Handlers<T>(target);
            foreach (var h in list)
            {
                try { functor(h, eventData); }
                catch (Exception e) { Runtime.Report(e, h.GetType().Name + " " + typeof(T).Name); }
            }
            return list.Count > 0;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            for (var t = root != null ? root.transform : null; t != null; t = t.parent)
                if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
            return null;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler { return Handlers<T>(go).Count > 0; }

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (var t = root != null ? root.transform : null; t != null; t = t.parent)
                if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
            return null;
        }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public virtual Camera eventCamera { get { return null; } }
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        GameObject selected;
        public static EventSystem current
        {
            get { var live = Runtime.LiveObjects(); return systems.FirstOrDefault(s => s != null && live.Contains(s.gameObject)); }
            set { if (systems.Remove(value)) systems.Insert(0, value); }
        }
        public bool sendNavigationEvents { get; set; } = true;
        public int pixelDragThreshold { get; set; } = 10;
        public GameObject firstSelectedGameObject { get; set; }
        public GameObject currentSelectedGameObject { get { return selected; } }
        public bool alreadySelecting { get; private set; }
        /// <summary>
        /// This is always true here, whereas in Unity it follows whether the application has focus.
        /// </summary>
        public bool isFocused { get { return true; } }

        protected virtual void OnEnable() { if (!systems.Contains(this)) systems.Add(this); }
        protected virtual void OnDisable() { systems.Remove(this); }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (alreadySelecting) { Debug.LogError("Attempting to select " + selected + "while already selecting an object."); return; }
            if (selected == this.selected) return;
            alreadySelecting = true;
            ExecuteEvents.Execute(this.selected, pointer, ExecuteEvents.deselectHandler);
            this.selected = selected;
            ExecuteEvents.Execute(selected, pointer, ExecuteEvents.selectHandler);
            alreadySelecting = false;
        }

        public bool IsPointerOverGameObject() { return IsPointerOverGameObject(-1); }
        /// <summary>
        /// This raycasts afresh at the current mouse or touch position and reports whether any
        /// graphic is hit, whereas Unity asks the current input module whether the pointer was over
        /// an object at its last update; a pointer id with no matching touch gives false.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            Vector2 p;
            if (pointerId < 0) p = Input.mousePosition;
            else
            {
                var touches = Input.touches.Where(t => t.fingerId == pointerId).ToArray();
                if (touches.Length == 0) return false;
                p = touches[0].position;
            }
            var hits = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { pointerId = pointerId, position = p }, hits);
            return hits.Count > 0;
        }

        /// <summary>
        /// Only root canvases that have a GraphicRaycaster are searched, and only UI graphics can
        /// be hit. Unity also applies Mask and RectMask2D clipping, alphaHitTestMinimumThreshold,
        /// ignoreReversedGraphics, blockingObjects and physics raycasters, but none of these play a
        /// part here, and distance is left at 0.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var canvas in FindObjectsOfType<Canvas>())
            {
                if (!canvas.isRootCanvas || canvas.GetComponent<GraphicRaycaster>() == null) continue;
                var graphics = canvas.GetComponentsInChildren<Graphic>();
                for (int i = 0; i < graphics.Length; i++)
                {
                    var g = graphics[i];
                    if (!g.raycastTarget || !g.isActiveAndEnabled || !RaycastAllowed(g.transform)) continue;
                    if (!GraphicRaycaster.Contains(g.rectTransform, eventData.position, canvas)) continue;
                    raycastResults.Add(new RaycastResult { gameObject = g.gameObject, depth = i, sortingOrder = canvas.sortingOrder, screenPosition = eventData.position, worldPosition = g.transform.position });
                }
            }
            // Results with a higher sorting order come first, then those with a higher depth.
            // Depth is the graphic's index in GetComponentsInChildren order, so a deeper child or
            // later sibling ranks above what it covers. For example, if an Image at index 0 and
            // its child Text at index 1 are both hit, the Text comes first. Unity also weighs
            // sorting layer and distance.
            raycastResults.Sort((a, b) => a.sortingOrder != b.sortingOrder ? b.sortingOrder.CompareTo(a.sortingOrder) : b.depth.CompareTo(a.depth));
        }

        static bool RaycastAllowed(Transform t)
        {
            for (; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.blocksRaycasts) return false;
                    if (g.ignoreParentGroups) return true;
                }
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        int fade;
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public virtual Material material { get; set; }
        public virtual Texture mainTexture { get { return null; } }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
        public CanvasRenderer canvasRenderer { get { var r = GetComponent<CanvasRenderer>(); return r != null ? r : gameObject.AddComponent<CanvasRenderer>(); } }
        public virtual void SetAllDirty() { }
        public virtual void SetLayoutDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void SetNativeSize() { }
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { CrossFade(new Color(1f, 1f, 1f, alpha), duration, ignoreTimeScale, true, false); }
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { CrossFade(targetColor, duration, ignoreTimeScale, useAlpha, true); }
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB) { CrossFade(targetColor, duration, ignoreTimeScale, useAlpha, useRGB); }

        void CrossFade(Color target, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            if (!useRGB && !useAlpha) return;
            var r = canvasRenderer;
            Color from = r.GetColor();
            Color to = new Color(useRGB ? target.r : from.r, useRGB ? target.g : from.g, useRGB ? target.b : from.b, useAlpha ? target.a : from.a);
            int id = ++fade;
            if (duration <= 0f || !isActiveAndEnabled) r.SetColor(to);
            else StartCoroutine(Fade(id, r, from, to, duration, ignoreTimeScale));
        }

        IEnumerator Fade(int id, CanvasRenderer r, Color from, Color to, float duration, bool unscaled)
        {
            for (float t = 0f; t < duration && id == fade;)
            {
                t += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                r.SetColor(Color.Lerp(from, to, t / duration));
                yield return null;
            }
            if (id == fade) r.SetColor(to);
        }
    }

    public class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }

    public class Text : MaskableGraphic
    {
        string textValue = string.Empty;
        public string text { get { return textValue; } set { textValue = value ?? string.Empty; } }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool alignByGeometry { get; set; }
        public bool supportRichText { get; set; } = true;
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMinSize { get; set; } = 10;
        public int resizeTextMaxSize { get; set; } = 40;
        public float lineSpacing { get; set; } = 1f;
        /// <summary>
        /// Both sizes are rough estimates from the character count rather than from font metrics as
        /// in Unity. For example, 4 characters at size 14 give a width of 4 × 14 × 0.5 = 28, and
        /// two lines at size 14 give a height of 14 × 1.2 × 2 = 33.6; rich-text tags and best fit
        /// are ignored.
        /// </summary>
        public float preferredWidth { get { return (text ?? string.Empty).Length * fontSize * 0.5f; } }
        public float preferredHeight { get { return fontSize * 1.2f * Math.Max(1, (text ?? string.Empty).Split('\n').Length); } }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        Sprite overrideValue;
        float fill = 1f;
        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get { return overrideValue != null ? overrideValue : sprite; } set { overrideValue = value; } }
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; }
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
        public bool fillClockwise { get; set; } = true;
        public int fillOrigin { get; set; }
        public bool fillCenter { get; set; } = true;
        public bool preserveAspect { get; set; }
        public float alphaHitTestMinimumThreshold { get; set; }
        public override Texture mainTexture { get { return overrideSprite != null ? overrideSprite.texture : null; } }
        /// <summary>
        /// This uses the sprite's rect size in pixels directly, whereas Unity divides it by the
        /// sprite's pixels per unit over the canvas's reference pixels per unit, so the two agree
        /// only when those are equal.
        /// </summary>
        public override void SetNativeSize()
        {
            var s = overrideSprite;
            if (s == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = s.rect.size;
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public override Texture mainTexture { get { return texture; } }
        public override void SetNativeSize()
        {
            if (texture == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(texture.width * uvRect.width, texture.height * uvRect.height);
        }
    }

    /// <summary>
    /// There are no state transitions, navigation or pointer handlers here. A Selectable is not
    /// selected on pointer down as it is in Unity, so selection comes only from Select or
    /// SetSelectedGameObject.
    /// </summary>
    public class Selectable : UIBehaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
        public Transition transition { get; set; } = Transition.ColorTint;
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
        public bool IsInteractable() { return interactable && enabled && GroupsAllowInteraction(); }
        bool GroupsAllowInteraction()
        {
            for (var t = transform; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) return true;
                }
            return true;
        }
        public virtual void Select()
        {
            var es = EventSystem.current;
            if (es != null && !es.alreadySelecting) es.SetSelectedGameObject(gameObject);
        }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        void Press() { if (IsActive() && IsInteractable()) onClick.Invoke(); }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) Press(); }
        public virtual void OnSubmit(BaseEventData eventData) { Press(); }
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ToggleTransition { None, Fade }
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleTransition toggleTransition = ToggleTransition.Fade;
        public Graphic graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();
        ToggleGroup groupValue;
        bool on;

        public ToggleGroup group { get { return groupValue; } set { SetToggleGroup(value, true); PlayEffect(true); } }
        public bool isOn { get { return on; } set { Set(value, true); } }
        public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

        protected virtual void OnEnable() { SetToggleGroup(groupValue, false); PlayEffect(true); }
        protected virtual void OnDisable() { SetToggleGroup(null, false); }

        void SetToggleGroup(ToggleGroup newGroup, bool setMember)
        {
            if (groupValue != null) groupValue.UnregisterToggle(this);
            if (setMember) groupValue = newGroup;
            if (newGroup != null && IsActive()) newGroup.RegisterToggle(this);
            if (newGroup != null && on && IsActive()) newGroup.NotifyToggleOn(this);
        }

        void Set(bool value, bool sendCallback)
        {
            if (on == value) return;
            on = value;
            if (groupValue != null && groupValue.isActiveAndEnabled && IsActive() && (on || (!groupValue.AnyTogglesOn() && !groupValue.allowSwitchOff)))
            {
                on = true;
                groupValue.NotifyToggleOn(this, sendCallback);
            }
            PlayEffect(toggleTransition == ToggleTransition.None);
            if (sendCallback) onValueChanged.Invoke(on);
        }

        void PlayEffect(bool instant) { if (graphic != null) graphic.CrossFadeAlpha(on ? 1f : 0f, instant ? 0f : 0.1f, true); }
        void InternalToggle() { if (IsActive() && IsInteractable()) isOn = !isOn; }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) InternalToggle(); }
        public virtual void OnSubmit(BaseEventData eventData) { InternalToggle(); }
    }

    public class ToggleGroup : UIBehaviour
    {
        readonly List<Toggle> toggles = new List<Toggle>();
        public bool allowSwitchOff { get; set; }
        IEnumerable<Toggle> Members() { return toggles.Where(t => t != null && t.group == this).ToArray(); }
        public void RegisterToggle(Toggle toggle) { if (!toggles.Contains(toggle)) toggles.Add(toggle); }
        public void UnregisterToggle(Toggle toggle) { toggles.Remove(toggle); }
        public void NotifyToggleOn(Toggle toggle) { NotifyToggleOn(toggle, true); }
        public void NotifyToggleOn(Toggle toggle, bool sendCallback)
        {
            if (toggle == null || !Members().Contains(toggle)) throw new ArgumentException("Toggle " + toggle + " is not part of ToggleGroup " + this);
            foreach (var t in Members())
                if (t != toggle) { if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false); }
        }
        public bool AnyTogglesOn() { return Members().Any(t => t.isOn); }
        public IEnumerable<Toggle> ActiveToggles() { return Members().Where(t => t.isOn); }
        public void SetAllTogglesOff() { SetAllTogglesOff(true); }
        public void SetAllTogglesOff(bool sendCallback)
        {
            bool old = allowSwitchOff;
            allowSwitchOff = true;
            foreach (var t in Members()) { if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false); }
            allowSwitchOff = old;
        }
        public void EnsureValidState()
        {
            var members = Members().ToList();
            if (!allowSwitchOff && !members.Any(t => t.isOn) && members.Count > 0) { members[0].isOn = true; NotifyToggleOn(members[0]); }
            var onList = members.Where(t => t.isOn).ToList();
            if (onList.Count > 1) NotifyToggleOn(onList[0]);
        }
        protected virtual void Start() { EnsureValidState(); }
        protected virtual void OnEnable() { EnsureValidState(); }
    }

    /// <summary>
    /// This holds a value and moves the fill and handle anchors, but has no pointer or drag
    /// handling, so unlike Unity the value changes only from code.
    /// </summary>
    public class Slider : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        float min, max = 1f, current;
        bool whole;
        public RectTransform fillRect { get; set; }
        public RectTransform handleRect { get; set; }
        public Direction direction { get; set; }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get { return min; } set { if (min == value) return; min = value; Set(current, true); } }
        public float maxValue { get { return max; } set { if (max == value) return; max = value; Set(current, true); } }
        public bool wholeNumbers { get { return whole; } set { if (whole == value) return; whole = value; Set(current, true); } }
        public virtual float value { get { return whole ? Mathf.Round(current) : current; } set { Set(value, true); } }
        public float normalizedValue
        {
            get { return Mathf.Approximately(min, max) ? 0f : Mathf.InverseLerp(min, max, value); }
            set { this.value = Mathf.Lerp(min, max, value); }
        }
        public virtual void SetValueWithoutNotify(float input) { Set(input, false); }

        protected virtual void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, min, max);
            if (whole) v = Mathf.Round(v);
            if (current == v) return;
            current = v;
            UpdateVisuals();
            if (sendCallback) onValueChanged.Invoke(v);
        }

        void UpdateVisuals()
        {
            int axis = direction == Direction.LeftToRight || direction == Direction.RightToLeft ? 0 : 1;
            bool reverse = direction == Direction.RightToLeft || direction == Direction.TopToBottom;
            float n = normalizedValue;
            if (fillRect != null)
            {
                var img = fillRect.GetComponent<Image>();
                if (img != null && img.type == Image.Type.Filled) img.fillAmount = n;
                else
                {
                    Vector2 a = Vector2.zero, b = Vector2.one;
                    if (reverse) a[axis] = 1f - n; else b[axis] = n;
                    fillRect.anchorMin = a; fillRect.anchorMax = b;
                }
            }
            if (handleRect != null)
            {
                Vector2 a = Vector2.zero, b = Vector2.one;
                a[axis] = b[axis] = reverse ? 1f - n : n;
                handleRect.anchorMin = a; handleRect.anchorMax = b;
            }
        }
    }

    /// <summary>
    /// Only a stepped value is stored here: the handle rect is never moved or sized and there is no
    /// drag or click handling, unlike Unity, whose scrollbar places its handle from value and size.
    /// </summary>
    public class Scrollbar : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        float current, sizeValue = 0.2f;
        public RectTransform handleRect { get; set; }
        public Direction direction { get; set; }
        public int numberOfSteps { get; set; }
        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
        public float size { get { return sizeValue; } set { sizeValue = Mathf.Clamp01(value); } }
        public float value
        {
            get { return numberOfSteps > 1 ? Mathf.Round(current * (numberOfSteps - 1)) / (numberOfSteps - 1) : current; }
            set { Set(value, true); }
        }
        public virtual void SetValueWithoutNotify(float input) { Set(input, false); }
        void Set(float input, bool sendCallback)
        {
            float old = value;
            current = Mathf.Clamp01(input);
            if (old == value) return;
            if (sendCallback) onValueChanged.Invoke(value);
        }
    }

    /// <summary>
    /// The normalized position is a stored pair that starts at (0, 1) and is kept in step with the
    /// bound scrollbars. Content and viewport are never moved or measured, and velocity, inertia
    /// and elasticity have no effect, whereas in Unity the position is read from and written to the
    /// content's place in the viewport.
    /// </summary>
    public class ScrollRect : UIBehaviour
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        Vector2 position = new Vector2(0f, 1f);
        Scrollbar hBar, vBar;
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public float elasticity { get; set; } = 0.1f;
        public bool inertia { get; set; } = true;
        public float decelerationRate { get; set; } = 0.135f;
        public float scrollSensitivity { get; set; } = 1f;
        public Vector2 velocity { get; set; }
        public ScrollbarVisibility horizontalScrollbarVisibility { get; set; }
        public ScrollbarVisibility verticalScrollbarVisibility { get; set; }
        public float horizontalScrollbarSpacing { get; set; }
        public float verticalScrollbarSpacing { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        public Scrollbar horizontalScrollbar { get { return hBar; } set { Bind(ref hBar, value, 0); } }
        public Scrollbar verticalScrollbar { get { return vBar; } set { Bind(ref vBar, value, 1); } }
        public Vector2 normalizedPosition { get { return position; } set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); } }
        public float horizontalNormalizedPosition { get { return position.x; } set { SetNormalizedPosition(value, 0); } }
        public float verticalNormalizedPosition { get { return position.y; } set { SetNormalizedPosition(value, 1); } }
        public void StopMovement() { velocity = Vector2.zero; }

        void Bind(ref Scrollbar field, Scrollbar bar, int axis)
        {
            if (field != null) field.onValueChanged.RemoveListener(axis == 0 ? (UnityAction<float>)SetHorizontal : SetVertical);
            field = bar;
            if (bar == null) return;
            bar.onValueChanged.AddListener(axis == 0 ? (UnityAction<float>)SetHorizontal : SetVertical);
            bar.SetValueWithoutNotify(position[axis]);
        }
        void SetHorizontal(float v) { SetNormalizedPosition(v, 0); }
        void SetVertical(float v) { SetNormalizedPosition(v, 1); }

        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            value = Mathf.Clamp01(value);
            if (position[axis] == value) return;
            var p = position;
            p[axis] = value;
            position = p;
            var bar = axis == 0 ? hBar : vBar;
            if (bar != null) bar.SetValueWithoutNotify(value);
            onValueChanged.Invoke(position);
        }
    }

    public class InputField : Selectable, IPointerClickHandler, ISubmitHandler, ISelectHandler, IDeselectHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        string textValue = string.Empty;
        ContentType contentTypeValue;
        public Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        public int characterLimit { get; set; }
        public InputType inputType { get; set; }
        public CharacterValidation characterValidation { get; set; }
        public LineType lineType { get; set; }
        public bool multiLine { get { return lineType != LineType.SingleLine; } }
        public char asteriskChar { get; set; } = '*';
        public bool readOnly { get; set; }
        public bool shouldHideMobileInput { get; set; }
        public int caretPosition { get; set; }
        public bool isFocused { get; private set; }
        public bool wasCanceled { get; private set; }
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public OnValidateInput onValidateInput { get; set; }

        public string text { get { return textValue; } set { SetText(value, true); } }
        public void SetTextWithoutNotify(string input) { SetText(input, false); }

        public ContentType contentType
        {
            get { return contentTypeValue; }
            set { if (contentTypeValue == value) return; contentTypeValue = value; EnforceContentType(); }
        }

        void EnforceContentType()
        {
            var c = contentTypeValue;
            if (c == ContentType.Custom) return;
            if (c != ContentType.Standard && c != ContentType.Autocorrected) lineType = LineType.SingleLine;
            inputType = c == ContentType.Autocorrected ? InputType.AutoCorrect : c == ContentType.Password || c == ContentType.Pin ? InputType.Password : InputType.Standard;
            switch (c)
            {
                case ContentType.IntegerNumber: case ContentType.Pin: characterValidation = CharacterValidation.Integer; break;
                case ContentType.DecimalNumber: characterValidation = CharacterValidation.Decimal; break;
                case ContentType.Alphanumeric: characterValidation = CharacterValidation.Alphanumeric; break;
                case ContentType.Name: characterValidation = CharacterValidation.Name; break;
                case ContentType.EmailAddress: characterValidation = CharacterValidation.EmailAddress; break;
                default: characterValidation = CharacterValidation.None; break;
            }
        }

        void SetText(string value, bool sendCallback)
        {
            if (textValue == value) return;
            value = (value ?? string.Empty).Replace("\0", string.Empty);
            if (lineType == LineType.SingleLine) value = value.Replace("\n", string.Empty).Replace("\t", string.Empty);
            if (onValidateInput != null || characterValidation != CharacterValidation.None)
            {
                var validate = onValidateInput ?? Validate;
                string result = string.Empty;
                int count = characterLimit > 0 ? Math.Min(characterLimit, value.Length) : value.Length;
                for (int i = 0; i < count; i++)
                {
                    char c = validate(result, result.Length, value[i]);
                    if (c != 0) result += c;
                }
                textValue = result;
            }
            else textValue = characterLimit > 0 && value.Length > characterLimit ? value.Substring(0, characterLimit) : value;
            caretPosition = textValue.Length;
            if (sendCallback) onValueChanged.Invoke(textValue);
            UpdateLabel();
        }

        protected char Validate(string text, int pos, char ch)
        {
            var v = characterValidation;
            bool digit = ch >= '0' && ch <= '9', letter = (ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z');
            switch (v)
            {
                case CharacterValidation.Integer:
                case CharacterValidation.Decimal:
                    if (digit) return ch;
                    if (ch == '-' && pos == 0 && !text.Contains('-')) return ch;
                    if (v == CharacterValidation.Decimal && (ch == '.' || ch == ',') && !text.Contains('.') && !text.Contains(',')) return ch;
                    return '\0';
                case CharacterValidation.Alphanumeric:
                    return digit || letter ? ch : '\0';
                case CharacterValidation.Name:
                    if (char.IsLetter(ch)) return pos == 0 || text[pos - 1] == ' ' ? char.ToUpper(ch) : char.ToLower(ch);
                    if (ch == '\'' && pos > 0 && text[pos - 1] != ' ' && !text.Contains('\'')) return ch;
                    if (ch == ' ' && pos > 0 && text[pos - 1] != ' ' && text[pos - 1] != '\'') return ch;
                    return '\0';
                case CharacterValidation.EmailAddress:
                    if (digit || letter || "!#$%&'*+-/=?^_`{|}~".IndexOf(ch) >= 0) return ch;
                    if (ch == '@' && text.IndexOf('@') < 0) return ch;
                    if (ch == '.' && pos > 0 && text[pos - 1] != '.') return ch;
                    return '\0';
                default:
                    return ch;
            }
        }

        public void ForceLabelUpdate() { UpdateLabel(); }

        protected void UpdateLabel()
        {
            bool empty = string.IsNullOrEmpty(textValue);
            if (placeholder != null) placeholder.enabled = empty;
            if (textComponent != null) textComponent.text = inputType == InputType.Password ? new string(asteriskChar, textValue.Length) : textValue;
        }

        /// <summary>
        /// Focus is set at once here, whereas Unity activates the field on its next update. No
        /// keyboard or caret input is read, so the text changes only through text or
        /// SetTextWithoutNotify.
        /// </summary>
        public void ActivateInputField()
        {
            if (textComponent == null || !IsActive() || !IsInteractable()) return;
            wasCanceled = false;
            isFocused = true;
        }

        public void DeactivateInputField()
        {
            if (!isFocused) return;
            isFocused = false;
            UpdateLabel();
            onEndEdit.Invoke(textValue);
        }

        protected virtual void OnEnable() { UpdateLabel(); }
        protected virtual void OnDisable() { DeactivateInputField(); }

        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) ActivateInputField(); }
        public virtual void OnSubmit(BaseEventData eventData) { if (!isFocused) ActivateInputField(); }
        public virtual void OnSelect(BaseEventData eventData) { ActivateInputField(); }
        public virtual void OnDeselect(BaseEventData eventData) { DeactivateInputField(); }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }
        public ScaleMode uiScaleMode { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public float referencePixelsPerUnit { get; set; } = 100f;
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
        public ScreenMatchMode screenMatchMode { get; set; }
        public float matchWidthOrHeight { get; set; }

        /// <summary>
        /// For ConstantPhysicalSize this keeps the scaleFactor field instead of using screen DPI as
        /// Unity does. World-space canvases are left unchanged rather than given Unity's dynamic
        /// pixels per unit.
        /// </summary>
        protected virtual void Update()
        {
            var canvas = GetComponent<Canvas>();
            if (canvas == null || !canvas.isRootCanvas || canvas.renderMode == RenderMode.WorldSpace) return;
            float s = scaleFactor;
            if (uiScaleMode == ScaleMode.ScaleWithScreenSize && referenceResolution.x > 0 && referenceResolution.y > 0)
            {
                float w = Screen.width / referenceResolution.x, h = Screen.height / referenceResolution.y;
                if (screenMatchMode == ScreenMatchMode.Expand) s = Mathf.Min(w, h);
                else if (screenMatchMode == ScreenMatchMode.Shrink) s = Mathf.Max(w, h);
                else s = Mathf.Pow(2f, Mathf.Lerp(Mathf.Log(w, 2f), Mathf.Log(h, 2f), matchWidthOrHeight));
            }
            canvas.scaleFactor = s;
            canvas.referencePixelsPerUnit = referencePixelsPerUnit;
        }
    }

    public class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects { None, TwoD, ThreeD, All }
        public bool ignoreReversedGraphics { get; set; } = true;
        public BlockingObjects blockingObjects { get; set; }
        public override Camera eventCamera
        {
            get { var c = GetComponent<Canvas>(); return c == null || c.renderMode == RenderMode.ScreenSpaceOverlay ? null : c.worldCamera; }
        }

        /// <summary>
        /// This tests the screen-space bounding box of the four corners. For a rotated rect, a
        /// point just outside a corner but inside the box counts as a hit, unlike Unity's test
        /// against the rect itself.
        /// </summary>
        internal static bool Contains(RectTransform rect, Vector2 screenPoint, Canvas canvas)
        {
            var corners = new Vector3[4];
            rect.GetWorldCorners(corners);
            var cam = canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera;
            float xMin = float.MaxValue, yMin = float.MaxValue, xMax = float.MinValue, yMax = float.MinValue;
            foreach (var w in corners)
            {
                Vector3 s = cam != null ? cam.WorldToScreenPoint(w) : w;
                xMin = Mathf.Min(xMin, s.x); xMax = Mathf.Max(xMax, s.x); yMin = Mathf.Min(yMin, s.y); yMax = Mathf.Max(yMax, s.y);
            }
            return screenPoint.x >= xMin && screenPoint.x <= xMax && screenPoint.y >= yMin && screenPoint.y <= yMax;
        }
    }

    /// <summary>
    /// Masks clip nothing here, and RaycastAll never looks at them.
    /// </summary>
    public class Mask : UIBehaviour
    {
        public bool showMaskGraphic { get; set; } = true;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        public Graphic graphic { get { return GetComponent<Graphic>(); } }
        public virtual bool MaskEnabled() { return IsActive() && graphic != null; }
    }

    public class RectMask2D : UIBehaviour
    {
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public Graphic graphic { get { return GetComponent<Graphic>(); } }
    }

    /// <summary>
    /// Effect settings are only stored here, and no mesh is changed.
    /// </summary>
    public class Shadow : BaseMeshEffect
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
        public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
        public bool useGraphicAlpha { get; set; } = true;
    }

    public class Outline : Shadow { }

    /// <summary>
    /// Layout components here only hold their settings. No child is arranged or resized, so
    /// positions and sizes stay as set in code, unlike after Unity's layout rebuild.
    /// </summary>
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
        public TextAnchor childAlignment { get; set; }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
        public bool childForceExpandWidth { get; set; } = true;
        public bool childForceExpandHeight { get; set; } = true;
        public bool childControlWidth { get; set; } = true;
        public bool childControlHeight { get; set; } = true;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner { UpperLeft, UpperRight, LowerLeft, LowerRight }
        public enum Axis { Horizontal, Vertical }
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        public Corner startCorner { get; set; }
        public Axis startAxis { get; set; }
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
        public Constraint constraint { get; set; }
        public int constraintCount { get; set; } = 2;
    }

    /// <summary>
    /// This does not resize its RectTransform here, unlike Unity's fitter.
    /// </summary>
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }
        public FitMode horizontalFit { get; set; }
        public FitMode verticalFit { get; set; }
    }

    public class LayoutElement : UIBehaviour
    {
        public bool ignoreLayout { get; set; }
        public float minWidth { get; set; } = -1f;
        public float minHeight { get; set; } = -1f;
        public float preferredWidth { get; set; } = -1f;
        public float preferredHeight { get; set; } = -1f;
        public float flexibleWidth { get; set; } = -1f;
        public float flexibleHeight { get; set; } = -1f;
    }
}
