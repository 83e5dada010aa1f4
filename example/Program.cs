// The start: an example program that does the engine's part in running the game (loading its scenes, running the
// frames, passing the user's input) and reads the user's actions from standard input, one a line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Entry point: reads its settings, starts the game, then hands each line of standard input to
/// Commands until the input ends or an action asks to quit.
/// </summary>
public static class Program
{
    /// <summary>Settings from arguments (--data, --server, --user, --seed) or the environment (GAME_DATA,
    /// GAME_SERVER, GAME_USER, GAME_SEED).</summary>
    public static int Main(string[] args)
    {
        // UTF-8 output lets non-ASCII text print intact, such as the default user name and the
        // game's own texts.
        Console.OutputEncoding = Encoding.UTF8;
        // Looks for the pair "--name value" in the arguments. If the flag is absent, or is the
        // last word with no value after it, the GAME_NAME environment variable is used, then the
        // fallback. Example: {"--seed", "7"} gives "7"; {"--seed"} alone gives GAME_SEED, or null.
        string Setting(string name, string fallback)
        {
            int i = Array.IndexOf(args, "--" + name);
            // The ?? binds tighter than ?:, so the fallback is reached only when the flag gives no
            // value and the variable is unset.
            return i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable("GAME_" + name.ToUpperInvariant()) ?? fallback;
        }
        // With no seed, the engine's random state is left as it is. A seed that isn't an integer
        // makes int.Parse throw before the game starts.
        string seed = Setting("seed", null);
        Commands commands = Game.Start(Setting("data", "game-data"), Setting("server", "http://127.0.0.1:8080/"), Setting("user", "Игрок"),
            seed == null ? (int?)null : int.Parse(seed), Console.Out);
        string line;
        // The loop ends only at end of input or when Run returns false, which happens only for
        // "quit". Lines that fail still keep it going.
        while ((line = Console.ReadLine()) != null && commands.Run(line)) { }
        return 0;
    }
}

/// <summary>
/// Brings the game up to its main scene and returns the action reader that drives it from there.
/// </summary>
public static class Game
{
    /// <summary>Starts the game as a player build does: the data folder, the server's address and the signed-in
    /// user's name are set, then the first scene loads and runs.</summary>
    public static Commands Start(string dataFolder, string serverUrl, string userName, int? seed, TextWriter output)
    {
        EngineHost.Reset();
        // The seed is applied before any scene loads, so every random draw the scenes make follows
        // from it.
        if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
        Application.persistentDataPath = dataFolder;
        WWWHelper.GameURL = serverUrl.EndsWith("/") ? serverUrl : serverUrl + "/";
        Local.signInName = userName;
        // Scenes are registered before the first load, because "Loading" is one of the names that
        // Register adds.
        Scenes.Register();
        SceneManager.LoadScene("Loading");
        // Runs at most 300 frames of 1/30 s (10 s of game time) while waiting for "Main". If that
        // scene never arrives, the loop just stops, and the line below reports whichever scene is
        // active.
        for (int i = 0; i < 300 && SceneManager.GetActiveScene().name != "Main"; i++) EngineHost.Frame(1f / 30f);
        output.WriteLine("ready: scene " + SceneManager.GetActiveScene().name);
        return new Commands(output);
    }
}

/// <summary>The user's actions, one a line; each action runs a frame after it, as the device passes input to the
/// next frame.</summary>
public class Commands
{
    /// <summary>
    /// One frame's step, the same 1/30 s that the start uses.
    /// </summary>
    const float Frame = 1f / 30f;
    readonly TextWriter output;

    public Commands(TextWriter output) { this.output = output; }

