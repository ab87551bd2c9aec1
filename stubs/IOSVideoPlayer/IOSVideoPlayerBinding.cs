// Stand-in for the native iOS video player binding: it plays a video file full screen over the game, which can
// pause while it plays. There is no screen: it prints what it plays.
using System.IO;
using UnityEngine;

public class IOSVideoPlayerBinding
{
    static IOSVideoPlayerBinding single;

    bool pauseUnity;

    public static IOSVideoPlayerBinding instance
    {
        get { return single ?? (single = new IOSVideoPlayerBinding()); }
    }

    /// <summary>Whether the game pauses while a video plays.</summary>
    public void ShouldPauseUnity(bool shouldPause)
    {
        pauseUnity = shouldPause;
    }

    public void PlayVideo(string directory, string fileName)
    {
        Debug.Log("Video player: plays " + Path.Combine(directory, fileName) + (pauseUnity ? " (game paused)" : ""));
    }
}
