// The host's commands over the engine stand-in: wait, tap, click, drag, pause, resume, show, quit.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

public static class HostGame
{
    /// <summary>
    /// Cleared by Start and set by the quit command right after EngineHost.Quit, so it tells
    /// whether the current run has been quit.
    /// </summary>
    public static bool quitted;

    // Builds the scene (the game's, "Game", or an SDK demo) on a fresh engine world, with the save data and PlayerPrefs in dataDir.
    public static void Start(string dataDir, int seed, string scene = "Game")
    {
        // Setting the invariant culture on this thread and as the default for new threads keeps
        // number parsing and formatting independent of the machine's locale, so "0.5" always
        // parses the same way.
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        Directory.CreateDirectory(dataDir);
        quitted = false;
        EngineHost.Reset(dataDir, seed);
        // The time servers the code asks can't be reached from here: their addresses point at this machine, where nothing
        // answers, and the code falls back to the local clock.
        EngineHost.urlRewrites["http://cgi.im.qq.com/"] = "http://127.0.0.1:9/";
        EngineHost.urlRewrites["http://worldclockapi.com/"] = "http://127.0.0.1:9/";
        // Drops the Global and PrefabPoolManager instances an earlier run left behind, so the new
        // scene makes its own.
        ClearSingleton(typeof(Global));
        ClearSingleton(typeof(PrefabPoolManager));
        HippoAndroid.HippoAds.Reset();
        HippoAndroid.HippoAds.Register();
        // Both hooks must be in place before LoadScene: Resources.Load is answered by Prefabs.Load
        // and the scene is built by Scene.Build.
        EngineHost.resourceProvider = Prefabs.Load;
        EngineHost.sceneBuilder = Scene.Build;
        EngineHost.LoadScene(scene);
        // Runs one frame, so the new scene has already run once by the time Start returns.
        EngineHost.Frame();
    }

    /// <summary>
    /// Finds the static field of the closed TSingleton&lt;type&gt; whose type is that type and sets
    /// it to null; First throws if there is no such field.
    /// </summary>
    static void ClearSingleton(Type type)
    {
        var field = typeof(TSingleton<>).MakeGenericType(type).GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
            .First(f => f.FieldType == type);
        field.SetValue(null, null);
    }

    /// <summary>
    /// Splits the line into a verb and the rest of the line. An empty or blank line returns "".
    /// Every other case returns "" on success, or an error or usage text.
    /// </summary>
    public static string Command(string line)
    {
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        switch (words[0])
        {
            // A "wait" with no number falls through to the usage text; a number that can't be
            // parsed throws from float.Parse.
            case "wait" when words.Length > 1:
                EngineHost.Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                return "";
            case "tap":
                EngineHost.Tap(new Vector3(Screen.width / 2f, Screen.height / 2f));
                EngineHost.Frame();
                return "";
            case "click":
                string path = words.Length > 1 ? words[1] : "";
                GameObject target = FindPath(path);
                // A missing object, or one that Click doesn't handle, falls back to a GUI button
                // with the path as its label. Only if that also fails is an error returned, and
                // the error tells "not found" apart from "found but not clickable".
                if (target == null || !EngineHost.Click(target))   // else an immediate-mode GUI button of that label
                    return EngineHost.PressGUI(path) ? "" : target == null ? "no object " + path : "nothing to click on " + path;
                EngineHost.Frame();
                return "";
            case "drag":
                // The last space splits the path from DX, so the path may itself hold spaces. For
                // example, "Panel/A B 120" gives path "Panel/A B" and a drag of (120, 0). With no
                // space, space is -1, so the path is empty and the reply is "no object ".
                int space = words.Length > 1 ? words[1].LastIndexOf(' ') : -1;
                string dragPath = space > 0 ? words[1].Substring(0, space) : "";
                GameObject dragged = space > 0 ? FindPath(dragPath) : null;
                if (dragged == null) return "no object " + dragPath;
                bool dragHandled = EngineHost.Drag(dragged, new Vector2(float.Parse(words[1].Substring(space + 1), CultureInfo.InvariantCulture), 0));
                EngineHost.Frame();
                return dragHandled ? "" : "nothing to drag " + dragPath;
            case "pause":
                // Pause drops focus and then pauses; resume undoes these two steps in the reverse
                // order.
                EngineHost.Focus(false);
                EngineHost.Pause(true);
                return "";
            case "resume":
                EngineHost.Pause(false);
                EngineHost.Focus(true);
                return "";
            case "show":
                return Show();
            case "quit":
                EngineHost.Quit();
                quitted = true;
                return "";
            default:
                return "commands: wait S | tap | click PATH | drag PATH DX | pause | resume | show | quit";
        }
    }

    // An active object by its path from a root, e.g. Canvas/BasePanel/Panel/MainMenuPanel/ClickButtonPlane/WeaponButton.
    public static GameObject FindPath(string path)
    {
        // The first segment is found with GameObject.Find. Each later segment takes the first
        // direct child with exactly that name, and a missing link returns null.
        string[] parts = path.Split('/', 2);
        GameObject root = GameObject.Find(parts[0]);
        if (root == null) return null;
        if (parts.Length == 1) return root;
        Transform t = root.transform;
        foreach (string name in parts[1].Split('/'))
        {
            Transform next = null;
            foreach (Transform child in t) if (child.name == name) { next = child; break; }
            if (next == null) return null;
            t = next;
        }
        return t.gameObject;
    }

    /// <summary>
    /// Reports three things: the names of the Panel children that are active themselves, the score,
    /// and every public PlayerData field.
    /// </summary>
    public static string Show()
    {
        var sb = new StringBuilder();
        GameObject panel = FindPath("Canvas/BasePanel/Panel");
        if (panel != null)
        {
            sb.Append("panels:");
            foreach (Transform child in panel.transform) if (child.gameObject.activeSelf) sb.Append(' ').Append(child.name);
            sb.AppendLine();
        }
        // Global.Singleton is dereferenced with no null check, so a scene must already have made
        // it.
        Global global = Global.Singleton;
        if (global.gameManager != null) sb.AppendLine("score: " + global.gameManager.GetScore());
        if (global.saveManager != null)
            foreach (FieldInfo f in typeof(PlayerData).GetFields())
                sb.AppendLine(f.Name + ": " + Text(f.GetValue(global.saveManager.playerData)));
        return sb.ToString().TrimEnd();
    }

    /// <summary>
    /// Formats a value recursively. FakeInt is shown by its GetValue, dictionaries as {k:v,...} and
    /// other sequences as [a,b]. Strings are excluded from the sequence case because they enumerate
    /// their chars. For example, a list of 1 and 2 gives "[1,2]", and null gives "".
    /// </summary>
    static string Text(object value)
    {
        if (value == null) return "";
        if (value is FakeInt fake) return fake.GetValue().ToString();
        if (value is IDictionary dict)
        {
            var parts = new System.Collections.Generic.List<string>();
            foreach (DictionaryEntry e in dict) parts.Add(e.Key + ":" + Text(e.Value));
            return "{" + string.Join(",", parts) + "}";
        }
        if (value is IEnumerable list && !(value is string))
            return "[" + string.Join(",", list.Cast<object>().Select(Text)) + "]";
        return value.ToString();
    }
}
