// Stand-in for Unity's UGUI event system (UnityEngine.EventSystems); Unity is not rebuilt here.
// Selection, the handler interfaces, ExecuteEvents and EventTrigger, in the plainest form the game needs.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The eventSystem argument is ignored in this stub, whereas Unity's BaseEventData keeps it
        /// to answer currentInputModule and selectedObject.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position;
        public InputButton button = InputButton.Left;
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, e) => h.OnPointerEnter(ValidateEventData<PointerEventData>(e));
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, e) => h.OnPointerExit(ValidateEventData<PointerEventData>(e));
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, e) => h.OnPointerClick(ValidateEventData<PointerEventData>(e));
        public static EventFunction<ISelectHandler> selectHandler { get; } = (h, e) => h.OnSelect(e);
        public static EventFunction<IDeselectHandler> deselectHandler { get; } = (h, e) => h.OnDeselect(e);
        public static EventFunction<ISubmitHandler> submitHandler { get; } = (h, e) => h.OnSubmit(e);
        public static EventFunction<ICancelHandler> cancelHandler { get; } = (h, e) => h.OnCancel(e);

        public static T ValidateEventData<T>(BaseEventData data) where T : class
        {
            if (data != null && !(data is T))
                throw new ArgumentException("Invalid type: " + data.GetType() + " passed to event expecting " + typeof(T));
            return data as T;
        }

        // Calls the function on every active and enabled component of target that implements T; true when one was found.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy)
                return false;
            bool any = false;
            foreach (var c in target.GetComponents<Component>())
            {
                if (!(c is T handler) || c == null)
                    continue;
                if (c is Behaviour b && !b.isActiveAndEnabled)
                    continue;
                any = true;
                try { functor(handler, eventData); }
                catch (Exception ex) { Debug.LogException(ex); }
            }
            return any;
        }
    }

    // Keeps the selection. Like Unity's EventSystem with its input module: while sendNavigationEvents is true,
    // "Submit" submits the selected object and the Horizontal/Vertical axes move the selection (one step when the
    // axis leaves zero), following each Selectable's navigation.
    public class EventSystem : UIBehaviour
    {
        static EventSystem s_Current;
        public static EventSystem current
        {
            get { return s_Current != null ? s_Current : null; }
            set { s_Current = value; }
        }

        public GameObject firstSelectedGameObject;
        public bool sendNavigationEvents = true;
        GameObject m_Selected;
        bool m_Selecting;
        Vector2 m_LastMove;

        public EventSystem() { if (s_Current == null) s_Current = this; }

        public GameObject currentSelectedGameObject => m_Selected != null ? m_Selected : null;
        public bool alreadySelecting => m_Selecting;

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_Selecting)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            if (selected == m_Selected)
                return;
            m_Selecting = true;
            try
            {
                if (pointer == null) pointer = new BaseEventData(this);
                if (m_Selected != null) ExecuteEvents.Execute(m_Selected, pointer, ExecuteEvents.deselectHandler);
                m_Selected = selected;
                if (selected != null) ExecuteEvents.Execute(selected, pointer, ExecuteEvents.selectHandler);
            }
            finally { m_Selecting = false; }
        }

        void Awake() { current = this; }

        void OnEnable()
        {
            current = this;
            if (firstSelectedGameObject != null && currentSelectedGameObject == null)
                SetSelectedGameObject(firstSelectedGameObject);
        }

        /// <summary>
        /// Disabling the current system leaves current null here, whereas Unity falls back to
        /// another enabled EventSystem.
        /// </summary>
        void OnDisable() { if (s_Current == this) s_Current = null; }

        void Update()
        {
            if (current != this || !sendNavigationEvents)
                return;
            var move = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
            // Navigation moves only once per axis press, with no repeat while the axis is held,
            // unlike Unity's StandaloneInputModule, which repeats after a delay.
            bool freshMove = (move.x != 0 && m_LastMove.x == 0) || (move.y != 0 && m_LastMove.y == 0);
            m_LastMove = move;
            var selected = currentSelectedGameObject;
            if (selected == null || !selected.activeInHierarchy)
                return;
            if (Input.GetButtonDown("Submit"))
            {
                ExecuteEvents.Execute(selected, new BaseEventData(this), ExecuteEvents.submitHandler);
                // Returning here skips Cancel when both buttons are pressed in one frame, whereas
                // Unity's module sends both.
                return;
            }
            if (Input.GetButtonDown("Cancel"))
                ExecuteEvents.Execute(selected, new BaseEventData(this), ExecuteEvents.cancelHandler);
            // The stub asks the Selectable for its neighbour directly, where Unity sends a move
            // event, so no handler's own OnMove is called here.
            if (freshMove)
            {
                var from = selected.GetComponent<UnityEngine.UI.Selectable>();
                if (from == null) return;
                UnityEngine.UI.Selectable to;
                if (Mathf.Abs(move.x) > Mathf.Abs(move.y))
                    to = move.x > 0 ? from.FindSelectableOnRight() : from.FindSelectableOnLeft();
                else
                    to = move.y > 0 ? from.FindSelectableOnUp() : from.FindSelectableOnDown();
                if (to != null) SetSelectedGameObject(to.gameObject);
            }
        }
    }

    public enum EventTriggerType
    {
        PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6,
        Scroll = 7, UpdateSelected = 8, Select = 9, Deselect = 10, Move = 11, InitializePotentialDrag = 12,
        BeginDrag = 13, EndDrag = 14, Submit = 15, Cancel = 16
    }

    // Sends the events it receives to the callbacks of its entries with that event id.
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler,
        IPointerClickHandler, ISelectHandler, IDeselectHandler, ISubmitHandler, ICancelHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] List<Entry> m_Delegates;
        public List<Entry> triggers
        {
            get { if (m_Delegates == null) m_Delegates = new List<Entry>(); return m_Delegates; }
        }

        /// <summary>
        /// Only seven handler interfaces are implemented, so entries for PointerDown, Drag, Scroll
        /// and the other ids never fire here, whereas Unity's EventTrigger receives them all.
        /// </summary>
        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (var e in triggers.ToArray())
                if (e != null && e.eventID == id && e.callback != null)
                    e.callback.Invoke(eventData);
        }

        public virtual void OnPointerEnter(PointerEventData eventData) { Execute(EventTriggerType.PointerEnter, eventData); }
        public virtual void OnPointerExit(PointerEventData eventData) { Execute(EventTriggerType.PointerExit, eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
        public virtual void OnSelect(BaseEventData eventData) { Execute(EventTriggerType.Select, eventData); }
        public virtual void OnDeselect(BaseEventData eventData) { Execute(EventTriggerType.Deselect, eventData); }
        public virtual void OnSubmit(BaseEventData eventData) { Execute(EventTriggerType.Submit, eventData); }
        public virtual void OnCancel(BaseEventData eventData) { Execute(EventTriggerType.Cancel, eventData); }
    }
}
