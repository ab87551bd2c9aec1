// Keyboard and mouse input for the UI, as the host's commands give it: a line typed, and a
// click on what a text on screen reads.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class UiInput
{
    /// <summary>Types the line on the keyboard and presses Return.</summary>
    public static void Type(string line)
    {
        Engine.Type(line + "\n");
    }

    /// <summary>
    /// Clicks the middle of the text on screen that reads the given words (with the right button when they start
    /// with "right "); false when no text reads them.
    /// </summary>
    public static bool Click(string words)
    {
        var button = 0;
        if (words.StartsWith("right "))
        {
            button = 1;
            words = words.Substring(6).Trim();
        }
        var text = Object.FindObjectsOfType<Text>().LastOrDefault(t => t.isActiveAndEnabled && t.text == words);
        if (text == null)
            return false;
        var rect = text.rectTransform;
        Engine.Click(rect.TransformPoint(rect.rect.center), button);
        return true;
    }
}
