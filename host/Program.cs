/*
 * Drives the game without a window from text commands. It reads the options, sets the save folder
 * and the random seed, then builds and activates the main scene. After that it reads one command a
 * line and advances the engine by one or more frames for each command. Run sends each command to
 * the pointer, key, axis and drag helpers, which either feed HostInput or send UI events directly.
 * Only Frame checks for a quit request, and every path passes that result back up so Main can
 * stop. The hovered field keeps the last hovered UI object between commands.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.InputSystem;

// The start: builds the main scene, activates it, then reads the player's commands one a line
// (from SCRIPT or standard input) and runs one frame after each.
//   dotnet run --project host [-- --save DIR] [--seed N] [--set field=value ...] [SCRIPT]
public static class Program
{
    /// <summary>
    /// Names that press accepts, matched in any case; the spelling from this array, not the user's,
    /// is what reaches HostInput.PressButton.
    /// </summary>
    static readonly string[] Buttons = { "Submit", "Cancel", "TogglePauseMenu", "Pause", "Skip" };
    /// <summary>
    /// UI object that last got a pointer-enter from Hover. Hovering a different object first sends
    /// this one a pointer-exit, and only leave on this same object clears it.
    /// </summary>
    static GameObject hovered;

    public static int Main(string[] args)
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        string save = null, script = null;
        int? seed = null;
        var sets = new List<string>();
        // Options are read left to right. An option with no value after it falls through to the
        // "--" check and is reported as unknown. Any bare word becomes the script, and a later one
        // replaces an earlier one.
        for (int i = 0; i < args.Length; i++)
        {
            string a = args[i];
            if (a == "--save" && i + 1 < args.Length) save = args[++i];
            else if (a == "--seed" && i + 1 < args.Length)
            {
                // A seed that is not a number is reported but still consumed, so it is not taken
                // as the script name.
                if (int.TryParse(args[++i], out int s)) seed = s;
                else Console.WriteLine("error: --seed wants a number, not " + args[i]);
            }
            else if (a == "--set" && i + 1 < args.Length) sets.Add(args[++i]);
            else if (a.StartsWith("--")) Console.WriteLine("error: unknown option " + a);
            else script = a;
        }

        if (save == null)
            save = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".orcoparc");
        // The folder is created before the game's data path points at it, and the path is made
        // absolute.
        Directory.CreateDirectory(save);
        Application.persistentDataPath = Path.GetFullPath(save);
        if (seed.HasValue)
            UnityEngine.Random.InitState(seed.Value);

        TextReader input = Console.In;
        // A missing script ends with exit code 2 before any scene is built; every other ending
        // returns 0.
        if (script != null)
        {
            if (!File.Exists(script))
            {
                Console.WriteLine("error: no script file " + script);
                return 2;
            }
            input = new StreamReader(script);
        }

        // Settings are created and the --set overrides applied before Build, so the scene is built
        // with the changed values; a bad assignment is reported and skipped.
        SettingsData settings = MainScene.CreateSettings();
        foreach (string s in sets)
            ApplySet(settings, s);

        GameObject root = MainScene.Build(settings);
        root.SetActive(true);
        // The first frame runs right after activation, before any command is read, so the game can
        // quit before any input arrives.
        if (Frame()) return 0;

        string line;
        // Blank lines are skipped silently. All other lines are echoed with "> ", including those
        // starting with "#", so the log shows each command above its result; "#" lines then run no
        // frame.
        while ((line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0)
                continue;
            Console.WriteLine("> " + line);
            if (line.StartsWith("#"))
                continue;
            bool quit;
            try
            {
                quit = Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + line + ": " + e.GetType().Name + ": " + e.Message);
                // A command that throws is reported with the exception type and still advances one
                // frame, so the game clock keeps moving.
                quit = Frame();
            }
            if (quit)
                return 0;
        }
        return 0;
    }

    // Runs one frame; true when the game asked to quit (then says so).
    static bool Frame()
    {
        Engine.RunFrame();
        if (Engine.quitRequested)
        {
            Console.WriteLine("Application quit.");
            return true;
        }
        return false;
    }

    static bool Frames(int n)
    {
        // Stops at the first frame where the game quits. An n of zero runs no frames, so callers
        // clamp n to at least one.
        for (int i = 0; i < n; i++)
            if (Frame()) return true;
        return false;
    }

    // One command; true when the program must end.
    static bool Run(string line)
    {
        // w[0] always exists because Main passes only trimmed, non-empty lines. arg is the whole
        // rest of the line, so names that contain spaces stay intact.
        string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        string cmd = w[0].ToLowerInvariant();
        string arg = line.Substring(w[0].Length).Trim();
        switch (cmd)
        {
            case "quit":
                return true;
            case "look":
                Console.Write(Look.Describe());
                return Frame();
            case "wait":
                if (!TryFloat(arg, out float seconds) || seconds < 0)
                    return Error("wait wants a number of seconds");
                // Seconds become a frame count rounded up, less a small tolerance so float error
                // does not add a frame. For example, with a frameStep of 0.02, "wait 0.1" gives 5
                // frames, and "wait 0" still runs 1.
                return Frames(Mathf.Max(1, Mathf.CeilToInt(seconds / Engine.frameStep - 0.001f)));
            case "frames":
                if (!int.TryParse(arg, out int n) || n < 0)
                    return Error("frames wants a number");
                // "frames 0" runs one frame, like every other command.
                return Frames(Math.Max(1, n));
            case "click":
                Click(arg);
                return Frame();
            case "hover":
                Hover(arg, true);
                return Frame();
            case "leave":
                Hover(arg, false);
                return Frame();
            case "point":
                Point(arg);
                return Frame();
            case "mouse":
                // Takes exactly two numbers, read as screen coordinates in the invariant culture.
                if (w.Length != 3 || !TryFloat(w[1], out float mx) || !TryFloat(w[2], out float my))
                    return Error("mouse wants X Y");
                HostInput.SetMousePosition(new Vector3(mx, my, 0));
                return Frame();
            case "down":
            case "up":
            case "tap":
                {
                    int b = MouseButtonOf(arg);
                    if (b < 0) return Error(cmd + " wants left or right");
                    // tap holds the button down for one frame and releases it for the next, so the
                    // game sees both states. down and up only set the state and leave it as it is.
                    if (cmd == "tap")
                    {
                        HostInput.MouseButton(b, true);
                        if (Frame()) return true;
                        HostInput.MouseButton(b, false);
                    }
                    else
                        HostInput.MouseButton(b, cmd == "down");
                    return Frame();
                }
            case "press":
                {
                    string name = Array.Find(Buttons, x => string.Equals(x, arg, StringComparison.OrdinalIgnoreCase));
                    if (name == null) return Error("press wants one of " + string.Join("|", Buttons));
                    HostInput.PressButton(name);
                    return Frame();
                }
            case "key":
                // Numeric text is refused because Enum.TryParse accepts any integer. IsDefined
                // refuses parsed values that name no KeyCode member, such as comma-joined names.
                if (int.TryParse(arg, out _) || !Enum.TryParse(arg, true, out KeyCode key) || !Enum.IsDefined(typeof(KeyCode), key))
                    return Error("no key " + arg);
                HostInput.PressKey(key);
                return Frame();
            case "axis":
                // The last word is the value and every word between is the axis name: "axis Mouse
                // ScrollWheel -1" sets "Mouse ScrollWheel" to -1.
                if (w.Length < 3 || !TryFloat(w[w.Length - 1], out float v))
                    return Error("axis wants NAME VALUE");
                HostInput.SetAxis(string.Join(" ", w, 1, w.Length - 2), v); // a name may hold spaces: "Mouse ScrollWheel"
                return Frame();
            case "drag":
                if (w.Length != 3 || !TryFloat(w[1], out float dx) || !TryFloat(w[2], out float dy))
                    return Error("drag wants X Y");
                return Drag(dx, dy);
            default:
                return Error("unknown command " + w[0]);
        }
    }

    static bool Error(string message)
    {
        Console.WriteLine("error: " + message);
        // Even a rejected command advances one frame.
        return Frame();
    }

    static bool TryFloat(string s, out float f)
    {
        // The invariant culture reads "0.5" the same way on any machine locale.
        return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);
    }

    static int MouseButtonOf(string s)
    {
        s = s.ToLowerInvariant();
        // Only "left" (0) and "right" (1) are accepted, in any case; -1 tells the caller to report
        // an error.
        return s == "left" ? 0 : s == "right" ? 1 : -1;
    }

    // --set field=value on the SettingsData asset, as one would in Unity's inspector.
    static void ApplySet(SettingsData settings, string assignment)
    {
        int eq = assignment.IndexOf('=');
        // This rejects both text with no "=" and an empty field name such as "=5".
        if (eq <= 0)
        {
            Console.WriteLine("error: --set wants field=value, not " + assignment);
            return;
        }
        string field = assignment.Substring(0, eq).Trim();
        string value = assignment.Substring(eq + 1).Trim();
        // Only public instance fields match, and the name is matched in any case.
        FieldInfo f = typeof(SettingsData).GetField(field, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
        if (f == null)
        {
            Console.WriteLine("error: --set: SettingsData has no field " + field);
            return;
        }
        try
        {
            object v;
            Type t = f.FieldType;
            // "1" and "0" are taken directly; other text goes to bool.Parse, which accepts true or
            // false in any case and throws on anything else.
            if (t == typeof(bool)) v = value == "1" || (value != "0" && bool.Parse(value));
            else if (t == typeof(int)) v = int.Parse(value, CultureInfo.InvariantCulture);
            else if (t == typeof(float)) v = float.Parse(value, CultureInfo.InvariantCulture);
            else if (t == typeof(string)) v = value;
            else if (t.IsEnum) v = Enum.Parse(t, value, true);
            else
            {
                Console.WriteLine("error: --set: field " + f.Name + " is a " + t.Name + ", not a plain value");
                return;
            }
            // Any parse failure above lands in the catch and leaves the field unchanged.
            f.SetValue(settings, v);
        }
        catch (Exception)
        {
            Console.WriteLine("error: --set: bad value " + value + " for " + f.Name + " (" + f.FieldType.Name + ")");
        }
    }

    // ---- the pointer ----

    static void Click(string arg)
    {
        if (!ParseNameIndex(arg, out string name, out int k))
        {
            Console.WriteLine("error: click wants NAME or NAME#k");
            return;
        }
        var all = new List<Button>();
        // Collects every active object with the matching name that has a Button. The extra null
        // test also drops components that Unity's equality operator reports as destroyed.
        foreach (GameObject go in Scan.ActiveObjects())
            if (Scan.NameIs(go, name) && go.GetComponent<Button>() is Button b && b != null)
                all.Add(b);
        if (all.Count == 0)
        {
            Console.WriteLine("error: no button " + arg + Hidden(name));
            return;
        }
        // k counts among clickable buttons only, in scan order. With three matches where the
        // second is blocked, "click Save#2" picks the third.
        var clickable = all.FindAll(b => Scan.WhyNotClickable(b) == null);
        if (k > clickable.Count)
        {
            // With k at 1 and nothing clickable, the first match's reason is shown instead of a
            // count.
            if (k == 1) // none is clickable: say why for the first
                Console.WriteLine("error: button " + name + " " + Scan.WhyNotClickable(all[0]));
            else
                Console.WriteLine("error: no button " + arg + " (" + clickable.Count + " clickable)");
            return;
        }
        Button target = clickable[k - 1];
        Vector3 pos = Scan.ScreenPosition(target.gameObject);
        // As a player's click: the pointer goes there, the left button goes down, then up, which clicks the button
        // (the park's buttons are read by the game itself: its cursor over a button, then the mouse button).
        HostInput.SetMousePosition(pos);
        // The move and the press each get their own frame, and a quit between them abandons the
        // click.
        if (Frame()) return;
        HostInput.MouseButton(0, true);
        if (Frame()) return;
        HostInput.MouseButton(0, false);
        // The release goes with a direct pointer-click event on the target, and both are seen in
        // the frame that Run runs after Click returns.
        ExecuteEvents.Execute(target.gameObject, Pointer(pos), ExecuteEvents.pointerClickHandler);
    }

    static void Hover(string arg, bool enter)
    {
        if (!ParseNameIndex(arg, out string name, out int k))
        {
            Console.WriteLine("error: " + (enter ? "hover" : "leave") + " wants NAME");
            return;
        }
        // Hover looks only at UI objects and takes the k-th one with that name.
        GameObject go = Scan.FindActive(name, k, ui: true);
        if (go == null)
        {
            Console.WriteLine("error: no UI object " + arg + Hidden(name));
            return;
        }
        // Entering is refused while the fade covers the screen; leaving is always allowed.
        if (enter && Scan.FadeBlocks())
        {
            Console.WriteLine("error: " + name + " is under the fade (the screen is fading)");
            return;
        }
        Vector3 pos = Scan.ScreenPosition(go);
        if (enter)
        {
            if (hovered != null && hovered != go)
                ExecuteEvents.Execute(hovered, Pointer(pos), ExecuteEvents.pointerExitHandler);
            HostInput.SetMousePosition(pos);
            ExecuteEvents.Execute(go, Pointer(pos), ExecuteEvents.pointerEnterHandler);
            hovered = go;
        }
        else
        {
            ExecuteEvents.Execute(go, Pointer(pos), ExecuteEvents.pointerExitHandler);
            if (hovered == go) hovered = null;
        }
    }

    static void Point(string arg)
    {
        if (!ParseNameIndex(arg, out string name, out int k))
        {
            Console.WriteLine("error: point wants NAME");
            return;
        }
        // Point prefers a UI object and falls back to a scene object with the same name and index.
        GameObject go = Scan.FindActive(name, k, ui: true) ?? Scan.FindActive(name, k, ui: false);
        if (go == null)
        {
            Console.WriteLine("error: no object " + arg + Hidden(name));
            return;
        }
        Vector3 pos;
        // UI objects use their screen position. Other objects are projected through the main
        // camera, aimed at the centre of their BoxCollider2D's offset when they have one. The z
        // value is zeroed for a flat screen point.
        if (go.GetComponent<RectTransform>() != null)
            pos = Scan.ScreenPosition(go);
        else
        {
            Camera cam = Camera.main;
            if (cam == null)
            {
                Console.WriteLine("error: no camera to see " + name);
                return;
            }
            Vector3 world = go.transform.position;
            var box = go.GetComponent<BoxCollider2D>();
            if (box != null)
                world = go.transform.TransformPoint((Vector3)box.offset);
            pos = cam.WorldToScreenPoint(world);
            pos.z = 0;
        }
        // Point only moves the pointer; no button changes and no events are sent.
        HostInput.SetMousePosition(pos);
    }

    static bool Drag(float x, float y)
    {
        // Drag needs the park scene's drag action and camera manager; without them it is an error
        // that still runs one frame.
        InputAction drag = ParcSceneBuilder.dragAction;
        if (drag == null || ParcCameraManager.Instance == null)
            return Error("nothing to drag here (the park camera is not loaded)");
        // The drag starts from the current mouse position and moves in five equal steps, each with
        // a Performed trigger and a frame, then Cancels. From (0,0) to (100,50) the pointer passes
        // (20,10), (40,20) and so on to (100,50): seven frames in all.
        Vector3 from = Input.mousePosition;
        Vector3 to = new Vector3(x, y, 0);
        drag.Trigger(InputActionPhase.Started);
        if (Frame()) return true;
        const int steps = 5;
        for (int i = 1; i <= steps; i++)
        {
            HostInput.SetMousePosition(Vector3.Lerp(from, to, i / (float)steps));
            drag.Trigger(InputActionPhase.Performed);
            if (Frame()) return true;
        }
        drag.Trigger(InputActionPhase.Canceled);
        return Frame();
    }

    // What an error about a missing object adds when the object exists but is hidden.
    static string Hidden(string name)
    {
        return Scan.ExistsHidden(name) ? " (" + name + " is not shown now)" : "";
    }

    static PointerEventData Pointer(Vector3 pos)
    {
        // A made-up left-button event for the current EventSystem, used for the enter, exit and
        // click events.
        return new PointerEventData(EventSystem.current) { position = new Vector2(pos.x, pos.y), button = PointerEventData.InputButton.Left };
    }

    static bool ParseNameIndex(string arg, out string name, out int k)
    {
        name = arg.Trim();
        k = 1;
        if (name.Length == 0) return false;
        // Only a trailing "#n" with n of 1 or more is an index. "Save#0", "Save#x" and "#2" (a "#"
        // at position 0) keep the whole text as the name, with k at 1.
        int hash = name.LastIndexOf('#');
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int n) && n >= 1)
        {
            k = n;
            name = name.Substring(0, hash);
        }
        return true;
    }
}
