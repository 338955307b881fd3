// Stand-in for Unity's UGUI selectables (UnityEngine.UI Selectable, Button, Scrollbar, ScrollRect); Unity is not rebuilt here.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct Navigation
    {
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

        [SerializeField] Mode m_Mode;
        [SerializeField] Selectable m_SelectOnUp, m_SelectOnDown, m_SelectOnLeft, m_SelectOnRight;

        public Mode mode { get { return m_Mode; } set { m_Mode = value; } }
        public Selectable selectOnUp { get { return m_SelectOnUp; } set { m_SelectOnUp = value; } }
        public Selectable selectOnDown { get { return m_SelectOnDown; } set { m_SelectOnDown = value; } }
        public Selectable selectOnLeft { get { return m_SelectOnLeft; } set { m_SelectOnLeft = value; } }
        public Selectable selectOnRight { get { return m_SelectOnRight; } set { m_SelectOnRight = value; } }

        public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, selectedColor, disabledColor;

        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = new Color(1f, 1f, 1f, 1f),
            highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
            pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f),
            selectedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
            disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f)
        };
    }

    [Serializable]
    public struct SpriteState
    {
        public Sprite highlightedSprite, pressedSprite, selectedSprite, disabledSprite;
    }

    public class Selectable : UIBehaviour, IPointerEnterHandler,
        IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        static readonly List<Selectable> s_All = new List<Selectable>();

        [SerializeField] Navigation m_Navigation = Navigation.defaultNavigation;
        [SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] SpriteState m_SpriteState;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;

        /// <summary>
        /// Each selectable joins the shared list when it is constructed and leaves it only once
        /// destroyed, whether enabled or not; Unity adds selectables in OnEnable and removes them
        /// in OnDisable.
        /// </summary>
        public Selectable() { s_All.Add(this); }

        public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }
        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
        public SpriteState spriteState { get { return m_SpriteState; } set { m_SpriteState = value; } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }
        public Image image { get { return m_TargetGraphic as Image; } }

        // interactable, and no enabled CanvasGroup above (up to one that ignores its parents) forbids it.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (g == null || !g.enabled) continue;
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) return true;
                }
            }
            return true;
        }

        public virtual void Select()
        {
            var es = EventSystem.current;
            if (es == null || es.alreadySelecting) return;
            es.SetSelectedGameObject(gameObject);
        }

        /// <summary>
        /// These handlers are empty here; Unity's Selectable tracks hover and selection and runs
        /// its colour, sprite or animation transition on the target graphic.
        /// </summary>
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }

        public Selectable FindSelectableOnUp() { return Find(m => m.selectOnUp, Vector2.up, Navigation.Mode.Vertical); }
        public Selectable FindSelectableOnDown() { return Find(m => m.selectOnDown, Vector2.down, Navigation.Mode.Vertical); }
        public Selectable FindSelectableOnLeft() { return Find(m => m.selectOnLeft, Vector2.left, Navigation.Mode.Horizontal); }
        public Selectable FindSelectableOnRight() { return Find(m => m.selectOnRight, Vector2.right, Navigation.Mode.Horizontal); }

        Selectable Find(Func<Navigation, Selectable> explicitTarget, Vector2 dir, Navigation.Mode axisMode)
        {
            var nav = m_Navigation;
            if (nav.mode == Navigation.Mode.Explicit) return explicitTarget(nav);
            if (nav.mode != Navigation.Mode.Automatic && nav.mode != axisMode) return null;
            // The nearest active, interactable selectable whose position lies in that direction.
            Vector3 here = transform.position;
            Selectable best = null;
            float bestScore = float.MaxValue;
            s_All.RemoveAll(s => ReferenceEquals(s, null) || s == null);
            foreach (var s in s_All)
            {
                if (s == this || !s.IsActive() || !s.IsInteractable() || s.navigation.mode == Navigation.Mode.None) continue;
                // Distance runs between transform positions with z dropped; Unity measures from
                // the point on this rect's edge that faces the direction to the other rect's
                // centre.
                Vector3 d3 = s.transform.position - here;
                var d = new Vector2(d3.x, d3.y);
                float along = Vector2.Dot(d, dir);
                if (along <= 0) continue;
                float score = d.sqrMagnitude / along; // the closest and most straight ahead wins
                if (score < bestScore) { bestScore = score; best = s; }
            }
            return best;
        }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } }

        void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            Press();
        }

        /// <summary>
        /// Submit only invokes onClick here; Unity's Button also plays the pressed transition.
        /// </summary>
        public virtual void OnSubmit(BaseEventData eventData) { Press(); }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] float m_Value;
        [SerializeField] int m_NumberOfSteps;

        public int numberOfSteps { get { return m_NumberOfSteps; } set { m_NumberOfSteps = value; } }

        /// <summary>
        /// Only stores the clamped value; Unity's Scrollbar also moves its handle to match.
        /// </summary>
        public void SetValueWithoutNotify(float input) { m_Value = Mathf.Clamp01(input); }
    }

    // No drag and no inertia: the normalized position is kept as a number (1 top, 0 bottom) and the content is
    // moved accordingly when it is bigger than the viewport; a vertical scrollbar follows it.
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        [SerializeField] Scrollbar m_VerticalScrollbar;
        [SerializeField] Vector2 m_Normalized = new Vector2(0f, 1f);

        public Scrollbar verticalScrollbar { get { return m_VerticalScrollbar; } set { m_VerticalScrollbar = value; } }

        RectTransform view => viewport != null ? viewport : transform as RectTransform;

        public float verticalNormalizedPosition
        {
            // Returns the last value set; Unity computes it from where the content actually sits.
            get { return m_Normalized.y; }
            set { SetNormalized(new Vector2(m_Normalized.x, value)); }
        }

        void SetNormalized(Vector2 v)
        {
            m_Normalized = v;
            if (content != null && view != null)
            {
                var p = content.anchoredPosition;
                float hidden = content.rect.height - view.rect.height;
                if (vertical && hidden > 0) p.y = (1f - v.y) * hidden;
                float hiddenX = content.rect.width - view.rect.width;
                if (horizontal && hiddenX > 0) p.x = -v.x * hiddenX;
                content.anchoredPosition = p;
            }
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.SetValueWithoutNotify(v.y);
        }
    }
}
