using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// The `look` command: what the screen shows, one item a line, grouped by view.
public static class Look
{
    public static string Describe()
    {
        var sb = new StringBuilder();
        GUIManager gui = MainScene.gui;

        // Header: menu state, view stack, fade.
        string state = MenuState(gui);
        var stack = new List<string>();
        foreach (UIView v in UIView.activeStack)
            if (v != null) stack.Insert(0, v.name);
        sb.Append("state: ").Append(state ?? "none");
        sb.Append(" | top: ").Append(UIView.topView != null ? UIView.topView.name : "none");
        if (stack.Count > 1)
            sb.Append(" | stack: ").Append(string.Join(" > ", stack));
        if (gui.fadePlane != null && gui.fadePlane.alpha > 0.001f)
            sb.Append(" | fade: ").Append(gui.fadePlane.alpha.ToString("0.00"));
        if (Time.timeScale == 0) sb.Append(" | paused (timeScale 0)");
        if (gui.vignetteView.gameObject.activeInHierarchy && gui.vignetteView.sceneRootRT.localPosition != Vector3.zero) sb.Append(" | screen shaking");
        sb.AppendLine();

        // Sound.
        AudioManager am = AudioManager.Instance;
        if (am != null)
        {
            sb.Append("music: ").Append(Source(am.BGMSource));
            var amb = new List<string>();
            if (am.AmbiantSource != null && am.AmbiantSource.isPlaying) amb.Add(Source(am.AmbiantSource));
            if (am.AdditionalAmbiantSources != null)
                foreach (AudioSource s in am.AdditionalAmbiantSources)
                    if (s != null && s.isPlaying) amb.Add(Source(s));
            sb.Append(" | ambience: ").Append(amb.Count == 0 ? "none" : string.Join(", ", amb));
            if (am.parcIntroSource != null && am.parcIntroSource.isPlaying) sb.Append(" | park intro: ").Append(Source(am.parcIntroSource));
            if (am.parcLoopSource != null && am.parcLoopSource.isPlaying) sb.Append(" | park music: ").Append(Source(am.parcLoopSource));
            if (am.SoundSource != null) sb.Append(" | effects vol ").Append(am.SoundSource.volume.ToString("0.00", CultureInfo.InvariantCulture));
            sb.AppendLine();
        }

        // Each active view (a child of the canvas) with its texts, buttons and images.
        Transform canvas = gui.transform;
        for (int i = 0; i < canvas.childCount; i++)
        {
            Transform child = canvas.GetChild(i);
            if (!child.gameObject.activeInHierarchy) continue;
            if (gui.fadePlane != null && child == gui.fadePlane.transform) continue;
            var items = new StringBuilder();
            Items(child, items);
            if (items.Length == 0) continue;
            var view = child.GetComponent<UIView>();
            sb.Append('[').Append(child.name);
            if (view != null && view.isTopView) sb.Append(", top");
            var cg = child.GetComponent<CanvasGroup>();
            if (view != null && cg != null && !cg.interactable) sb.Append(", behind");
            sb.AppendLine("]");
            sb.Append(items);
        }

        // The park, when its scene is loaded.
        if (ParcManager.Instance != null)
        {
            sb.AppendLine("[park]");
            try { ParcSceneBuilder.Look(sb); }
            catch (Exception e) { sb.AppendLine("  (park look failed: " + e.Message + ")"); }
        }
        return sb.ToString();
    }

    static string MenuState(GUIManager gui)
    {
        var msm = gui.GetComponent<MenuStateMachine>();
        if (msm == null) return null;
        var f = typeof(MenuStateMachine).GetField("currentState", BindingFlags.NonPublic | BindingFlags.Instance);
        var st = f?.GetValue(msm) as MSMState;
        return st?.name;
    }

    static string Source(AudioSource s)
    {
        if (s == null || s.clip == null || !s.isPlaying) return "none";
        return s.clip.name + " (vol " + s.volume.ToString("0.00", CultureInfo.InvariantCulture) + ")";
    }

