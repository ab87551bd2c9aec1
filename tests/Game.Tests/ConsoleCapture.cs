using System;
using System.IO;

/// <summary>What the game prints while it is in use: the engine's console and the game's log.</summary>
sealed class ConsoleCapture : IDisposable
{
    readonly TextWriter original = Console.Out;
    readonly StringWriter captured = new StringWriter();

    public ConsoleCapture()
    {
        Console.SetOut(captured);
    }

    public string Text
    {
        get { return captured.ToString(); }
    }

    public void Dispose()
    {
        Console.SetOut(original);
    }
}
