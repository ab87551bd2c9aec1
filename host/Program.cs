// The start: does the engine's part for the game's scripts. It registers a builder for each scene name the game
// loads, loads the first scene, runs the frames and turns the commands it reads on standard input, one a line, into
// device input:
//   wait <seconds>   runs frames for that much game time, 60 a second
//   key <KeyCode>    presses a key (down in one frame, up in the next)
//   tap              touches the middle of the screen (down in one frame, up in the next)
//   look <object>    turns the head (the main camera) toward the named object
//   show             prints the texts on screen now
//   quit             quits; so does the end of the input
//   keys <KeyCode>.. presses the keys together, e.g. keys LeftControl BackQuote
//   type <line>      types the line on the keyboard and presses Return
//   click <text>     clicks the text on screen that reads so (click right <text>: with the right button)
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
    public const float FrameTime = 1f / 60f;

    public static int Main()
    {
        Start();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && Run(line))
        {
        }
        Engine.Quit();
        return 0;
    }

    /// <summary>Registers the scene builders and loads the first scene.</summary>
    public static void Start()
    {
        Scenes.Register();
        Engine.LoadScene(Scenes.First);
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
                if (Enum.TryParse(argument, out key) && Enum.IsDefined(typeof(KeyCode), key))
                {
                    Engine.PressKey(key);
                    Frames(2);
                }
                else
                    Console.WriteLine("key: no such key: " + argument);
                break;
            case "tap":
                Engine.Tap(new Vector2(Screen.width / 2f, Screen.height / 2f));
                Frames(2);
                break;
            case "look":
                Look(argument);
                break;
            case "show":
                foreach (var text in Object.FindObjectsOfType<UnityEngine.UI.Text>())
                    if (text.isActiveAndEnabled && !string.IsNullOrEmpty(text.text))
                        Console.WriteLine("  " + text.text);
                break;
            case "quit":
                return false;
            case "keys":
                if (UiInput.Keys(argument))
                    Frames(2);
                else
                    Console.WriteLine("keys: not keys: " + argument);
                break;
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

    static void Look(string name)
    {
        var target = GameObject.Find(name);
        var head = Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.gameObject.tag == "MainCamera");
        if (target == null)
            Console.WriteLine("look: no object named " + name);
        else if (head == null)
            Console.WriteLine("look: no camera");
        else
            head.LookAt(target.transform);
    }
}