    static readonly HashSet<string> GenericNames = new HashSet<string> { "Text", "Label", "label", "value", "Value", "text", "title", "Title" };

    // Items under t, t included: buttons with their label, texts, images with a sprite.
    static void Items(Transform t, StringBuilder sb)
    {
        GameObject go = t.gameObject;
        if (!go.activeInHierarchy) return;
        var group = go.GetComponent<CanvasGroup>();
        if (group != null && group.enabled && group.alpha <= 0.001f) return;

        var button = go.GetComponent<Button>();
        if (button != null)
        {
            string label = LabelOf(t);
            sb.Append("  button ").Append(Scan.BaseName(go));
            if (label.Length > 0) sb.Append(" \"").Append(label).Append('"');
            // A bubble: who says it (its tail points at that character), and a locked choice.
            var bubble = go.GetComponent<TextBubble>();
            if (bubble != null && bubble.characterData != null) sb.Append(" said by ").Append(bubble.characterData.Name);
            if (bubble != null && bubble.locked) sb.Append(" (locked)");
            var own = go.GetComponent<Image>();
            if (own != null && own.enabled && own.sprite != null) sb.Append(" [").Append(own.sprite.name).Append(']');
            // (a view behind the top one says so in its header; here only the button's own state)
            if (!button.enabled) sb.Append(" (disabled)");
            else if (!button.interactable) sb.Append(" (not interactable)");
            sb.AppendLine();
            // A button's own texts are its label; other things inside it (images, nested buttons) still show.
            for (int i = 0; i < t.childCount; i++)
                ItemsNoText(t.GetChild(i), sb);
            return;
        }

        var text = go.GetComponent<TMP_Text>();
        if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
        {
            sb.Append("  text ").Append(TextName(t)).Append(": ").Append(OneLine(text.text));
            if (text.alpha <= 0.001f) sb.Append(" (hidden)");
            sb.AppendLine();
        }
        ImageItem(go, sb);
        // A scroll view taller than its window: how far down it is (0% top, 100% bottom).
        var scroll = go.GetComponent<ScrollRect>();
        if (scroll != null && scroll.content != null && scroll.viewport != null && scroll.content.rect.height > scroll.viewport.rect.height)
            sb.Append("  scroll ").Append(Scan.BaseName(go)).Append(": ").Append(((1 - scroll.verticalNormalizedPosition) * 100).ToString("0.0", CultureInfo.InvariantCulture)).AppendLine("%");

        for (int i = 0; i < t.childCount; i++)
            Items(t.GetChild(i), sb);
    }

    static void ItemsNoText(Transform t, StringBuilder sb)
    {
        GameObject go = t.gameObject;
        if (!go.activeInHierarchy) return;
        if (go.GetComponent<Button>() != null) { Items(t, sb); return; }
        ImageItem(go, sb);
        for (int i = 0; i < t.childCount; i++)
            ItemsNoText(t.GetChild(i), sb);
    }

    static void ImageItem(GameObject go, StringBuilder sb)
    {
        var image = go.GetComponent<Image>();
        if (image != null && image.enabled && image.sprite != null)
            sb.Append("  image ").Append(Scan.BaseName(go)).Append(": ").Append(image.sprite.name).AppendLine();
    }

    static string TextName(Transform t)
    {
        string n = Scan.BaseName(t.gameObject);
        if (GenericNames.Contains(n) && t.parent != null)
            return Scan.BaseName(t.parent.gameObject) + "/" + n;
        return n;
    }

    // The texts inside a button (not inside nested buttons), joined.
    static string LabelOf(Transform t)
    {
        var parts = new List<string>();
        Collect(t, parts, true);
        return OneLine(string.Join(" / ", parts));
    }

