/*
 * Drives the debug menu as a player would: it finds shown texts, clicks them, types lines and
 * presses keys, then reads the console's output text. The tests cover opening the menu and its
 * panels by button and by keys, running typed console commands with parsed arguments and their
 * history, printing the object hierarchy, and a menu subclass whose tagged methods become
 * commands.
 */
using System.Linq;
using DALVERO.Core.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class DebugMenuTests
{
    public DebugMenuTests()
    {
        Engine.Reset();
        new GameObject("EventSystem").AddComponent<EventSystem>();
    }

    static string[] Shown()
    {
        return Object.FindObjectsOfType<Text>().Where(t => t.isActiveAndEnabled && t.text != "").Select(t => t.text).ToArray();
    }

    static void Frames(int count = 3)
    {
        for (var i = 0; i < count; i++)
            Engine.Frame();
    }

    static void Click(string text)
    {
        // Three frames after each click let the menu react before the next check.
        Assert.True(UiInput.Click(text), "no text on screen reads " + text);
        Frames();
    }

    static void Type(string line)
    {
        UiInput.Type(line);
        Frames(2);
    }

    static string Console()
    {
        // The console's output is told apart from the other texts by its name and its lower-left
        // alignment.
        return DebugMenu_Panel_Console.instance.GetComponentsInChildren<Text>().First(t => t.name == "text" && t.alignment == TextAnchor.LowerLeft).text;
    }

    [Fact]
    public void TheStartMakesTheMenuWhoseButtonAndKeysOpenItsPanels()
    {
        LevelLogic.InitializeSystem();
        var said = false;
        DebugMenu.instance.AddButtonFunction("Say hi", () => said = true);
        Engine.Frame(0.25f);
        // Frame(0.25f) is one frame of a quarter second, so the counter shows 1 / 0.25 = 4 frames
        // per second, above the version line.
        Assert.Contains("FPS: 4\nv1.0.0", Shown());

        Click("DebugMenu");
        var options = Shown().SkipWhile(t => t != "Back").Skip(1).ToArray();
        Assert.Equal(new[] { "Version: (1.0.0), Mode: (Release)", "Toggle stats display", "Toggle debug menu", "Console (Ctrl + ~)", "Say hi" }, options);
        Click("Say hi");
        Assert.True(said);
        Click("Toggle stats display");
        Assert.DoesNotContain(Shown(), t => t.StartsWith("FPS"));

        // The backquote key closes the open menu; a second press opens it again.
        Engine.PressKey(KeyCode.BackQuote);
        Frames();
        Assert.DoesNotContain("Back", Shown());
        Engine.PressKey(KeyCode.BackQuote);
        Frames();
        Assert.Contains("Say hi", Shown());
        Click("Back");
        Assert.DoesNotContain("Say hi", Shown());

        // Backquote with right Alt opens the console, whose output shows the command list; with
        // left Control it closes it again.
        Program.Run("key RightAlt BackQuote");
        Assert.Contains("Command list", Console());
        Program.Run("key LeftControl BackQuote");
        Assert.Null(DebugMenu_Panel_Console.instance);
        Click("DebugMenu");
        Click("Console (Ctrl + ~)");
        Assert.NotNull(DebugMenu_Panel_Console.instance);
    }

    [Fact]
    public void TheConsoleRunsTypedCommandsWithTheirArgumentsAndKeepsTheirHistory()
    {
        LevelLogic.InitializeSystem();
        // The last type argument is the command's return type; the five before it are parsed from
        // the typed words in order.
        DebugMenu.instance.AddConsoleCommand<int, float, string, bool, double, string>("mix",
            (i, f, s, b, d) => i + "|" + f + "|" + s + "|" + b + "|" + d);
        Program.Run("key LeftControl BackQuote");

        Type("mix 2 1.5 word false 0.25");
        Assert.Contains(">2|1.5|word|False|0.25<", Console());
        Type("help");
        Assert.Contains(">mix</color> ( <color=#FFBF80FF>Int32</color>, <color=#FFBF80FF>Single</color>", Console());
        Type("time_scale 0.5");
        Assert.Equal(0.5f, Time.timeScale);
        Type("nothing 1");
        Assert.Contains("<color=#FF4040FF>Unknown command \"nothing\"</color>", Console());
        Type("mix x 1 a b 2");
        // The error names the first argument that fails, the Int32 read from "x".
        Assert.Contains("<color=#FF4040FF>Could not parse argument of type (Int32) from string \"x\"</color>", Console());

        Engine.PressKey(KeyCode.UpArrow);
        Frames();
        Engine.PressKey(KeyCode.UpArrow);
        Frames();
        var field = DebugMenu_Panel_Console.instance.GetComponentInChildren<InputField>();
        // The first Up arrow recalls the newest line and the second reaches "nothing 1", typed
        // just before it; Down steps back to "mix x 1 a b 2".
        Assert.Equal("nothing 1", field.text);
        Engine.PressKey(KeyCode.DownArrow);
        Frames();
        Assert.Equal("mix x 1 a b 2", field.text);

        var console = DebugMenu_Panel_Console.instance.GetComponentsInChildren<Text>().First(t => t.alignment == TextAnchor.LowerLeft);
        Click("+");
        // Each + or - changes the font size by one: 15 after one +, 13 after two -.
        Assert.Equal(15, console.fontSize);
        Click("-");
        Click("-");
        Assert.Equal(13, console.fontSize);
        var view = (RectTransform)console.transform.parent.parent;
        Click("V");
        Assert.Equal(new Vector2(1, 0.5f), view.anchorMax);
        Click("right V");
        Click("right V");
        Assert.Equal(new Vector2(0.5f, 0.5f), view.anchorMax);

        Type("clear");
        Assert.DoesNotContain("mix", Console());
    }

    [Fact]
    public void PrintHierarchyShowsEachObjectOnceUnderItsParent()
    {
        var grandchild = new GameObject("Grandchild");
        var child = new GameObject("Child");
        grandchild.transform.SetParent(child.transform);
        child.transform.SetParent(new GameObject("Root").transform);
        LevelLogic.InitializeSystem();
        Program.Run("key LeftControl BackQuote");

        Type("print_hierarchy 2 Transform");
        // Depth 2 shows all three levels, each indented four spaces more than its parent.
        Assert.Contains("\nRoot\n    Child\n        Grandchild\n", Console());
        // Splitting on the name gives two parts only when Grandchild appears once.
        Assert.Equal(2, Console().Split("Grandchild").Length);
    }

    /// <summary>A game's own menu: the tagged methods of the assembly that starts it become commands.</summary>
    class GameMenu : DebugMenu
    {
        public static GameMenu Start()
        {
            var canvas = new GameObject("Canvas").AddComponent<Canvas>();
            var menu = new GameObject("GameMenu").AddComponent<GameMenu>();
            DALVERO.Core.Util.ResetAnchors(menu.gameObject.AddComponent<RectTransform>(), canvas.transform, DALVERO.Core.Util.AnchorPreset.FullStretchXY);
            menu._Initialize(canvas, null);
            instance = menu;
            return menu;
        }
    }

    /// <summary>
    /// The command takes the name given in the tag, not the method's name.
    /// </summary>
    [DebugMenu_ConsoleFunction("ghosts")]
    static string CountGhosts()
    {
        return "3 ghosts";
    }

    [Fact]
    public void TaggedMethodsBecomeCommandsAndArgumentsFollowTheParsingRules()
    {
        var menu = GameMenu.Start();
        menu.AddConsoleCommand<int, bool, bool, string>("rules", (i, yes, no) => i + " " + yes + " " + no);
        menu.AddConsoleCommand<int, int[], string>("sum", (first, rest) => (first + rest.Sum()).ToString());
        menu.AddConsoleCommand<string, string[], string>("join", (glue, rest) => string.Join(glue, rest));
        Program.Run("key LeftControl BackQuote");

        Type("ghosts");
        Assert.Contains(">3 ghosts<", Console());
        Type("rules 2.9 maybe 0");
        // 2.9 is read as the int 2, "maybe" as true and "0" as false.
        Assert.Contains(">2 True False<", Console());
        Type("sum 1 2 3");
        // An array parameter takes all remaining words: 1 + (2 + 3) = 6.
        Assert.Contains(">6<", Console());
        Type("join - a b");
        Assert.Contains(">a-b<", Console());
        Type("rules 1");
        Assert.Contains(">Argument count mismatch<", Console());
        Type("Rules 1 2 3");
        // Command names are matched case-sensitively.
        Assert.Contains("Unknown command \"Rules\"", Console());
    }
}