    /// <summary>
    /// Returns false only for "quit". Blank lines and lines starting with "#" are skipped. The
    /// cases that break get one frame after them. The cases that return, such as wait, screen,
    /// inspect, video and unknown words, run no extra frame. A missing word or a failed lookup
    /// throws, is reported as "cannot: ...", and skips that frame.
    /// </summary>
    public bool Run(string line)
    {
        List<string> words = Split(line);
        if (words.Count == 0 || words[0].StartsWith("#")) return true;
        try
        {
            switch (words[0])
            {
                case "quit": return false;
                // Runs the engine for the given number of seconds, e.g. "wait 2.5".
                case "wait": EngineHost.Run(Number(words[1])); return true;
                case "screen": Screen(); return true;
                case "click": Click(words); break;
                // Member reads the named field or property of the found component, and the cast
                // requires it to be an InputField. The text is the remaining words joined by
                // single spaces, so "type WindowChat input hi there" enters "hi there".
                case "type": ((InputField)Member(Find(words[1]), words[2])).text = string.Join(" ", words.Skip(3)); break;
                case "set": Set(Find(words[1]), words[2], words[3]); break;
                case "inspect": output.WriteLine(words[2] + " = " + Show(Inspect(words[1], words[2]))); return true;
                case "show": case "hide": Object(words[1]).SetActive(words[0] == "show"); break;
                // Sets the outcome of the next video ad, parsed without regard to case, so
                // "finished" gives ShowResult.Finished.
                case "video": Advertisement.nextResult = (ShowResult)Enum.Parse(typeof(ShowResult), words[1], true); return true;
                // "mouse up x y" releases; any other second word, such as "down" or "move", holds
                // the button at that point.
                case "mouse": EngineHost.SetMouse(Point(words, 2), words[1] != "up"); break;
                // Press, one frame, release, and then the shared frame after the switch: the press
                // is seen for one frame and the release on the next.
                case "tap":
                    Vector3 at = Point(words, 1);
                    EngineHost.SetMouse(at, true);
                    EngineHost.Frame(Frame);
                    EngineHost.SetMouse(at, false);
                    break;
                // With four numbers, the swipe goes from the first point to the second. With a
                // single point, it is a 240-pixel horizontal swipe centred on that point: "swipe
                // 400 300" runs from 280,300 to 520,300. The move and the release each get their
                // own frame.
                case "swipe":
                    Vector3 from = Point(words, 1), to = words.Count > 3 ? Point(words, 3) : from + new Vector3(120, 0);
                    if (words.Count <= 3) from -= new Vector3(120, 0);
                    EngineHost.SetMouse(from, true);
                    EngineHost.Frame(Frame);
                    EngineHost.SetMouse(to, true);
                    EngineHost.Frame(Frame);
                    EngineHost.SetMouse(to, false);
                    break;
                default: output.WriteLine("unknown action: " + words[0]); return true;
            }
            // The frame after each input action, so the game sees the input as a device delivers
            // it to the next frame.
            EngineHost.Frame(Frame);
        }
        catch (Exception e)
        {
            output.WriteLine("cannot: " + e.Message);
        }
        return true;
    }

    /// <summary>
    /// Splits on whitespace. Double quotes join words across spaces and are themselves dropped; a
    /// quote left open runs to the end of the line. Example: set A b "x y" gives [set, A, b, x y].
    /// A bare "" still yields an empty word, because it sets any.
    /// </summary>
    static List<string> Split(string line)
    {
        var words = new List<string>();
        var word = new StringBuilder();
        bool quoted = false, any = false;
        foreach (char ch in line.Trim())
        {
            if (ch == '"') { quoted = !quoted; any = true; }
            else if (char.IsWhiteSpace(ch) && !quoted) { if (any) words.Add(word.ToString()); word.Clear(); any = false; }
            else { word.Append(ch); any = true; }
        }
        if (any) words.Add(word.ToString());
        return words;
    }

    /// <summary>
    /// Invariant culture, so "0.5" parses the same whatever the system locale.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>A screen point: "x y", or the name of an object, at its place on the screen.</summary>
    static Vector3 Point(List<string> words, int at)
    {
        // A screen point is read only when a second word exists and the first parses as a number.
        // Otherwise the word names an object, whose position is projected through the main camera
        // and whose depth is dropped. "tap 100 200" gives (100, 200, 0).
        if (words.Count > at + 1 && float.TryParse(words[at], NumberStyles.Float, CultureInfo.InvariantCulture, out float x))
            return new Vector3(x, Number(words[at + 1]));
        Vector3 p = Camera.main.WorldToScreenPoint(Object(words[at]).transform.position);
        return new Vector3(p.x, p.y);
    }

