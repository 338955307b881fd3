// Stand-in for Unity's UGUI auto layout (UnityEngine.UI layout groups, LayoutElement, ContentSizeFitter,
// LayoutRebuilder); Unity is not rebuilt here. A plain layout, without flexible sizes:
// - an element's preferred size is its LayoutElement's preferred size, else its layout group's, else its text's
//   (TMP estimate at the width it is given), else its current rect size;
// - a vertical (horizontal) group stacks its active children from the top (left) with padding and spacing, and sets
//   the children's sizes on the axes it controls; a ContentSizeFitter sizes its object from those preferred sizes.
// Layouts are rebuilt by ForceRebuildLayoutImmediate and, as Unity does before drawing, once each frame (Engine.onFrame).
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        public bool ignoreLayout;
        public float minWidth = -1f, minHeight = -1f;
        public float preferredWidth = -1f, preferredHeight = -1f;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }

        protected LayoutGroup() { LayoutRebuilder.Register(this); }

        // Preferred size of the whole group on an axis (0 x, 1 y); width: the group's own width when known.
        internal abstract float Preferred(int axis, float width);
        internal abstract void Arrange(RectTransform rt);
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
        public bool childForceExpandWidth = true, childForceExpandHeight = true;
        public bool childControlWidth = true, childControlHeight = true;
        public bool reverseArrangement;

        protected abstract int mainAxis { get; }

        internal override float Preferred(int axis, float width)
        {
            var children = LayoutRebuilder.Children(transform as RectTransform);
            float pad = axis == 0 ? padding.horizontal : padding.vertical;
            float inner = Math.Max(0f, width - padding.horizontal);
            float total = 0f;
            for (int i = 0; i < children.Count; i++)
            {
                var c = children[i];
                float cw = mainAxis == 1 ? CrossWidth(c, inner) : LayoutRebuilder.GetPreferred(c, 0, 0f);
                float size = axis == 0 ? LayoutRebuilder.GetPreferred(c, 0, 0f) : LayoutRebuilder.GetPreferred(c, 1, cw);
                if (axis == mainAxis) total += size + (i > 0 ? spacing : 0f);
                else total = Math.Max(total, size);
            }
            return total + pad;
        }

        float CrossWidth(RectTransform c, float inner)
        {
            if (!childControlWidth) return c.rect.width;
            if (childForceExpandWidth) return inner;
            float pref = LayoutRebuilder.GetPreferred(c, 0, 0f);
            return Math.Min(Math.Max(inner, LayoutRebuilder.GetMin(c, 0)), pref);
        }

        internal override void Arrange(RectTransform rt)
        {
            if (rt == null) return;
            var children = LayoutRebuilder.Children(rt);
            if (reverseArrangement) children.Reverse();
            Rect r = rt.rect;
            float innerW = Math.Max(0f, r.width - padding.horizontal);
            float innerH = Math.Max(0f, r.height - padding.vertical);
            float offset = 0f;
            foreach (var c in children)
            {
                float w, h;
                if (mainAxis == 1)
                {
                    w = CrossWidth(c, innerW);
                    h = childControlHeight ? LayoutRebuilder.GetPreferred(c, 1, w) : c.rect.height;
                }
                else
                {
                    w = childControlWidth ? LayoutRebuilder.GetPreferred(c, 0, 0f) : c.rect.width;
                    h = !childControlHeight ? c.rect.height
                        : childForceExpandHeight ? innerH
                        : Math.Min(Math.Max(innerH, LayoutRebuilder.GetMin(c, 1)), LayoutRebuilder.GetPreferred(c, 1, w));
                }
                LayoutRebuilder.SetSize(c, w, h);
                // Position: the child's top-left corner at the group's top-left plus padding and the offset so far.
                float left = r.xMin + padding.left + (mainAxis == 0 ? offset : 0f);
                float top = r.yMax - padding.top - (mainAxis == 1 ? offset : 0f);
                c.anchoredPosition = new Vector2(left + w * c.pivot.x, top - h * (1f - c.pivot.y));
                offset += (mainAxis == 1 ? h : w) + spacing;
            }
        }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected override int mainAxis => 1;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected override int mainAxis => 0;
    }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        public FitMode horizontalFit = FitMode.Unconstrained;
        public FitMode verticalFit = FitMode.Unconstrained;

        public ContentSizeFitter() { LayoutRebuilder.Register(this); }
    }

    public static class LayoutRebuilder
    {
        static readonly List<UIBehaviour> s_Layouts = new List<UIBehaviour>();
        static bool s_Hooked;

        internal static void Register(UIBehaviour b)
        {
            s_Layouts.Add(b);
            if (!s_Hooked)
            {
                s_Hooked = true;
                Engine.onFrame += RebuildAll;
            }
        }

        // Once a frame: every active layout that no other active layout above it will rebuild.
        static void RebuildAll()
        {
            s_Layouts.RemoveAll(b => b == null);
            foreach (var b in s_Layouts.ToArray())
            {
                if (b == null || !b.isActiveAndEnabled) continue;
                bool covered = false;
                for (var t = b.transform.parent; t != null && !covered; t = t.parent)
                    covered = IsLayout(t);
                if (covered) continue;
                try { ForceRebuildLayoutImmediate(b.transform as RectTransform); }
                catch (Exception ex) { Debug.LogException(ex); }
            }
        }

        static bool IsLayout(Transform t)
        {
            var g = t.GetComponent<LayoutGroup>();
            if (g != null && g.enabled) return true;
            var f = t.GetComponent<ContentSizeFitter>();
            return f != null && f.enabled;
        }

        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null) return;
            Rebuild(layoutRoot);
        }

        static void Rebuild(RectTransform rt)
        {
            foreach (var c in Children(rt, false))
                Rebuild(c);
            var fitter = rt.GetComponent<ContentSizeFitter>();
            if (fitter != null && fitter.enabled)
            {
                Vector2 size = rt.sizeDelta;
                if (fitter.horizontalFit != ContentSizeFitter.FitMode.Unconstrained)
                    size.x = fitter.horizontalFit == ContentSizeFitter.FitMode.MinSize ? GetMin(rt, 0) : GetPreferred(rt, 0, 0f, true);
                if (fitter.verticalFit != ContentSizeFitter.FitMode.Unconstrained)
                    size.y = fitter.verticalFit == ContentSizeFitter.FitMode.MinSize ? GetMin(rt, 1) : GetPreferred(rt, 1, size.x, true);
                rt.sizeDelta = size;
            }
            ArrangeDown(rt);
        }

        // Places the children of rt's group, then of its children's groups (their sizes may have changed).
        static void ArrangeDown(RectTransform rt)
        {
            var g = rt.GetComponent<LayoutGroup>();
            if (g != null && g.enabled) g.Arrange(rt);
            foreach (var c in Children(rt, false))
                ArrangeDown(c);
        }

        // The active RectTransform children of rt (layout ones only: LayoutElement.ignoreLayout leaves one out).
        internal static List<RectTransform> Children(RectTransform rt, bool layoutOnly = true)
        {
            var res = new List<RectTransform>();
            if (rt == null) return res;
            for (int i = 0; i < rt.childCount; i++)
            {
                var c = rt.GetChild(i) as RectTransform;
                if (c == null || !c.gameObject.activeSelf) continue;
                if (layoutOnly)
                {
                    var le = c.GetComponent<LayoutElement>();
                    if (le != null && le.enabled && le.ignoreLayout) continue;
                }
                res.Add(c);
            }
            return res;
        }

        internal static float GetMin(RectTransform rt, int axis)
        {
            var le = rt.GetComponent<LayoutElement>();
            if (le != null && le.enabled)
            {
                float m = axis == 0 ? le.minWidth : le.minHeight;
                if (m >= 0) return m;
            }
            return 0f;
        }

        // Preferred size of rt on an axis; width: the width it is given (for wrapping texts), 0 when unknown.
        // self: rt asks for its own size (a fitter), so its own rect size is not an answer.
        internal static float GetPreferred(RectTransform rt, int axis, float width, bool self = false)
        {
            float min = GetMin(rt, axis);
            var le = rt.GetComponent<LayoutElement>();
            if (le != null && le.enabled)
            {
                float p = axis == 0 ? le.preferredWidth : le.preferredHeight;
                if (p >= 0) return Math.Max(p, min);
            }
            float w = width > 0 ? width : rt.rect.width;
            var g = rt.GetComponent<LayoutGroup>();
            if (g != null && g.enabled)
                return Math.Max(g.Preferred(axis, w), min);
            var text = rt.GetComponent<TMP_Text>();
            if (text != null && text.enabled)
            {
                Vector2 v = axis == 0 ? text.GetPreferredValues(text.text, 0f, 0f) : text.GetPreferredValues(text.text, w, 0f);
                return Math.Max(axis == 0 ? v.x : v.y, min);
            }
            if (self) return axis == 0 ? rt.sizeDelta.x : rt.sizeDelta.y;
            return Math.Max(axis == 0 ? rt.rect.width : rt.rect.height, min);
        }

        internal static void SetSize(RectTransform rt, float w, float h)
        {
            rt.sizeDelta = new Vector2(w, h);
        }
    }
}
