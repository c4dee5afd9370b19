// The host: starts a scene, reads the user's commands, sets the engine's input for them, runs the
// frames, and prints what changed on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using game;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Host
{
    /// <summary>
    /// Every simulated step advances the engine by one thirtieth of a second, so every duration the
    /// host runs is a whole number of these frames.
    /// </summary>
    public const float FrameSeconds = 1f / 30;
    readonly TextWriter output;
    /// <summary>
    /// The screen as last printed, keyed by object path; Print compares the new screen with it so
    /// only changes are written.
    /// </summary>
    Dictionary<string, string> screen = new Dictionary<string, string>();
    /// <summary>
    /// Name of the scene last announced; when the active scene's name differs, Print writes a
    /// "scene" line and forgets the old screen.
    /// </summary>
    string shownScene = "";
    /// <summary>
    /// Static because Loaded is a static sceneLoaded handler; Execute clears it before its frame
    /// and reads it afterwards to learn whether a scene loaded during that frame.
    /// </summary>
    static bool loaded;
    static void Loaded(Scene scene, LoadSceneMode mode) { loaded = true; }

    public Host(TextWriter output) { this.output = output; }

    /// <summary>
    /// Flag names are comma separated, trimmed and matched ignoring case, then OR'd together; "a,
    /// b" gives A|B, an empty string gives NONE, and an unknown name makes Enum.Parse throw.
    /// </summary>
    public static BUILDS_TYPE ParseBuild(string flags)
    {
        var build = BUILDS_TYPE.NONE;
        foreach (var f in flags.Split(',', StringSplitOptions.RemoveEmptyEntries))
            build |= (BUILDS_TYPE)Enum.Parse(typeof(BUILDS_TYPE), f.Trim(), true);
        return build;
    }

    public bool Start(string scene, BUILDS_TYPE build)
    {
        // Set before the scene loads, so the new scene's scripts see the chosen build.
        GameController.build = build;
        // a level started directly plays its number, as the map's play would have set it
        if (scene.StartsWith("Level_") && int.TryParse(scene.Substring(6), out int level)) GameController.Current_level_number = level;
        // "MiniGame1_" is ten characters, so MiniGame1_3 sets level 103; names whose suffix is not
        // a number leave the level unchanged.
        if (scene.StartsWith("MiniGame1_") && int.TryParse(scene.Substring(10), out int game)) GameController.Current_level_number = 100 + game;
        Engine.Reset();
        // Each handler is removed before it is added, so repeated Start calls keep one
        // registration each; removing a handler that was never added does nothing.
        SceneManager.sceneLoaded -= Scenes.OnSceneLoaded;
        SceneManager.sceneLoaded += Scenes.OnSceneLoaded;
        SceneManager.sceneLoaded -= Loaded;
        SceneManager.sceneLoaded += Loaded;
        // A scene that fails to load returns false before any frame runs or anything is printed.
        if (!Engine.Load(scene)) return false;
        // One frame lets the scene's scripts start before the first screen is printed.
        Engine.Frame(FrameSeconds);
        Print(false);
        return true;
    }

    // one command; false when the user quits
    public bool Execute(string line)
    {
        // Words are split on single spaces with empties dropped; the first is the command and the
        // second, when present, its argument or target name.
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string name = words.Length > 1 ? words[1] : "";
        GameObject target = null;
        // These four commands name no object; every other command must find an active object, or
        // it prints "no NAME" and runs no frame.
        if (words[0] != "wait" && words[0] != "show" && words[0] != "quit" && words[0] != "key")
        {
            target = Find(name);
            if (target == null) { output.WriteLine("no " + name); return true; }
        }
        switch (words[0])
        {
            case "quit": return false;
            case "show": Print(true); return true;
            case "wait":
                // Invariant culture makes "0.5" parse the same in any locale; a missing argument
                // leaves name empty and float.Parse throws.
                float seconds = float.Parse(name, CultureInfo.InvariantCulture);
                // The 1e-4 tolerance absorbs float drift: wait 0.1 runs frames at t = 0, 0.033 and
                // 0.067, and the summed t then lands close enough to 0.1 to stop instead of
                // running a fourth frame.
                for (float t = 0; t < seconds - 1e-4f; t += FrameSeconds) Engine.Frame(FrameSeconds);
                break;
            case "key":
                var key = (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
                // Press and release are both set before the single frame that follows the switch.
                Input.SetKeyDown(key);
                Input.SetKeyUp(key);
                break;
            case "click": Click(target); break;
            case "rclick":
                // A right click places the mouse at the object, sets button 1 as released and
                // sends OnMouseOver, with no press before it.
                Input.mousePosition = target.transform.position;
                Input.SetMouseButtonUp(1);
                target.SendMessage("OnMouseOver");
                break;
            case "hover":
                Input.mousePosition = target.transform.position;
                target.SendMessage("OnMouseEnter");
                target.SendMessage("OnMouseOver");
                Scenes.Hook(target, Scenes.Enter);
                break;
            case "leave":
                target.SendMessage("OnMouseExit");
                Scenes.Hook(target, Scenes.Exit);
                break;
            case "drag":
                Drag(target, float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture));
                break;
            case "type":
                // The text is everything after the target name in the raw line, minus leading
                // spaces, so inner spaces that Split dropped survive: "type box  hi there" appends
                // "hi there" one character at a time.
                var field = target.GetComponent<InputField>();
                foreach (char c in line.Substring(line.IndexOf(name, line.IndexOf(words[0]) + words[0].Length) + name.Length).TrimStart(' '))
                    field.Append(c);
                break;
            // An unknown command runs no frame and prints nothing else.
            default: output.WriteLine("unknown command " + words[0]); return true;
        }
        // Cleared here so only a load that happens during the next frame adds the extra frame.
        loaded = false;
        Engine.Frame(FrameSeconds);
        // a scene loaded at the end of that frame starts before the screen is shown, as in Unity
        if (loaded) Engine.Frame(FrameSeconds);
        Print(false);
        // Ends the session like quit once the application reports that it is quitting.
        return !Application.isQuitting;
    }

    /// <summary>
    /// Buttons and toggles are driven through their components, and only when interactable; any
    /// other object gets the mouse message sequence spread over two frames, Execute adding the
    /// second.
    /// </summary>
    void Click(GameObject target)
    {
        var button = target.GetComponent<Button>();
        var toggle = target.GetComponent<Toggle>();
        // A button returns after its check, so a non-interactable button also gets no mouse
        // messages.
        if (button != null) { if (button.interactable) button.onClick.Invoke(); return; }
        // a click flips a toggle; one in a group that can't be switched off stays on
        if (toggle != null) { if (toggle.interactable && !(toggle.isOn && toggle.group != null && !toggle.group.allowSwitchOff)) toggle.isOn = !toggle.isOn; return; }
        Input.mousePosition = target.transform.position;
        target.SendMessage("OnMouseEnter");
        target.SendMessage("OnMouseOver");
        Input.SetMouseButtonDown(0);
        target.SendMessage("OnMouseDown");
        // A frame between press and release lets scripts that poll the mouse see the button held
        // down.
        Engine.Frame(FrameSeconds);
        Input.SetMouseButtonUp(0);
        target.SendMessage("OnMouseOver");
        target.SendMessage("OnMouseUp");
    }

    void Drag(GameObject target, float dx, float dy)
    {
        // For a slider, dx is read in the slider's own width: width 200, range 0..1 and dx 50 add
        // 0.25; dy is ignored.
        var slider = target.GetComponent<Slider>();
        if (slider != null)
        {
            var width = ((RectTransform)target.transform).rect.width;
            slider.value += dx / width * (slider.maxValue - slider.minValue);
            return;
        }
        // Any other object gets a mouse drag from its position by (dx, dy).
        var start = target.transform.position;
        Input.mousePosition = start;
        Input.SetMouseButtonDown(0);
        Scenes.Hook(target, Scenes.Down);
        // The mouse moves after each of the five frames, so the frames see it at the start and
        // then at 1/5 through 4/5 of the way; dx 10 gives x offsets 0, 2, 4, 6, 8, and the final
        // frame sees 10 before release.
        const int steps = 5;
        for (int i = 1; i <= steps; i++)
        {
            Engine.Frame(FrameSeconds);
            Input.mousePosition = start + new Vector3(dx * i / steps, dy * i / steps, 0);
        }
        Engine.Frame(FrameSeconds);
        Input.SetMouseButtonUp(0);
        Scenes.Hook(target, Scenes.Up);
    }

    // an active object by name, or by the end of its path; NAME#N: the Nth of that name
    public static GameObject Find(string name)
    {
        // A "#N" suffix counts only when it follows at least one character and parses as an
        // integer; "ok#2" returns the second active match, while N of zero or below never reaches
        // zero and yields null.
        int n = 1, hash = name.LastIndexOf('#');
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int nth)) { n = nth; name = name.Substring(0, hash); }
        // Prefixing both sides with "/" matches whole name segments only: "a/b" matches ".../a/b"
        // but not "xa/b".
        foreach (var go in Engine.Walk(false))
            if (go.activeInHierarchy && ("/" + Path(go)).EndsWith("/" + name) && --n == 0)
                return go;
        return null;
    }

    static string Path(GameObject go)
    {
        // Names are joined by "/" from the root down, e.g. "level/resources/food".
        var t = go.transform;
        string path = t.name;
        for (t = t.parent; t != null; t = t.parent) path = t.name + "/" + path;
        return path;
    }

    // what the screen shows: texts, pictures and sliders of active objects, in hierarchy order
    public static Dictionary<string, string> Screen()
    {
        // Each object shows at most one value, chosen in order text, image sprite, sprite
        // renderer, slider; objects with none of these are left out.
        var items = new Dictionary<string, string>();
        foreach (var go in Engine.Walk(false))
        {
            if (!go.activeInHierarchy) continue;
            string path = Path(go), value = null;
            var text = go.GetComponent<Text>();
            var image = go.GetComponent<Image>();
            var sprite = go.GetComponent<SpriteRenderer>();
            var slider = go.GetComponent<Slider>();
            // Slider values use at most two decimals, so 0.5 shows "=0.5" and 0.333 shows "=0.33";
            // sprites show as "[name]".
            if (text != null && text.enabled) value = text.text;
            else if (image != null && image.enabled && image.sprite != null) value = "[" + image.sprite.name + "]";
            else if (sprite != null && sprite.enabled && sprite.sprite != null) value = "[" + sprite.sprite.name + "]";
            else if (slider != null) value = "=" + slider.value.ToString("0.##", CultureInfo.InvariantCulture);
            if (value == null) continue;
            // Repeated paths become "path#2", "path#3" in walk order, the same suffix form Find
            // accepts.
            string key = path;
            for (int n = 2; items.ContainsKey(key); n++) key = path + "#" + n;
            items[key] = value;
        }
        return items;
    }

    /// <summary>
    /// With all set every item is written; otherwise only new or changed items, and items that
    /// disappeared are written with "-".
    /// </summary>
    void Print(bool all)
    {
        var now = Screen();
        string scene = SceneManager.GetActiveScene().name;
        // Clearing the old screen on a scene change makes every item of the new scene print.
        if (scene != shownScene) { output.WriteLine("scene " + scene); shownScene = scene; screen.Clear(); }
        foreach (var pair in now)
            if (all || !screen.TryGetValue(pair.Key, out var before) || before != pair.Value)
                output.WriteLine(pair.Key + ": " + pair.Value);
        if (!all)
            foreach (var key in screen.Keys.Where(k => !now.ContainsKey(k)))
                output.WriteLine(key + ": -");
        // The new screen becomes the reference for the next comparison.
        screen = now;
    }
}