    static void Collect(Transform t, List<string> parts, bool root)
    {
        if (!t.gameObject.activeInHierarchy) return;
        if (!root && t.GetComponent<Button>() != null) return;
        var text = t.GetComponent<TMP_Text>();
        if (text != null && text.enabled && !string.IsNullOrEmpty(text.text) && text.alpha > 0.001f)
            parts.Add(text.text);
        for (int i = 0; i < t.childCount; i++)
            Collect(t.GetChild(i), parts, false);
    }

    static string OneLine(string s)
    {
        s = s.Replace("\r", "").Replace("<br>", " | ").Replace("\n", " | ").Trim();
        return s.Length > 400 ? s.Substring(0, 400) + "…" : s;
    }
}

// Finding the objects that the player addresses by name, among the active objects of all live roots.
public static class Scan
{
    // The roots: the main scene first, then every other live root (the park, bubbles not yet placed...).
    static List<Transform> Roots()
    {
        var roots = new List<Transform>();
        if (MainScene.root != null) roots.Add(MainScene.root.transform);
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            Transform r = t.root;
            if (r != null && !roots.Contains(r)) roots.Add(r);
        }
        return roots;
    }

    // Active objects, depth first in hierarchy order.
    public static IEnumerable<GameObject> ActiveObjects()
    {
        foreach (Transform r in Roots())
            foreach (GameObject go in Walk(r))
                yield return go;
    }

    static IEnumerable<GameObject> Walk(Transform t)
    {
        if (t == null || !t.gameObject.activeInHierarchy) yield break;
        yield return t.gameObject;
        for (int i = 0; i < t.childCount; i++)
            foreach (GameObject g in Walk(t.GetChild(i)))
                yield return g;
    }

    public static string BaseName(GameObject go)
    {
        string n = go.name;
        while (n.EndsWith("(Clone)")) n = n.Substring(0, n.Length - 7).TrimEnd();
        return n;
    }

    public static bool NameIs(GameObject go, string name)
    {
        return go.name == name || BaseName(go) == name;
    }

    // An object of that name exists, but inactive (a hidden slot, a closed panel).
    public static bool ExistsHidden(string name)
    {
        foreach (Transform r in Roots())
            foreach (Transform t in r.GetComponentsInChildren<Transform>(true))
                if (NameIs(t.gameObject, name) && !t.gameObject.activeInHierarchy) return true;
        return false;
    }

    public static GameObject FindActive(string name, int k, bool ui)
    {
        int seen = 0;
        foreach (GameObject go in ActiveObjects())
        {
            if (!NameIs(go, name)) continue;
            if ((go.GetComponent<RectTransform>() != null) != ui) continue;
            if (++seen == k) return go;
        }
        return null;
    }

    // True while the black fade plane covers the screen and catches the pointer.
    public static bool FadeBlocks()
    {
        GUIManager gui = MainScene.gui;
        if (gui == null || gui.fadePlane == null) return false;
        CanvasGroup f = gui.fadePlane;
        return f.gameObject.activeInHierarchy && f.blocksRaycasts && f.alpha > 0.001f;
    }

    // Why a click on this button would do nothing; null when it would click.
    public static string WhyNotClickable(Button b)
    {
        if (!b.gameObject.activeInHierarchy) return "is not shown";
        if (!b.enabled) return "is disabled";
        if (!b.interactable) return "is not interactable";
        for (Transform t = b.transform; t != null; t = t.parent)
        {
            var g = t.GetComponent<CanvasGroup>();
            if (g != null && g.enabled && !g.interactable)
                return "is not interactable (" + BaseName(t.gameObject) + " is not the top view)";
            if (g != null && g.ignoreParentGroups) break;
        }
        if (FadeBlocks()) return "is under the fade (the screen is fading)";
        return null;
    }

    // Where a UI object is on the screen: the canvas sits at the screen's centre, one unit a pixel.
    public static Vector3 ScreenPosition(GameObject go)
    {
        var rt = go.GetComponent<RectTransform>();
        Vector3 p = rt != null ? rt.TransformPoint((Vector3)rt.rect.center) : go.transform.position;
        return new Vector3(p.x, p.y, 0);
    }
}
