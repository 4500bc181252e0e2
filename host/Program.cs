// The start: plays the scene loader's part. It creates the first scene's starting objects, runs frames at 60 per
// second of game time (paced to the wall clock, as some of the game's waits read it), and hands in the commands
// read from standard input: wait S, tap X Y, swipe X1 Y1 X2 Y2, key NAME, pause true|false, scroll PATH X,
// click PATH METHOD [ARG], screen, quit.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class GameHost
{
    public const float kFrameTime = 1f / 60f;
    const int kSwipeFrames = 6;
    const int kTapHoldFrames = 4;

    static Stopwatch s_clock;
    static long s_frames;

    /// <summary>Paces frames to the wall clock (the host does; tests step unpaced).</summary>
    public static bool Paced;

    const int kPointCount = 10;
    const float kPointRadius = 2.5f;
    const float kBallSide = 1.5f;

    /// <summary>A fresh engine with the first scene's starting objects, and the part of the scene the code
    /// relies on and never looks up: the counted children, the ball's collider and the boost toggles.</summary>
    public static void Start()
    {
        PlayerLoop.Reset();
        GameLoader.Boot();

        GameObject logo = new GameObject("LogoScene");
        GUITexture splash = logo.AddComponent<GUITexture>();
        splash.texture = Resources.Load<Texture2D>("logo");
        splash.pixelInset = new Rect(-splash.texture.width / 2f, -splash.texture.height / 2f, splash.texture.width, splash.texture.height);
        logo.AddComponent<PelbeLor.Library.SceneSplash>();

        GameObject opening = Inactive("IntroScene/opening");
        opening.AddComponent<GUITexture>().texture = Resources.Load<Texture2D>("opening");
        opening.AddComponent<Opening>();
        Inactive("LoadingScene/LoadingSet").AddComponent<GameLoader>();
        Inactive("LoadingScene/Canvas");

        // the character's dodge points 0-9 around it, each with its trigger collider
        GameObject point = GameObject.Find("GameWorld/Character/Point");
        for (int i = 0; i < kPointCount; i++)
        {
            float angle = i * 2 * (float)Math.PI / kPointCount;
            Child(point, i.ToString(), new Vector3((float)Math.Cos(angle) * kPointRadius, (float)Math.Sin(angle) * kPointRadius, 0)).AddComponent<CircleCollider2D>();
        }
        point.complete = true;
        // the ball the character dodges one-hand attacks with, at its side, with its trigger collider
        GameObject ball = GameObject.Find("GameWorld/Character/Ball/Ball");
        ball.transform.localPosition = new Vector3(kBallSide, 0, 0);
        ball.AddComponent<CircleCollider2D>();

        // the boost toggles, off: a click shows or hides the boost's "on" picture
        foreach (string boost in new[] { "ScoreSet", "TimeSet", "ShieldSet" })
        {
            GameObject toggle = GameObject.Find("PopUp UI/UIBoost/BackPanel/BoostPanel/" + boost + "/Toggle");
            GameObject on = Child(toggle, "BtClicked", Vector3.zero);
            on.SetActive(false);
            toggle.AddComponent<Toggle>().onValueChanged.AddListener(on.SetActive);
        }

        // the item, outfit and mask lists tell their screens where they are scrolled to
        foreach (string list in new[] { "PopUp UI/UIItemPanel/PanelBack/PanelItem", "PopUp UI/UIOutfit/PanelBack/PanelModel", "PopUp UI/UIFriendBear/IconPanel/PanelModel" })
        {
            GameObject screen = GameObject.Find(list.Substring(0, list.IndexOf('/', "PopUp UI/".Length)));
            GameObject.Find(list).AddComponent<ScrollRect>().onValueChanged.AddListener(v => screen.SendMessage("OnScrollValueChanged", v));
        }

        // the continue price, found by its name alone
        GameObject.Find("PopUp UI/UIPopUpContinue/BtContinueCoins/Price");

        GameObject count = GameObject.Find("Main UI/UIEffect/Count/fx_count");
        foreach (string name in new[] { "count_bg", "count_1", "count_2", "count_3" }) Child(count, name, Vector3.zero);
        count.complete = true;
    }

    static GameObject Inactive(string path)
    {
        GameObject go = GameObject.Find(path);
        go.SetActive(false);
        return go;
    }

    static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    public static void Frame()
    {
        if (Paced)
        {
            if (s_clock == null) s_clock = Stopwatch.StartNew();
            double due = s_frames * kFrameTime - s_clock.Elapsed.TotalSeconds;
            if (due > 0) Thread.Sleep(TimeSpan.FromSeconds(due));
            s_frames++;
        }
        PlayerLoop.Frame(kFrameTime);
    }

    public static void Wait(float seconds)
    {
        int frames = (int)Math.Round(seconds / kFrameTime);
        for (int i = 0; i < frames && !Application.quitRequested; i++) Frame();
    }

    public static void Tap(float x, float y)
    {
        Vector2 p = new Vector2(x, y);
        Input.SetPointer(true, p, TouchPhase.Began);
        Frame();
        for (int i = 0; i < kTapHoldFrames; i++)
        {
            Input.SetPointer(true, p, TouchPhase.Stationary);
            Frame();
        }
        Input.SetPointer(false, p, TouchPhase.Ended);
        Frame();
    }

    public static void Swipe(float x1, float y1, float x2, float y2)
    {
        Input.SetPointer(true, new Vector2(x1, y1), TouchPhase.Began);
        Frame();
        for (int i = 1; i <= kSwipeFrames; i++)
        {
            float t = (float)i / kSwipeFrames;
            Input.SetPointer(true, new Vector2(x1 + (x2 - x1) * t, y1 + (y2 - y1) * t), TouchPhase.Moved);
            Frame();
        }
        Input.SetPointer(false, new Vector2(x2, y2), TouchPhase.Ended);
        Frame();
    }

    /// <summary>A key down for one frame (the phone's back key is Escape).</summary>
    public static void Key(KeyCode key)
    {
        Input.PressKey(key);
        Frame();
    }

    /// <summary>The app goes to the background (true) or comes back (false), told to the active objects as the engine does.</summary>
    public static void Pause(bool paused)
    {
        PlayerLoop.Broadcast("OnApplicationPause", paused);
        Frame();
    }

    /// <summary>The scroll list at path dragged to horizontal position x (0 to 1); it tells its listeners.</summary>
    public static void Scroll(string path, float x)
    {
        GameObject target = Existing(path);
        ScrollRect list = target == null ? null : target.GetComponents<ScrollRect>().FirstOrDefault();
        if (list == null) throw new ArgumentException("no active scroll list at " + path);
        list.horizontalNormalizedPosition = x;
        Frame();
    }

    /// <summary>What a wired button does: SendMessage to the active object at path (a path may hold spaces), which a
    /// button only reaches on the screens, under Main UI or PopUp UI.</summary>
    public static void Click(string path, string method, string arg)
    {
        GameObject target = path.StartsWith("Main UI/") || path.StartsWith("PopUp UI/") ? Existing(path) : null;
        if (target == null) throw new ArgumentException("no active screen object at " + path);
        if (arg == null) target.SendMessage(method);
        else target.SendMessage(method, arg);
        Frame();
    }

    /// <summary>The active object at path, found without creating anything.</summary>
    public static GameObject Existing(string path)
    {
        string[] names = path.Split('/');
        Transform found = null;
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
            if (root.name == names[0] && root.activeInHierarchy) found = root.transform;
        for (int i = 1; i < names.Length && found != null; i++)
        {
            Transform parent = found;
            found = null;
            foreach (Transform child in parent)
                if (child.name == names[i] && child.gameObject.activeInHierarchy) found = child;
        }
        return found == null ? null : found.gameObject;
    }

    /// <summary>click PATH METHOD [ARG]: the longest leading words that name an active object make the path.</summary>
    static void Click(string[] w)
    {
        for (int k = w.Length - 2; k >= 1; k--)
        {
            string path = string.Join(" ", w, 1, k);
            if (Existing(path) == null) continue;
            Click(path, w[k + 1], k + 2 < w.Length ? string.Join(" ", w, k + 2, w.Length - k - 2) : null);
            return;
        }
        throw new ArgumentException("no active screen object at " + string.Join(" ", w, 1, w.Length - 1));
    }

    /// <summary>scroll PATH X: the words before the last make the path.</summary>
    static void Scroll(string[] w)
    {
        Scroll(string.Join(" ", w, 1, w.Length - 2), F(w[w.Length - 1]));
    }

    /// <summary>One line for each active Text, Image, RawImage, SpriteRenderer or GUITexture: its path, then its text or
    /// picture (a sprite in the world also with its screen pixel, to aim a swipe at); and one for each playing sound:
    /// its audio source's path, then its clip.</summary>
    public static string Screen()
    {
        StringBuilder sb = new StringBuilder();
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
            Describe(root.transform, root.name, sb);
        return sb.ToString();
    }

    static void Describe(Transform t, string path, StringBuilder sb)
    {
        if (!t.gameObject.activeInHierarchy) return;
        foreach (Component c in t.GetComponents<Component>())
        {
            string shown = null;
            if (c is Text && ((Text)c).enabled) shown = "\"" + ((Text)c).text.Replace("\n", "\\n") + "\"";
            else if (c is Image && ((Image)c).enabled) shown = "[" + Name(((Image)c).sprite) + "]";
            else if (c is RawImage && ((RawImage)c).enabled) shown = "[" + Name(((RawImage)c).texture) + "]";
            else if (c is SpriteRenderer && ((SpriteRenderer)c).enabled) shown = "[" + Name(((SpriteRenderer)c).sprite) + "] at " + Pixel(c.transform.position);
            else if (c is GUITexture && ((GUITexture)c).enabled) shown = "[" + Name(((GUITexture)c).texture) + "]";
            else if (c is AudioSource && ((AudioSource)c).isPlaying) shown = "sound [" + Name(((AudioSource)c).clip) + "]";
            if (shown != null) sb.Append(path).Append(' ').Append(shown).Append('\n');
        }
        foreach (Transform child in t) Describe(child, path + "/" + child.name, sb);
    }

    static string Pixel(Vector3 world)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(world);
        return Mathf.RoundToInt(p.x) + "," + Mathf.RoundToInt(p.y);
    }

    static string Name(UnityEngine.Object o) { return o == null ? "none" : o.name; }

    /// <summary>Runs the commands; between them, and while no input comes, frames go on until quit or the end of input.</summary>
    public static void Run(TextReader input, TextWriter output)
    {
        BlockingCollection<string> lines = new BlockingCollection<string>();
        Thread reader = new Thread(() =>
        {
            string l;
            while ((l = input.ReadLine()) != null) lines.Add(l);
            lines.CompleteAdding();
        });
        reader.IsBackground = true;
        reader.Start();
        while (!Application.quitRequested && !lines.IsCompleted)
        {
            string line;
            if (lines.TryTake(out line)) Execute(line, output);
            else Frame();
        }
        if (!Application.quitRequested) Application.Quit();
    }

    public static void Execute(string line, TextWriter output)
    {
        string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        try
        {
            switch (w[0])
            {
                case "wait": Wait(F(w[1])); break;
                case "tap": Tap(F(w[1]), F(w[2])); break;
                case "swipe": Swipe(F(w[1]), F(w[2]), F(w[3]), F(w[4])); break;
                case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); break;
                case "pause": Pause(bool.Parse(w[1])); break;
                case "scroll": Scroll(w); break;
                case "click": Click(w); break;
                case "screen": output.Write(Screen()); output.WriteLine("--"); break;
                case "quit": Application.Quit(); break;
                default: output.WriteLine("unknown command: " + w[0]); break;
            }
        }
        catch (IndexOutOfRangeException) { output.WriteLine("missing argument: " + line); }
        catch (FormatException) { output.WriteLine("bad value: " + line); }
        catch (ArgumentException e) { output.WriteLine(e.Message); }
    }

    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    public static void Main()
    {
        Paced = true;
        Start();
        Run(Console.In, Console.Out);
    }
}
