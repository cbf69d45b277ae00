// The example's console program, doing Unity's part: it loads scene 0, runs the frames and turns typed
// commands (keys, taps, swipes, clicks, ads, dialogs, console lines) into the player's input.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Heyzap;
using Opencoding.CommandHandlerSystem;
using Tetris;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    /// <summary>
    /// Options --prefs FILE and --test-build, then one command a line until EOF or quit
    /// </summary>
    public static void Main(string[] args)
    {
        int prefs = Array.IndexOf(args, "--prefs") + 1;
        PlayerPrefs.UseFile(prefs > 0 && prefs < args.Length ? args[prefs] : null);
        Host.Launch(args.Contains("--test-build"));
        string line;
        while (!Host.Quit && (line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected)
            {
                Console.WriteLine("> " + line);
            }
            Host.Execute(line);
        }
    }
}

/// <summary>
/// The command interpreter the program and the tests share
/// </summary>
public static class Host
{
    private const string Usage = "commands: left right down tap | swipe left|right|down PIXELS | click NAME | type NAME TEXT"
        + " | dialog yes|no | ad watch|close | console LINE | wait SECONDS | screen | quit";

    private static readonly Vector3 Centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
    private static readonly Vector3[] Directions = { new Vector3(-1f, 0f, 0f), new Vector3(1f, 0f, 0f), new Vector3(0f, -1f, 0f) };
    private static readonly string[] Panels = { "SpinnerPanel", "RatePanel", "CrystalPanel", "DebugPanel", "NoResult", "NotReady" };

    public static bool Quit { get; private set; }

    /// <summary>
    /// A new launch (PlayerPrefs kept): beforeStart sets the device up (e.g. an owned product), then scene 0
    /// is built and runs 2 s of frames (Unity's start)
    /// </summary>
    public static void Launch(bool testBuild, Action beforeStart = null)
    {
        EngineLoop.Restart();
        beforeStart?.Invoke();
        Quit = false;
        Scene.TestBuild = testBuild;
        EngineLoop.RegisterScene(0, Scene.Build);
        SceneManager.LoadScene(0);
        EngineLoop.Run(2f);
    }

