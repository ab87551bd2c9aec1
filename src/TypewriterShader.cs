using System.Collections.Generic;
using DALVERO.Core.UI;
using UnityEngine;

/// <summary>
/// Types a text into the UIText on the same object one character at a time. The text may carry trigger tags,
/// "&lt;trigger=name&gt;", which are not shown: when the typing reaches one, the observer is told its name. Other
/// markup ("&lt;b&gt;", "&lt;style=...&gt;") appears whole, in one step.
/// </summary>
public class TypewriterShader : MonoBehaviour
{
    public enum WriterState { Idle, InProgress, Finished }

    const string triggerStartTag = "<trigger=";

    public float timeBetweenCharacters = 0.05f;

    public WriterState State { get; private set; }

    UIText uiText;
    ITypewriterObserver observer;
    /// <summary>
    /// The text without its trigger tags.
    /// </summary>
    string display = string.Empty;
    /// <summary>
    /// Each trigger's name and the number of characters of display typed before it.
    /// </summary>
    List<KeyValuePair<int, string>> triggers = new List<KeyValuePair<int, string>>();
    int shown;
    int nextTrigger;
    float timer;

    void Awake()
    {
        uiText = GetComponent<UIText>();
    }

    /// <summary>
    /// Clears the UIText and starts typing the text; the observer, if any, hears of its triggers.
    /// </summary>
    public void BeginDisplayMode(string text, ITypewriterObserver observer = null)
    {
        if (uiText == null)
        {
            uiText = GetComponent<UIText>();
        }
        this.observer = observer;
        Parse(text ?? string.Empty);
        shown = 0;
        nextTrigger = 0;
        timer = 0f;
        uiText.text = string.Empty;
        State = WriterState.InProgress;
        ReportTriggers();
        if (display.Length == 0 || timeBetweenCharacters <= 0f)
        {
            FinishImmediate();
        }
    }

    /// <summary>
    /// Shows the rest of the text at once, reporting the triggers not reached yet.
    /// </summary>
    public void FinishImmediate()
    {
        if (State != WriterState.InProgress)
        {
            return;
        }
        shown = display.Length;
        uiText.text = display;
        State = WriterState.Finished;
        ReportTriggers();
    }

    void Update()
    {
        if (State != WriterState.InProgress)
        {
            return;
        }
        timer += Time.deltaTime;
        int before = shown;
        while (timer >= timeBetweenCharacters && shown < display.Length)
        {
            timer -= timeBetweenCharacters;
            Step();
        }
        if (shown >= display.Length)
        {
            FinishImmediate();
        }
        else if (shown != before)
        {
            uiText.text = display.Substring(0, shown);
            ReportTriggers();
        }
    }

    /// <summary>
    /// Shows the next character, or the whole of the markup tag that starts there.
    /// </summary>
    void Step()
    {
        if (display[shown] == '<')
        {
            int end = display.IndexOf('>', shown);
            if (end > shown)
            {
                shown = end;
            }
        }
        shown++;
    }

    void ReportTriggers()
    {
        while (nextTrigger < triggers.Count && triggers[nextTrigger].Key <= shown)
        {
            if (observer != null)
            {
                observer.OnTypewriterTrigger_Encountered(triggers[nextTrigger].Value);
            }
            nextTrigger++;
        }
    }

    /// <summary>
    /// Splits the trigger tags off the text, noting where each one stood.
    /// </summary>
    void Parse(string text)
    {
        triggers.Clear();
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        int i = 0;
        while (i < text.Length)
        {
            int start = text.IndexOf(triggerStartTag, i, System.StringComparison.Ordinal);
            int end = start >= 0 ? text.IndexOf('>', start) : -1;
            if (start < 0 || end < 0)
            {
                builder.Append(text, i, text.Length - i);
                break;
            }
            builder.Append(text, i, start - i);
            int nameStart = start + triggerStartTag.Length;
            triggers.Add(new KeyValuePair<int, string>(builder.Length, text.Substring(nameStart, end - nameStart)));
            i = end + 1;
        }
        display = builder.ToString();
    }
}
