/*
 * Drives the game's startup, menu and prologue screen through an engine harness, then checks the
 * active scene, objects found by name and the text they show. The constructor resets the engine
 * before each test and sets English and a screen density of 441. A test that needs other values
 * sets them before it calls Program.Start. Time moves on only through Engine.Frame, so the frame
 * counts decide how far gaze selection, the download, the frame-rate colour and the typed text
 * have got when each assertion runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DALVERO.Core;
using DALVERO.SharedCore;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    /// <summary>
    /// xUnit creates a new instance for every test, so this reset and these defaults run before
    /// each one.
    /// </summary>
    public StartTests()
    {
        Engine.Reset();
        Application.systemLanguage = SystemLanguage.English;
        Engine.SetScreenDpi(441);
        LocalizedStringEntry.CurrentLanguage = SystemLanguage.English;
    }

    /// <summary>
    /// Reads the first Text under the named object. A name that finds nothing makes GameObject.Find
    /// return null, and the call then throws instead of returning a label.
    /// </summary>
    static string Label(string button)
    {
        return GameObject.Find(button).GetComponentInChildren<Text>().text;
    }

    /// <summary>
    /// Runs that many frames of default length. A count of zero or less runs none.
    /// </summary>
    static void Frames(int count)
    {
        for (var i = 0; i < count; i++)
            Engine.Frame();
    }

    [Fact]
    public void TheFirstSceneSetsUpTheSystemAndLoadsTheMenu()
    {
        Program.Start();

        Assert.Equal(Scenes.Menu, Engine.Scene);
        Assert.NotNull(LevelLogic.instance);
        Assert.NotNull(GameObject.Find("Singletons").GetComponent<EntryManager>());
        // At the default density of 441 the mode starts on the headset. At 200, in the test below,
        // the headset is skipped.
        Assert.Equal("Headset", Label("Mode"));
    }

    [Fact]
    public void ASplitBuildDownloadsItsExpansionFileBeforeTheMenuOrShowsTheReadError()
    {
        // A new folder for each run stops one run's expansion file from reaching another. The
        // variable points the split build at this folder, and the finally block clears it.
        var folder = Path.Combine(Path.GetTempPath(), "expansion-" + Guid.NewGuid());
        Environment.SetEnvironmentVariable("GAME_EXPANSION_DIR", folder);
        try
        {
            Program.Start("--split-obb");
            Assert.Equal(Scenes.First, Engine.Scene);
            Assert.True(GameObject.Find("Need Download").activeInHierarchy);

            GameObject.Find("Download").GetComponent<Button>().onClick.Invoke();
            // Sixty frames give the download time to finish so that the loader can move on to the
            // menu.
            Frames(60);
            Assert.Equal(Scenes.Menu, Engine.Scene);
            // Back quits only while the loader's screen is up.
            Program.Run("key Escape");
            Assert.False(Engine.QuitRequested);

            // The main expansion file is overwritten with plain text and the cache is cleared. The
            // next split start then has to read the unreadable file, stay on the first scene and
            // show the read error.
            File.WriteAllText(GooglePlayDownloader.GetMainOBBPath(folder), "not an asset bundle");
            Caching.CleanCache();
            Engine.Reset();
            Program.Start("--split-obb");
            Assert.Equal(Scenes.First, Engine.Scene);
            Assert.Equal("The game's content could not be read.", GameObject.Find("Error Text").GetComponent<Text>().text);
        }
        finally
        {
            // Finally runs even when an assertion fails, so the variable and the folder are always
            // removed.
            Environment.SetEnvironmentVariable("GAME_EXPANSION_DIR", null);
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void TheMenusChoicesReachLevelLogicAndGazingAtPlayStartsTheChosenNight()
    {
        Program.Start();
        var head = Camera.main.transform;
        // One tap moves from the first night to the second. The label counts from one while
        // LevelLogic.night counts from zero, so "Night 2" is stored as 1.
        Program.Run("tap Night");
        Assert.Equal("Night 2", Label("Night"));
        Assert.Equal(1, LevelLogic.instance.night);

        // The gaze on Play has to last more than 20 frames and no more than 40 before the house
        // level loads. The captured console output shows when loading starts.
        head.LookAt(GameObject.Find("Play").transform);
        using (var console = new ConsoleCapture())
        {
            Frames(20);
            Assert.DoesNotContain("Loading level", console.Text);
            Frames(20);
            Assert.Contains("Loading level: house", console.Text);
        }
        // The chosen night is passed on to Progression.startingNight.
        Assert.Equal(1, Progression.startingNight);

        // Back in the menu, the night chosen is the one shown.
        Engine.LoadScene(Scenes.Menu);
        Frames(2);
        Assert.Equal("Night 2", Label("Night"));
    }

    [Fact]
    public void ModeChoicesCycleWithTheirLabelsAndSkipTheHeadsetOnALargeScreen()
    {
        // At 200 the screen counts as large, so the mode cycles Gyroscope, Tactile, Gyroscope and
        // never reaches the headset. French is set on both the system and the localized strings,
        // so the labels and the logo follow it.
        Engine.SetScreenDpi(200);
        Application.systemLanguage = SystemLanguage.French;
        LocalizedStringEntry.CurrentLanguage = SystemLanguage.French;
        Program.Start();
        Frames(1);
        var mode = GameObject.Find("Mode").GetComponent<Button>();

        mode.onClick.Invoke();
        Assert.Equal("Gyroscope", Label("Mode"));
        mode.onClick.Invoke();
        Assert.Equal("Tactile", Label("Mode"));
        mode.onClick.Invoke();
        Assert.Equal("Gyroscope", Label("Mode"));
        // The second Gyroscope is the full-screen gyro mode.
        Assert.Equal(CameraController.Mode.GyroFullScreen, LevelLogic.instance.mode);

        Assert.True(GameObject.Find("French Logo").activeSelf);
        Assert.Null(GameObject.Find("English Logo"));
    }

    [Fact]
    public void TheReverseToggleShowsAndSetsLevelLogicAndTheFrameRateIsShown()
    {
        Program.Start();
        // Ninety frames at the default rate let the counter settle on 60 before it is read.
        Frames(90);
        var toggle = GameObject.Find("Reverse Controls").GetComponent<Toggle>();
        Assert.False(toggle.isOn);

        toggle.isOn = true;

        Assert.True(LevelLogic.instance.reverseControls);
        var fps = GameObject.Find("FPS").GetComponent<Text>();
        Assert.Equal("60", fps.text);

        // A slow frame shows its colour until the rate has been steady for popDisplayTime.
        fps.GetComponent<fpsDisplay>().popDisplayTime = 1;
        // One frame of 0.2 seconds is far slower than 60 per second, so the counter turns red.
        // After 90 steady frames, longer than the popDisplayTime of one second, it shows 60 in
        // grey again.
        Engine.Frame(0.2f);
        Assert.Equal(Color.red, fps.color);
        Frames(90);
        Assert.Equal("60", fps.text);
        Assert.Equal(Color.grey, fps.color);
    }

    [Fact]
    public void TheTypewriterScreenTypesItsLinesCompletesOneOnTapAndContinuesOnce()
    {
        Prolog.TypewriterScreen screen = null;
        // The screen is built with two lines. Every typewriter, including inactive ones, is slowed
        // to 0.1 seconds per character, so 10 frames type only a few characters.
        Engine.Build(() => screen = Scenes.TypewriterScreen(Scenes.Canvas("Canvas"), 2));
        foreach (var typewriter in screen.GetComponentsInChildren<TypewriterShader>(true))
            typewriter.timeBetweenCharacters = 0.1f;
        var continued = 0;
        // The title and both lines come from localized entries. The callback counts how many times
        // the screen continues.
        screen.Show(new ManagedEntryRef(1005, null), new List<ManagedEntryRef> { new ManagedEntryRef(1023, null), new ManagedEntryRef(1021, null) },
            () => continued++);
        Frames(10);
        var first = GameObject.Find("Line 1").GetComponent<Text>();
        Assert.Equal("the house on the hill", GameObject.Find("Title").GetComponent<Text>().text);
        Assert.InRange(first.text.Length, 1, 10);

        // A tap completes the line being typed once the pause before the next line is over.
        Frames(130);
        Engine.Tap(Vector2.zero);
        Frames(2);
        Assert.Equal("The game needs to download its content.", first.text);

        // Twelve seconds of frames let the second line finish. The count of 1 shows that the
        // callback fires only once.
        Frames(60 * 12);
        Assert.Equal("The game's content could not be read.", GameObject.Find("Line 2").GetComponent<Text>().text);
        Assert.Equal(1, continued);
    }
}