    static GameObject Object(string name)
    {
        // Exact name match among the host's objects, with active ones ordered first so that they
        // win over inactive objects of the same name. Throws when none matches.
        return EngineHost.Objects.Where(g => g.name == name).OrderByDescending(g => g.activeInHierarchy).FirstOrDefault()
            ?? throw new ArgumentException("no object " + name);
    }

    static Type TypeNamed(string name)
    {
        // Assembly.GetType needs the full name and is tried in the game's assembly, then the
        // engine's. The short-name search after that covers only the engine's assembly.
        return new[] { typeof(MainController).Assembly, typeof(Object).Assembly }.Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
            ?? typeof(Object).Assembly.GetTypes().FirstOrDefault(t => t.Name == name) ?? throw new ArgumentException("no type " + name);
    }

    /// <summary>"Type" or "Type@key": a live component of the type, active ones first; with a key, the one whose
    /// object is named so or shows that text (a shop's item shows its product's name).</summary>
    static Component Find(string selector)
    {
        // Splits at the first "@" only, so the key may itself contain "@".
        string[] parts = selector.Split(new[] { '@' }, 2);
        // FindObjectsOfTypeAll also returns inactive objects, hence the ordering. Cast throws when
        // the type isn't a component.
        IEnumerable<Component> found = Resources.FindObjectsOfTypeAll(TypeNamed(parts[0])).Cast<Component>()
            .OrderByDescending(c => c.gameObject.activeInHierarchy);
        if (parts.Length > 1)
            found = found.Where(c => c.name == parts[1] || c.GetComponentsInChildren<Text>(true).Any(t => t.text == parts[1]));
        return found.FirstOrDefault() ?? throw new ArgumentException("no " + selector);
    }

    /// <summary>A member of a component, or a static one of a class (e.g. SaveManager coinsCount).</summary>
    static object Inspect(string selector, string name)
    {
        // Only the part before "@" picks the type. For a component, Find and Member do the lookup.
        // For any other type, a public static property is read first, then a field. When neither
        // exists the result is null, which Show prints as empty.
        Type type = TypeNamed(selector.Split('@')[0]);
        if (typeof(Component).IsAssignableFrom(type)) return Member(Find(selector), name);
        return (object)type.GetProperty(name)?.GetValue(null) ?? type.GetField(name)?.GetValue(null);
    }

    static object Member(object target, string name)
    {
        Type type = target.GetType();
        // Instance fields are found even when non-public, and a field wins over a property of the
        // same name; properties are found only when public.
        FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (field != null) return field.GetValue(target);
        PropertyInfo property = type.GetProperty(name) ?? throw new ArgumentException("no member " + name);
        return property.GetValue(target);
    }

    /// <summary>
    /// Enums parse without regard to case. An event-data parameter ignores the text and gets a
    /// fresh event. Anything else goes through ChangeType with invariant culture, e.g. "3" to int
    /// or "true" to bool.
    /// </summary>
    static object Parse(string value, Type type)
    {
        if (type.IsEnum) return Enum.Parse(type, value, true);
        if (type == typeof(PointerEventData)) return new PointerEventData(null);
        return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    static void Set(Component target, string name, string value)
    {
        // GetField with no binding flags finds public fields only, so the "set" action reaches
        // fewer members than "inspect".
        FieldInfo field = target.GetType().GetField(name) ?? throw new ArgumentException("no field " + name);
        field.SetValue(target, Parse(value, field.FieldType));
    }

