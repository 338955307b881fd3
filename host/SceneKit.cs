using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// What a Unity scene file would hold, built in code: small helpers that make the objects of the host's scenes.
public static class SceneKit
{
    // A new object under parent (null: a root), with a RectTransform when it is UI (ui = true).
    public static GameObject Obj(string name, Transform parent, bool ui = true)
    {
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent, false);
        return go;
    }

    public static T Add<T>(Transform parent, string name, bool ui = true) where T : Component
    {
        return Obj(name, parent, ui).AddComponent<T>();
    }

    public static TextMeshProUGUI Text(Transform parent, string name, string text = "")
    {
        var t = Add<TextMeshProUGUI>(parent, name);
        t.text = text;
        return t;
    }

    public static Image Img(Transform parent, string name, Sprite sprite = null)
    {
        var i = Add<Image>(parent, name);
        i.sprite = sprite;
        return i;
    }

    // A button with its Image as target graphic and a child text called "Text"; onClick wired as a scene would.
    public static Button Btn(Transform parent, string name, UnityAction onClick = null, string label = "")
    {
        var go = Obj(name, parent);
        var image = go.AddComponent<Image>();
        var b = go.AddComponent<Button>();
        b.targetGraphic = image;
        Text(go.transform, "Text", label);
        if (onClick != null)
            b.onClick.AddListener(onClick);
        return b;
    }

    // The child text "Text" of a button made by Btn.
    public static TextMeshProUGUI TextOf(Button b)
    {
        return b.transform.Find("Text").GetComponent<TextMeshProUGUI>();
    }

    // Makes a text show a localized label (in the park's font when parcFont).
    public static AutoLocalizeLabel Localize(TextMeshProUGUI text, string key, bool parcFont = false)
    {
        var l = text.gameObject.AddComponent<AutoLocalizeLabel>();
        l.label = text;
        l.textKey = key;
        l.parcFont = parcFont;
        return l;
    }

    // Pointer enter / exit on a UI object, through an EventTrigger as a scene would wire it.
    // (Lambdas that capture the object itself: a copy of a prefab calls its own copy.)
    public static void OnHover(Component c, UnityAction<BaseEventData> enter, UnityAction<BaseEventData> exit)
    {
        var trigger = c.gameObject.AddComponent<EventTrigger>();
        var onEnter = new EventTrigger.Entry { eventID = EventTriggerType.PointerEnter };
        onEnter.callback.AddListener(enter);
        var onExit = new EventTrigger.Entry { eventID = EventTriggerType.PointerExit };
        onExit.callback.AddListener(exit);
        trigger.triggers.Add(onEnter);
        trigger.triggers.Add(onExit);
    }

    // Blank placeholder art and sound: a name, and for a clip a length.
    public static Sprite Sprite(string name)
    {
        var s = UnityEngine.Sprite.Create(null, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    public static Sprite[] Sprites(string prefix, int count)
    {
        var res = new Sprite[count];
        for (int i = 0; i < count; i++)
            res[i] = Sprite(prefix + "_" + i);
        return res;
    }

    public static AudioClip Clip(string name, float length = 2f)
    {
        return AudioClip.Create(name, (int)(length * 44100), 1, 44100, false);
    }

    public static AudioClip[] Clips(string prefix, int count, float length = 2f)
    {
        var res = new AudioClip[count];
        for (int i = 0; i < count; i++)
            res[i] = Clip(prefix + "_" + i, length);
        return res;
    }
}