    /// <summary>
    /// Runs one command line; every command runs at least one frame
    /// </summary>
    public static void Execute(string line)
    {
        string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
        {
            return;
        }
        string rest = line.Trim().Substring(w[0].Length).Trim();
        float n = 0f;
        bool number = w.Length > 1 && float.TryParse(w[w.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out n) && n >= 0f;
        int dir = w.Length == 3 ? Array.IndexOf(new[] { "left", "right", "down" }, w[1]) : -1;
        bool yes = w.Length == 2 && (w[1] == "yes" || w[1] == "watch");
        bool no = w.Length == 2 && (w[1] == "no" || w[1] == "close");
        try
        {
            switch (w[0])
            {
                case "left": Input.PressKey(KeyCode.LeftArrow); break;
                case "right": Input.PressKey(KeyCode.RightArrow); break;
                case "down": Input.PressKey(KeyCode.DownArrow); break;
                case "tap": Swipe(Vector3.zero, 0f); break;
                case "swipe" when dir >= 0 && number: Swipe(Directions[dir], n); break;
                case "click" when w.Length == 2: Use(w[1], null); break;
                case "type" when w.Length > 2: Use(w[1], rest.Substring(w[1].Length).Trim()); break;
                case "dialog" when yes || no:
                    Say(AndroidDialog.Current == null, "no dialog open");
                    AndroidDialog.Current?.Answer(yes ? AndroidDialogResult.YES : AndroidDialogResult.NO);
                    break;
                case "ad" when yes || no:
                    Say(HeyzapAds.AdOnScreen == null, "no ad on screen");
                    HeyzapAds.EndAd(yes);
                    break;
                case "console" when rest.Length > 0: CommandHandlers.Execute(rest); break;
                case "wait" when w.Length == 2 && number: EngineLoop.Run(n); return;
                case "screen": Print(); break;
                case "quit": Quit = true; break;
                default: Console.WriteLine(Usage); return;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("Error: " + e.GetType().Name + ": " + e.Message);
        }
        EngineLoop.Frame();
    }

    private static void Say(bool condition, string text)
    {
        if (condition)
        {
            Console.WriteLine(text);
        }
    }

    /// <summary>
    /// Press at the screen centre, move about 20 px a frame while held, release (the next frame); no move is a tap
    /// </summary>
    private static void Swipe(Vector3 direction, float pixels)
    {
        Input.SetMouse(Centre, true);
        EngineLoop.Frame();
        for (int i = 1, steps = (int)Math.Ceiling(pixels / 20f); i <= steps; i++)
        {
            Input.SetMouse(Centre + direction * (pixels * i / steps), true);
            EngineLoop.Frame();
        }
        Input.SetMouse(Centre + direction * pixels, false);
    }

    /// <summary>
    /// Clicks an active button or toggle shown on screen (text null), or gives such an input the text and submits it
    /// </summary>
    private static void Use(string name, string text)
    {
        Component c = EngineLoop.Objects.Where(o => o.name == name && o.activeInHierarchy && Shown(o.transform)).Select(o => text != null
            ? o.GetComponent<UIInput>() : (Component)o.GetComponent<UIButton>() ?? o.GetComponent<UIToggle>()).FirstOrDefault(k => k != null);
        Say(c == null, "no active " + (text == null ? "button or toggle" : "input") + " named " + name);
        if (c is UIInput input)
        {
            input.value = text;
            input.Submit();
        }
        (c as UIButton)?.OnClick();
        (c as UIToggle)?.OnClick();
    }

    /// <summary>
    /// The field (top row first, the falling block in brackets), the numbers, the screen and what is open
    /// </summary>
    private static void Print()
    {
        WorldManager world = WorldManager.Instance;
        WorldManager.Block[,] blocks = (WorldManager.Block[,])Field(world, "_blocks");
        WorldManager.Block main = world.MainBlock;
        for (int row = blocks.GetLength(0) - 1; row >= 0; row--)
        {
            string cells = string.Empty;
            for (int column = 0; column < blocks.GetLength(1); column++)
            {
                int value = blocks[row, column]._value;
                bool falling = main._transform.gameObject.activeSelf && main._yPos == row && main._xPos == column;
                cells += (falling ? "[" + (1 << main._value) + "]" : value == 0 ? "." : (1 << value).ToString()).PadLeft(7);
            }
            Console.WriteLine(cells);
        }
        UIPanel screen = ((UIPanel[])Field(GUIAnimator.Instance, "_screens")).FirstOrDefault(p => p.alpha >= 1f);
        GameObject[] shown = EngineLoop.Objects.Where(o => o.activeInHierarchy && Shown(o.transform)).ToArray();
        Console.WriteLine("score {0}  best {1}  coins {2}  speed {3}  skin {4}  state {5}  screen {6}  sound {7}",
            GUIController.Instance.Score, SavingData.GetData("BestScore"), SavingData.GetData("Coins"), Field(world, "_speed"),
            world.SkinName, GameController.Instance.GameState, screen == null ? "none" : screen.name, SoundController.Instance.SoundEnabled ? "on" : "off");
        Console.WriteLine("open: {0}  ad: {1}  banner: {2}", string.Join(" ", shown.Select(o => o.name).Where(Panels.Contains).DefaultIfEmpty("-")),
            HeyzapAds.AdOnScreen ?? "-", HZBannerAd.IsShowing ? "on" : "-");
        Say(AndroidDialog.Current != null, "dialog: " + AndroidDialog.Current?.title + " - " + AndroidDialog.Current?.message + " (yes/no)");
        UILabel hint = shown.Where(o => o.name == "Hint").Select(o => o.GetComponent<UILabel>()).FirstOrDefault();
        Say(hint != null && !string.IsNullOrEmpty(hint.text), "hint: " + hint?.text);
        Console.WriteLine("buttons: " + string.Join(" ", shown.Select(Describe).Where(d => d != null)));
    }

    private static object Field(object target, string name)
    {
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    /// <summary>
    /// Seen on screen: no panel or widget up the tree at alpha 0, no zero scale
    /// </summary>
    private static bool Shown(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            if ((t.GetComponent<UIPanel>()?.alpha ?? 1f) <= 0f || (t.GetComponent<UIWidget>()?.alpha ?? 1f) <= 0f || t.localScale.x == 0f)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// A wired button (with its label's text), a toggle (* when on), an input (= its value)
    /// </summary>
    private static string Describe(GameObject o)
    {
        UIButton button = o.GetComponent<UIButton>();
        UIToggle toggle = o.GetComponent<UIToggle>();
        UIInput input = o.GetComponent<UIInput>();
        string label = o.transform.childCount > 0 ? o.transform.GetChild(0).GetComponent<UILabel>()?.text : null;
        return input != null ? o.name + "=" + input.value : toggle != null ? o.name + (toggle.value ? "*" : string.Empty)
            : button == null || button.onClick.Count == 0 ? null : string.IsNullOrEmpty(label) ? o.name : o.name + "(" + label + ")";
    }
}