    /// <summary>A button: the component's public method, with its arguments.</summary>
    void Click(List<string> words)
    {
        Component target = Find(words[1]);
        string[] args = words.Skip(3).ToArray();
        // Takes the first public method with that name whose parameters fit: the required
        // non-event parameters must number no more than the given arguments, and all parameters no
        // fewer. Example: M(int a, int b = 1) accepts "click T M 5" and "click T M 5 6".
        MethodInfo method = target.GetType().GetMethods().FirstOrDefault(m => m.Name == words[2]
            && m.GetParameters().Count(p => !p.IsOptional && p.ParameterType != typeof(PointerEventData)) <= args.Length
            && m.GetParameters().Length >= args.Length) ?? throw new ArgumentException("no method " + words[2]);
        ParameterInfo[] parameters = method.GetParameters();
        // Each event-data parameter gets a fresh event. Given words fill the remaining parameters
        // by position, and omitted optional ones take their defaults.
        object[] values = parameters.Select((p, i) => p.ParameterType == typeof(PointerEventData) ? new PointerEventData(null)
            : i < args.Length ? Parse(args[i], p.ParameterType) : p.DefaultValue).ToArray();
        try
        {
            // A method returning IEnumerator is started as a coroutine on the component, which
            // must then be a MonoBehaviour. An exception inside the method is logged with its
            // inner cause, not reported as "cannot", and the frame after still runs.
            if (method.Invoke(target, values) is IEnumerator routine) ((MonoBehaviour)target).StartCoroutine(routine);
        }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
    }

    static string Show(object value)
    {
        if (value is string s) return s;
        if (value is Text text) return text.text;
        // Collections print recursively in brackets, e.g. an int[] {1, 2} as "[1, 2]". Components
        // are excluded, since a Transform is enumerable over its children.
        if (value is IEnumerable list && !(value is Component)) return "[" + string.Join(", ", list.Cast<object>().Select(Show)) + "]";
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    /// <summary>What the screen shows: the open windows, every active text with its object's name, the bear and the
    /// mini-games' items with their screen points.</summary>
    void Screen()
    {
        // Header: scene name and game time to one decimal, e.g. "-- screen: Main, 12.3 s --".
        output.WriteLine("-- screen: " + SceneManager.GetActiveScene().name + ", " + Time.time.ToString("0.0", CultureInfo.InvariantCulture) + " s --");
        GameObject[] live = EngineHost.Objects.Where(g => g.activeInHierarchy).ToArray();
        output.WriteLine("windows: " + string.Join(", ", live.Where(g => g.GetComponent<GUIWindow>() != null).Select(g => g.name)));
        foreach (GameObject g in live)
        {
            // Line breaks in UI texts become " / " so each text stays on one output line; empty
            // texts are skipped.
            foreach (Text text in g.GetComponents<Text>().Where(t => t.text.Length > 0)) output.WriteLine(g.name + ": " + text.text.Replace("\n", " / "));
            foreach (TextMesh text in g.GetComponents<TextMesh>().Where(t => t.text.Length > 0)) output.WriteLine(g.name + ": " + text.text);
        }
        foreach (string label in GUI.Labels) output.WriteLine("label: " + label);
        // ModelController.Instance is set only in a scene with the bear's model. Clothes count as
        // worn when their object is active, and the room is the first active background, or the
        // standard name when none is active.
        if (ModelController.Instance != null)
        {
            Product[] clothes = Windows.GetWindow<WindowClothes>().products, backs = Windows.GetWindow<WindowBackgrounds>().products;
            output.WriteLine("bear: " + ModelController.Instance.animat.currentClip + "; wears: " + string.Join(", ", clothes.Where(p => p.obj.activeSelf).Select(p => p.name))
                + "; room: " + (backs.FirstOrDefault(p => p.obj.activeSelf)?.name ?? "стандартная"));
        }
        Camera camera = Camera.main;
        // The components convert to bool, so an object counts when it has any one of the three
        // item types.
        foreach (GameObject g in live.Where(g => g.GetComponent<SliceItem>() || g.GetComponent<FlyItem>() || g.GetComponent<SpaceItem>()))
        {
            // Screen points are cut to whole pixels (312.7 gives 312). These are the numbers that
            // tap and swipe accept.
            Vector3 p = camera.WorldToScreenPoint(g.transform.position);
            output.WriteLine("item: " + g.name + " at " + (int)p.x + " " + (int)p.y);
        }
    }
}
