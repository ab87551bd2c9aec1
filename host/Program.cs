// The start: does the engine's part for the game's scripts. It registers a builder for each scene name the game
// loads, loads the first scene, runs the frames and turns the commands it reads on standard input, one a line, into
// device input:
//   wait <seconds>   runs frames for that much game time, 60 a second
//   key <KeyCode>... presses keys together (down in one frame, up in the next), e.g. key LeftControl BackQuote
//   tap [object]     touches the middle of the screen, or the named object where it shows on screen (down in one
//                    frame, up in the next)
//   look <object>    turns the head (the main camera) toward the named object
//   controller connect | press <button>... | stick <x> <y>
//                    the headset's controller: pairs it, presses buttons together (circle, Trigger2), holds the
//                    joystick (each axis -1 to 1)
//   drag <dx> <dy>   draws a finger across the screen from its middle by dx, dy pixels in half a second
//   hold <object> <seconds>  holds a finger on the named object where it shows on screen, then lifts it
//   where            prints the player's node and room in the house, and where the head is and faces
//   show             prints the texts on screen now
//   quit             quits; so does the end of the input
//   type <line>      types the line on the keyboard and presses Return
//   click <text>     clicks the text on screen that reads so (click right <text>: with the right button)
// Start options: --split-obb makes the build one whose content comes in an expansion file (read from the folder that
// the GAME_EXPANSION_DIR environment variable names).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
    public const float FrameTime = 1f / 60f;

    public static int Main(string[] args)
    {
        Start(args);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && Run(line))
        {
        }
        Engine.Quit();
        return 0;
    }

    /// <summary>Registers the scene builders, applies the start options and loads the first scene.</summary>
    public static void Start(params string[] args)
    {
        Scenes.Register();
        if (args.Contains("--split-obb"))
            DALVERO.Core.GeneratedBuildData.instance.androidData.isSplitToObb = true;
        Engine.SetGyroAttitude(Quaternion.Euler(90, 0, 0)); // the phone held upright, as in the headset
        Engine.LoadScene(Scenes.First);
        Engine.Frame(FrameTime);
    }

    /// <summary>Carries out one command; false once the program is to quit.</summary>
    public static bool Run(string line)
    {
        var words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return true;
        var argument = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "wait":
                float seconds;
                if (float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    Wait(seconds);
                else
                    Console.WriteLine("wait: not a number of seconds: " + argument);
                break;
            case "key":
                KeyCode key;
                var names = argument.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                var bad = names.FirstOrDefault(n => !Enum.TryParse(n, out key) || !Enum.IsDefined(typeof(KeyCode), key));
                if (names.Length == 0 || bad != null)
                    Console.WriteLine("key: no such key: " + (bad ?? argument));
                else
                {
                    foreach (var n in names)
                        Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), n));
                    Frames(2);
                }
                break;
            case "tap":
                Tap(argument);
                break;
            case "look":
                Look(argument);
                break;
            case "controller":
                Controller(argument);
                break;
            case "drag":
                House.Drag(argument);
                break;
            case "hold":
                House.Hold(argument);
                break;
            case "where":
                House.Where();
                break;
            case "show":
                foreach (var text in Object.FindObjectsOfType<UnityEngine.UI.Text>())
                    if (text.isActiveAndEnabled && !string.IsNullOrEmpty(text.text))
                        Console.WriteLine("  " + text.name + ": " + text.text);
                foreach (var text in Object.FindObjectsOfType<TextMesh>())
                    if (!string.IsNullOrEmpty(text.text))
                        Console.WriteLine("  " + text.name + ": " + text.text);
                break;
            case "quit":
                return false;
            case "type":
                UiInput.Type(argument);
                Frames(2);
                break;
            case "click":
                if (UiInput.Click(argument))
                    Frames(2);
                else
                    Console.WriteLine("click: no text on screen reads " + argument);
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
        return !Engine.QuitRequested;
    }

    public static void Wait(float seconds)
    {
        Frames((int)Math.Round(seconds / FrameTime));
    }

    static void Frames(int count)
    {
        for (var i = 0; i < count && !Engine.QuitRequested; i++)
            Engine.Frame(FrameTime);
    }

    /// <summary>A touch at the middle of the screen, or where the named object shows on screen.</summary>
    static void Tap(string name)
    {
        var point = new Vector2(Screen.width / 2f, Screen.height / 2f);
        if (name != "")
        {
            var target = GameObject.Find(name);
            if (target == null)
            {
                Console.WriteLine("tap: no object named " + name);
                return;
            }
            point = OnScreen(target);
        }
        Engine.Tap(point);
        Frames(2);
    }

    /// <summary>Where the object shows on screen: a UI rectangle's middle, else the world position seen by the main camera.</summary>
    public static Vector2 OnScreen(GameObject target)
    {
        var rect = target.transform as RectTransform;
        if (rect != null)
            return rect.TransformPoint(rect.rect.center);
        return Camera.main != null ? (Vector2)Camera.main.WorldToScreenPoint(target.transform.position)
            : new Vector2(Screen.width / 2f, Screen.height / 2f);
    }

    static void Look(string name)
    {
        var target = GameObject.Find(name);
        var head = Camera.main != null ? Camera.main.transform : null;
        if (target == null)
            Console.WriteLine("look: no object named " + name);
        else if (head == null)
            Console.WriteLine("look: no camera");
        else
            House.Look(head, target.transform);
    }

    /// <summary>The headset's controller: pairs it, presses buttons together (over two frames), holds the joystick.</summary>
    static void Controller(string argument)
    {
        var words = argument.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        var controller = Merge.MSDK.Instance.GetController(0);
        float x, y;
        if (argument == "connect")
            Merge.MSDK.Instance.ConnectController();
        else if (words.Length > 1 && words[0] == "press")
        {
            foreach (var button in words.Skip(1))
                controller.Press(button);
            Frames(2);
        }
        else if (words.Length == 3 && words[0] == "stick" &&
                 float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x) &&
                 float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
        {
            controller.controllerJoystickX = x;
            controller.controllerJoystickY = y;
        }
        else
            Console.WriteLine("controller: connect, press <button>..., or stick <x> <y>");
    }
}
