// The start: a console host that plays Unity's part for the game's scripts. It builds the scene,
// runs the frames at a fixed step and passes on the player's input, one command per line from
// standard input or from a file. See README.md for the commands and options.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Path of the scene file that Start last built; Wait rebuilds the scene from this same file
    /// whenever the game asks for a scene load.
    /// </summary>
    static string sceneFile;
    /// <summary>
    /// reload is set by the engine's scene-load event and cleared in Wait after the rebuild. quit
    /// is set by the quit event and ends both the frame loop and the input loop. hooked makes sure
    /// the three event handlers are added only once, even when Start runs more than once.
    /// </summary>
    static bool reload, quit, hooked;

    /// <summary>
    /// Parses the options, builds the scene, then runs one command per input line. Failed commands
    /// are printed rather than ending the run, so the result is 0 either way.
    /// </summary>
    public static int Main(string[] args)
    {
        string prefs = null, scene = "game", input = null;
        int seed = 1;
        for (int n = 0; n < args.Length; n++)
        {
            // Each option takes the next argument as its value, so "--seed 7" sets the seed and
            // skips "7". Any other argument becomes the input file, and the last such argument
            // wins.
            if (args[n] == "--prefs") prefs = args[++n];
            else if (args[n] == "--seed") seed = int.Parse(args[++n]);
            else if (args[n] == "--scene") scene = args[++n];
            else input = args[n];
        }
        // Each scene keeps its own saves unless told otherwise: X.LoadOld would migrate the older front end's.
        Start(scene, prefs ?? (scene == "game" ? "player.prefs" : scene + ".prefs"), seed);
        TextReader reader = input == null ? Console.In : new StreamReader(input);
        string line;
        while (!quit && (line = reader.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            // Game methods called through reflection in Click have their exceptions wrapped in a
            // TargetInvocationException, so the inner message is printed when there is one.
            try { Console.WriteLine(Command(line)); }
            catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
        }
        return 0;
    }

    /// <summary>Starts the game as Unity would: a fresh engine, the saves file, the scene.</summary>
    public static void Start(string scene, string prefs, int seed)
    {
        // The old scene is unloaded and the engine reset first. The saves path and seed are then
        // set before SceneBuilder.Build creates the new objects.
        EngineHost.UnloadScene();
        EngineHost.Reset();
        EngineHost.PrefsPath = prefs;
        EngineHost.Seed(seed);
        // The handlers live on static engine events, so adding them on every Start would make each
        // quit or load fire once per earlier call.
        if (!hooked)
        {
            hooked = true;
            EngineHost.UrlOpened += url => Console.WriteLine("open url: " + url);
            EngineHost.QuitRequested += () => { Console.WriteLine("quit"); quit = true; };
            EngineHost.SceneLoadRequested += n => reload = true;
        }
        // Cleared after hooking so a quit or load requested by the previous scene does not carry
        // over.
        quit = reload = false;
        // Scene "game" resolves to Scene/game.json next to the executable.
        sceneFile = Path.Combine(AppContext.BaseDirectory, "Scene", scene + ".json");
        SceneBuilder.Build(sceneFile);
    }

    /// <summary>Runs the game for that many seconds of game frames; a scene load rebuilds the scene.</summary>
    public static void Wait(float seconds)
    {
        // Rounds up: if FrameStep were 0.02, waiting 0.5 runs 25 frames and waiting 0.01 still
        // runs 1. Zero or negative seconds run none.
        int frames = Mathf.CeilToInt(seconds / EngineHost.FrameStep);
        for (int n = 0; n < frames && !quit; n++)
        {
            EngineHost.Frame();
            // Load requests are handled between frames, and the scene is always rebuilt from
            // sceneFile; the name passed with the request is not used.
            if (reload)
            {
                reload = false;
                EngineHost.UnloadScene();
                SceneBuilder.Build(sceneFile);
            }
        }
    }

    public static string Command(string line)
    {
        // At most three words, so a click argument keeps its spaces: "click Shop.Buy big pack"
        // gives "click", "Shop.Buy", "big pack".
        string[] w = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        switch (w[0])
        {
            case "wait": Wait(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture)); return "ok";
            case "click": return Click(w[1], w.Length > 2 ? w[2] : null);
            case "swipe": Swipe(w[1]); return "ok";
            // Key names match KeyCode ignoring case. One frame then runs so the scripts can read
            // the press.
            case "key": EngineHost.PressKey(Enum.Parse<KeyCode>(w[1], true)); Wait(EngineHost.FrameStep); return "ok";
            case "app":
                // Pause sends focus loss before pause, and resume undoes them in the reverse
                // order. Any other word sends application quit.
                if (w[1] == "pause") { EngineHost.SendApplicationFocus(false); EngineHost.SendApplicationPause(true); }
                else if (w[1] == "resume") { EngineHost.SendApplicationPause(false); EngineHost.SendApplicationFocus(true); }
                else EngineHost.SendApplicationQuit();
                Wait(EngineHost.FrameStep);
                return "ok";
            case "show": return Show(w[1]);
            case "status": return Status();
        }
        return "unknown command " + w[0];
    }

    /// <summary>
    /// Indexed by UIManager.activeScreen, so 0 reads as deals and 2 as home.
    /// </summary>
    static readonly string[] screens = { "deals", "artifacts", "home", "upgrades", "characters" };

    public static string Status()
    {
        UIManager ui = UIManager.i;
        UIController old = UIController.Instance;
        // Without a UIManager, the report comes from UIController.Instance. The screen is the name
        // of the first active panel in the order listed, or "menu" if none is active.
        if (ui == null)
            return "coins=" + old.totalCoins + " screen=" + (new[] { old.reviveScreen, old.scoreMenu, old.pauseMenu, old.storeInside, old.optionsMenu, old.achievementsMenu, old.statsMenu, old.informationsMenu, old.aboutMenu }
                .FirstOrDefault(g => g.activeSelf)?.name ?? "menu") + " player=" + PlayerController_1.PLAYER_MOVEMENT_VAR + " score=" + old.score + " distance=" + (int)old.distanceRun + " runCoins=" + old.coinsCollected;
        PlayerController p = ui.player;
        // Reports "game" while a run is going or the game object is shown; otherwise it reports
        // the menu screen's name.
        string screen = ui.RUNNING || ui.objGame.activeInHierarchy ? "game" : screens[ui.activeScreen];
        return "coins=" + X.i.currentCoinCount + " gems=" + X.i.currentGemsCount + " screen=" + screen + " running=" + ui.RUNNING
            + " score=" + ui.gameScoreCount + " distance=" + (int)p.playerDistanceRan + " runCoins=" + p.playerCoinsCollected;
    }

    /// <summary>"Type[N].Method": what a button's onClick does, on the N-th active object of that type.</summary>
    static string Click(string target, string arg)
    {
        // "Type" alone fires the Button on that object. "Type.Method" calls the first public
        // instance method with that name that takes no parameters, or one parameter when an
        // argument was given.
        string[] parts = target.Split('.');
        Component c = Find(parts[0], true);
        if (parts.Length == 1)
        {
            c.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            return "ok";
        }
        MethodInfo m = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .Where(x => x.Name == parts[1] && x.GetParameters().Length == (arg == null ? 0 : 1)).FirstOrDefault()
            ?? throw new ArgumentException("no method " + parts[1]);
        // The single argument is converted to the parameter's type by Parse.
        object[] ps = m.GetParameters().Select(p => Parse(p.ParameterType, arg)).ToArray();
        object result = m.Invoke(c, ps);
        // A returned IEnumerator would not run by itself, so it is started as a coroutine on the
        // same component.
        if (result is System.Collections.IEnumerator e) ((MonoBehaviour)c).StartCoroutine(e);
        Wait(EngineHost.FrameStep);
        return "ok";
    }

    /// <summary>
    /// Enums are parsed by exact name, strings pass through, and anything else uses
    /// invariant-culture conversion, so "3" becomes an int 3.
    /// </summary>
    static object Parse(Type t, string s)
    {
        if (t.IsEnum) return Enum.Parse(t, s);
        if (t == typeof(string)) return s;
        return System.Convert.ChangeType(s, t, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>"Type" or "Type[N]": the N-th object of that type in the scene (active ones only for taps).</summary>
    static Component Find(string spec, bool activeOnly)
    {
        int n = 0;
        int b = spec.IndexOf('[');
        // "Button[2]" gives n = 2 and spec "Button"; without brackets n stays 0.
        if (b >= 0) { n = int.Parse(spec.Substring(b + 1, spec.IndexOf(']') - b - 1)); spec = spec.Substring(0, b); }
        // FindAll keeps creation order, so the index counts matches in the order they were
        // created.
        List<Component> all = SceneBuilder.FindAll(SceneBuilder.FindType(spec));
        if (activeOnly) all = all.Where(c => c.gameObject.activeInHierarchy).ToList();
        if (n >= all.Count) throw new ArgumentException("no " + spec + "[" + n + "] in the scene" + (activeOnly ? " that is shown" : ""));
        return all[n];
    }

    /// <summary>
    /// Walks a dotted path from the N-th object of the type, inactive ones included. At each step
    /// the member is read from the object the previous step returned.
    /// </summary>
    static string Show(string path)
    {
        string[] parts = path.Split('.');
        object o = Find(parts[0], false);
        foreach (string member in parts.Skip(1))
        {
            Type t = o.GetType();
            FieldInfo f = null; PropertyInfo p = null;
            // Searches one declared level at a time up the base types, fields before properties,
            // so private inherited members are found. The search stops at the first level that has
            // either.
            for (; t != null && f == null && p == null; t = t.BaseType)
            {
                f = t.GetField(member, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);
                p = f == null ? t.GetProperty(member, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly) : null;
            }
            if (f == null && p == null) throw new ArgumentException("no member " + member);
            o = f != null ? f.GetValue(o) : p.GetValue(o);
            // A null value ends the walk; the rest of the path is not checked, and the reply is
            // "path = " with nothing after it.
            if (o == null) break;
        }
        // Lists are shown as their items in brackets, without the path.
        if (o is System.Collections.IList list && !(o is string)) return "[" + string.Join(", ", list.Cast<object>()) + "]";
        return path + " = " + o;
    }

    /// <summary>A finger drag across a fifth of the screen, over a few frames, as SwipeController reads it.</summary>
    static void Swipe(string dir)
    {
        // Presses at the screen centre and moves four steps of 5% of the screen height each. It
        // releases at 20% after two more frames, so on a 960-pixel-high screen the steps are 48
        // pixels and the release point is 192 pixels away. Height is used for every direction.
        Vector3 from = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        // Any word other than left, right or up swipes down.
        Vector3 d = dir == "left" ? Vector3.left : dir == "right" ? Vector3.right : dir == "up" ? Vector3.up : Vector3.down;
        EngineHost.SetMouse(from, true);
        Wait(EngineHost.FrameStep);
        for (int n = 1; n <= 4; n++)
        {
            EngineHost.SetMouse(from + d * (Screen.height * 0.05f * n), true);
            Wait(EngineHost.FrameStep);
        }
        EngineHost.SetMouse(from + d * (Screen.height * 0.2f), false);
        Wait(2 * EngineHost.FrameStep);
    }
}
