/*
 * Tests the share-your-scare flow on the test engine. A jump scare in a small built level opens a
 * pooled ShareYourScareDialog showing a composed snapshot, and its buttons retry, go back to the
 * menu, or share to Facebook or the album. Other tests drive DeviceCamera starting, stopping and
 * snapshots, DeviceMicrophone recording, silence trimming and WAV saving, FBUtil's errors and
 * logins, and DALVEROFuseManager's ad rules. Run advances whole frames and Tap presses a dialog
 * part at its anchors' middle. The constructor resets the engine and the shared state the tests
 * lean on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALVERO.Core;
using DALVERO.Core.UI;
using DALVERO.SharedCore;
using Facebook.Unity;
using Prolog;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ShareYourScareTests
{
    public ShareYourScareTests()
    {
        Engine.Reset();
        LocalizedStringEntry.CurrentLanguage = SystemLanguage.English;
        ShareDialogPrefab.Register();
        Progression.startingNight = -1;
        // Tap goes through Unity's UI input, which needs an EventSystem in the scene to reach the
        // buttons.
        new GameObject("EventSystem").AddComponent<EventSystem>();
        // Video shares read this file, so deleting it keeps one test's video out of the next;
        // deleting a missing file does nothing.
        File.Delete(VideoPath);
    }

    static string VideoPath
    {
        get { return Path.Combine(Application.persistentDataPath, ShareYourScareDialog.VideoFilename); }
    }

    static void Run(float seconds)
    {
        // Frames run at 60 per second, rounded to whole frames: Run(0.1f) is 6 frames and Run(2f /
        // 60f) is 2.
        for (var i = 0; i < Math.Round(seconds * 60); i++)
            Engine.Frame();
    }

    /// <summary>Taps the middle of a part of the dialog, which covers the screen between its anchors.</summary>
    static void Tap(Component part)
    {
        var rt = (RectTransform)part.transform;
        // The anchors are fractions of the screen. For example anchors (0, 0) and (0.5, 1) give a
        // middle of (0.25, 0.5), which is then scaled to pixels.
        var middle = (rt.anchorMin + rt.anchorMax) / 2f;
        Engine.Tap(new Vector2(middle.x * Screen.width, middle.y * Screen.height));
        // Two frames give the tap time to be handled and the dialog time to react.
        Run(2f / 60f);
    }

    static string Label(Button button)
    {
        return button.GetComponentInChildren<UIText>().text;
    }

    /// <summary>A picture whose every pixel differs, so that a turned or shifted copy shows.</summary>
    static Texture2D Picture(int width, int height)
    {
        var picture = new Texture2D(width, height);
        var pixels = new Color32[width * height];
        for (var i = 0; i < pixels.Length; i++)
            pixels[i] = new Color32((byte)(i % width * 3), (byte)(i / width * 5), (byte)(i % 7 * 30), 255);
        picture.SetPixels32(pixels);
        return picture;
    }

    static ShareYourScareDialog SpawnDialog()
    {
        // The dialog comes from the pool, so one that has been despawned is handed out again by
        // the next call.
        return PoolObject.Spawn(new AssetManagerRef(ShareDialogPrefab.Name)).GetPoolObject<ShareYourScareDialog>();
    }

    /// <summary>
    /// The least of a level that plays a night: the player's chair and head, the UI, a starting spot, a Slappy, the
    /// night, its Progression and a monster's scare rig.
    /// </summary>
    static JumpScareCam BuildLevel()
    {
        JumpScareCam scare = null;
        // The builder runs inside Engine.Build and hands the scare rig out through the captured
        // local.
        Engine.Build(() =>
        {
            var ui = new GameObject("UI");
            var canvas = new GameObject("Canvas");
            canvas.transform.SetParent(ui.transform, false);
            new GameObject("Peek Stick").AddComponent<Button>().transform.SetParent(canvas.transform, false);
            new GameObject("Options Button").AddComponent<Button>().transform.SetParent(canvas.transform, false);

            var chair = new GameObject("Chair");
            var player = chair.AddComponent<Player>();
            var head = new GameObject("Head");
            head.transform.SetParent(chair.transform, false);
            head.AddComponent<Camera>();
            var eyes = new GameObject("Eyes");
            eyes.transform.SetParent(chair.transform, false);
            player.blinkCam = new GameObject("Blink");
            player.blinkCam.transform.SetParent(head.transform, false);
            var cameraController = chair.AddComponent<CameraController>();
            cameraController.singleCamParent = head.transform;
            cameraController.dualCamParent = eyes.transform;

            new GameObject("Player Nodes").AddComponent<PlayerNodeController>();
            var start = new GameObject("Start").AddComponent<PlayerNode>();
            new GameObject("Collections").AddComponent<CollectionManager>();
            var slappy = new GameObject("Slappy");
            slappy.AddComponent<PlayerDetector>();
            slappy.AddComponent<Monster>().type = Monster.Type.Slappy;

            var night = new GameObject("Night 0").AddComponent<Night>();
            night.startingPlayerNode = start;
            new GameObject("Progression").AddComponent<Progression>().uiRef = ui;

            scare = new GameObject("Slappy Scare").AddComponent<JumpScareCam>();
            scare.gameObject.SetActive(false);
        });
        // Six frames let the level's objects start before a test uses them.
        Run(0.1f);
        return scare;
    }

    [Fact]
    public void AfterAJumpScareTheDialogShowsTheSnapshotAndRetriesOrGoesBackToTheMenu()
    {
        var scare = BuildLevel();
        var face = Picture(64, 48);
        Engine.SetCameraView(face);
        // The back button needs a "main" scene to load, and the test checks for it at the end.
        Engine.RegisterScene("main", () => { });

        Progression.instance.JumpScare(scare, Monster.Type.Slappy);
        // Running a little past the scare's duration gives the dialog time to open.
        Run(scare.duration + 0.1f);

        var dialog = UnityEngine.Object.FindObjectOfType<ShareYourScareDialog>();
        Assert.NotNull(dialog);
        Assert.Same(Progression.instance.uiRef.transform, dialog.transform.parent);
        var snapshot = (Texture2D)dialog.image_thumbnail.texture;
        // Worked: the 64 by 48 face fills a snapshot 1920 wide and at least 1080 high, so the
        // snapshot's middle pixel (960, 540) is the face's middle pixel (32, 24).
        Assert.Equal(1920, snapshot.width);
        // The player's face, with the corner pictures over it and Slappy's icon over the bottom-right one.
        Assert.Equal(face.GetPixel(32, 24), snapshot.GetPixel(960, 540));
        Assert.Equal(Color.red, snapshot.GetPixel(0, 1079));
        Assert.Equal(Color.green, snapshot.GetPixel(1919, 1079));
        Assert.Equal(new Color(0f, 0f, 1f), snapshot.GetPixel(0, 0));
        Assert.Equal(new Color(1f, 1f, 0f), snapshot.GetPixel(1919, 0));
        // Once the snapshot is taken the device camera is expected to be stopped.
        Assert.False(DeviceCamera.instance.IsCameraStarted);
        Assert.False(dialog.button_watch.interactable);

        Tap(dialog.button_share);
        Assert.True(dialog.sharePanel.gameObject.activeSelf);
        Assert.False(dialog.videoPanel.gameObject.activeSelf);
        Assert.Equal("Post the photo of your scare on Facebook", dialog.text_facebookShareInstructions.text);
        Tap(dialog.button_backFromSharing);
        Assert.True(dialog.videoPanel.gameObject.activeSelf);

        // Retry hides the dialog and resumes the night.
        Tap(dialog.button_retry);
        Assert.False(dialog.gameObject.activeInHierarchy);
        Assert.True(Progression.instance.IsPlaying());

        Progression.instance.JumpScare(scare, Monster.Type.Zombie);
        Run(scare.duration + 0.1f);
        // The same dialog opens again for the second scare.
        Assert.True(dialog.gameObject.activeInHierarchy);
        // This scare is a Zombie, so a different icon colour lies over the bottom-right corner.
        Assert.Equal(new Color(0f, 128 / 255f, 0f), ((Texture2D)dialog.image_thumbnail.texture).GetPixel(1919, 0));
        Tap(dialog.button_back);
        Run(0.1f);
        Assert.Equal("main", Engine.Scene);
    }

    [Fact]
    public void ASecondMonsterDoesNotCatchThePlayerAgain()
    {
        var scare = BuildLevel();
        // Two scares, each after a Pounce, must leave one dialog in all.
        Progression.instance.Pounce();
        Progression.instance.JumpScare(scare, Monster.Type.Slappy);
        Run(scare.duration + 0.1f);
        Progression.instance.Pounce();
        Progression.instance.JumpScare(scare, Monster.Type.Zombie);
        Run(scare.duration + 0.1f);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<ShareYourScareDialog>());
    }

    [Fact]
    public void TakesUprightSnapshotsFromTheFrontCameraOfAPhoneHeldUpsideDown()
    {
        var picture = Picture(160, 120);
        // The second argument makes the test camera's view upside down, as the 180-degree rotation
        // below shows.
        Engine.SetCameraView(picture, true);
        var camera = DeviceCamera.instance;
        var ready = false;

        // Assert.Fail as the failure callback makes any failure to start fail the test.
        camera.StartCamera(DeviceCamera_WebCamTexture.CameraPosition.FRONT, () => ready = true, Assert.Fail, 0.2f, 160, 120);
        // No snapshot can be taken before the camera has started.
        Assert.Null(camera.TakeSnapshot());
        Run(0.3f);

        Assert.True(ready);
        Assert.Equal("Front Camera", camera.WebCamTexture.deviceName);
        Assert.Equal(180, camera.WebCamTexture.videoRotationAngle);
        // Though the video is turned 180 degrees, the snapshot matches the picture pixel for
        // pixel, so TakeSnapshot turns it back upright.
        Assert.Equal(picture.GetPixels32(), camera.TakeSnapshot().GetPixels32());

        Texture2D later = null;
        camera.TakeSnapshotAfterDelay(0.5f, t => later = t);
        // Worked: the delay is 0.5 s. After 0.4 s there is no snapshot yet, and after another 0.2
        // s (0.6 s in all) it has arrived.
        Run(0.4f);
        Assert.Null(later);
        Run(0.2f);
        Assert.Equal(picture.GetPixels32(), later.GetPixels32());

        camera.StopCamera();
        Assert.False(camera.IsCameraStarted);
        // Stopping releases the WebCamTexture, after which no snapshot can be taken.
        Assert.Null(camera.WebCamTexture);
        Assert.Null(camera.TakeSnapshot());
    }

    [Fact]
    public void ACameraStoppedWhileItStartsDoesNotStartLater()
    {
        var camera = DeviceCamera.instance;
        var ready = new List<int>();
        using (var console = new ConsoleCapture())
        {
            // Stopped while the permission prompt is open, and started again: only the second start plays.
            camera.StartCamera(DeviceCamera_WebCamTexture.CameraPosition.FRONT, () => ready.Add(1), Assert.Fail);
            camera.StopCamera();
            camera.StartCamera(DeviceCamera_WebCamTexture.CameraPosition.BACK, () => ready.Add(2), Assert.Fail);
            // The texture is kept so the test can check that the stale start does not replace it.
            var playing = camera.WebCamTexture;
            Run(0.5f);
            Assert.Equal(new[] { 2 }, ready);
            Assert.Same(playing, camera.WebCamTexture);

            // Stopped while it waits for the camera's first frame.
            camera.StopCamera();
            camera.StartCamera(DeviceCamera_WebCamTexture.CameraPosition.FRONT, () => ready.Add(3), Assert.Fail);
            // A start that is stopped at once must neither call back ready nor log an exception
            // later.
            camera.StopCamera();
            Run(0.5f);
            Assert.DoesNotContain("Exception", console.Text);
        }
        Assert.Equal(new[] { 2 }, ready);
        Assert.False(camera.IsCameraStarted);
    }

    [Fact]
    public void RecordsTheMicrophoneTrimsTheSilenceAndSavesAWavThatReadsBackTheSamples()
    {
        // The scream ranges from -0.3 to 0.9 and starts at 0.3. The test expects trimming to give
        // back exactly these 8000 samples.
        var scream = new float[8000];
        for (var i = 0; i < scream.Length; i++)
            scream[i] = 0.3f + 0.6f * Mathf.Sin(i * 0.05f);
        var microphone = DeviceMicrophone.instance;

        microphone.StartMicrophone();
        microphone.StartRecordingMicrophone();
        // About 0.3 s of silence comes before the scream and 1.2 s of time after it. That makes a
        // clip of about 1.5 s at 44100 Hz, hence the range checked below.
        Run(0.3f);
        Engine.SoundToMicrophone(scream);
        Run(1.2f);
        var clip = microphone.StopRecordingMicrophone();
        microphone.StopMicrophone();

        Assert.False(microphone.IsMicrophoneStarted);
        Assert.Equal(44100, clip.frequency);
        Assert.InRange(clip.samples, 1.45 * 44100, 1.55 * 44100);
        var trimmed = DeviceMicrophone.TrimSilence(clip);
        var samples = new float[trimmed.samples];
        trimmed.GetData(samples, 0);
        Assert.Equal(scream, samples);

        var path = Path.Combine(Application.persistentDataPath, "scream");
        // Save adds the ".wav" extension to the path it is given.
        Assert.True(SaveWav.Save(path, trimmed));
        var wav = File.ReadAllBytes(path + ".wav");
        // These offsets follow the standard RIFF/WAVE header. The size at 4 counts the file less
        // its first 8 bytes, format 1 is PCM, the channels sit at 22, the rate at 24 and the bits
        // per sample at 34.
        Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(wav, 0, 4));
        Assert.Equal(wav.Length - 8, BitConverter.ToInt32(wav, 4));
        Assert.Equal("WAVEfmt ", System.Text.Encoding.ASCII.GetString(wav, 8, 8));
        Assert.Equal(1, BitConverter.ToInt16(wav, 20));
        Assert.Equal(1, BitConverter.ToInt16(wav, 22));
        Assert.Equal(44100, BitConverter.ToInt32(wav, 24));
        Assert.Equal(16, BitConverter.ToInt16(wav, 34));
        Assert.Equal("data", System.Text.Encoding.ASCII.GetString(wav, 36, 4));
        // The data chunk holds 2 bytes per 16-bit sample: 8000 samples make 16000 bytes.
        Assert.Equal(scream.Length * 2, BitConverter.ToInt32(wav, 40));
        // The same samples, to a 16-bit step.
        for (var i = 0; i < scream.Length; i++)
            Assert.InRange(BitConverter.ToInt16(wav, 44 + 2 * i) / 32767f - scream[i], -1f / 32767, 1f / 32767);

        // A stereo clip keeps both channels of the frames it trims to.
        var stereo = AudioClip.Create("stereo", 4, 2, 44100, false);
        // The four frames are (0, 0), (0.5, -0.5), (0.3, 0.2) and (0, 0). The silent first and
        // last frames are trimmed, leaving the middle two with both channels.
        stereo.SetData(new[] { 0f, 0f, 0.5f, -0.5f, 0.3f, 0.2f, 0f, 0f }, 0);
        trimmed = DeviceMicrophone.TrimSilence(stereo);
        samples = new float[trimmed.samples * trimmed.channels];
        trimmed.GetData(samples, 0);
        Assert.Equal(new[] { 0.5f, -0.5f, 0.3f, 0.2f }, samples);
    }

    [Fact]
    public void LogsInToFacebookSharesThePhotoAndTheVideoAsThePlayerAndLogsOut()
    {
        var dialog = SpawnDialog();
        dialog.SetShareTarget(ShareYourScareDialog.ShareTarget.Photo);
        dialog.SetCustomSnapshotTexture(Picture(64, 48), true);
        Tap(dialog.button_share);
        Tap(dialog.button_shareToFacebookDialog);
        Assert.True(dialog.facebookShareDialog.activeSelf);
        Assert.Equal("Log in to Facebook", Label(dialog.button_facebookLoginButton));
        Assert.Equal("Share as ...", Label(dialog.button_shareToFacebookAs));
        // Sharing as the player stays disabled until the player has logged in.
        Assert.False(dialog.button_shareToFacebookAs.interactable);

        Tap(dialog.button_facebookLoginButton);
        Assert.True(FB.IsLoggedIn);
        Assert.Equal("Log out of Facebook", Label(dialog.button_facebookLoginButton));
        // The test Facebook login reports its user as Test User, which the share button then
        // names.
        Assert.Equal("Share as Test User", Label(dialog.button_shareToFacebookAs));

        // A tap on the comment field focuses it, and what is typed goes in.
        Tap(dialog.input_facebookComment);
        // The caption is typed with spaces and a newline around it, and the post below shows it
        // trimmed to "Boo!".
        Engine.Type("  Boo!  \n");
        Run(2f / 60f);
        string posted;
        using (var console = new ConsoleCapture())
        {
            Tap(dialog.button_shareToFacebookAs);
            posted = console.Text;
        }
        // The pattern escapes the parentheses and accepts any byte count, since the JPEG's size is
        // not fixed.
        Assert.Matches("Facebook: Test User posts a photo, " + ShareYourScareDialog.PhotoName + " \\([0-9]+ bytes\\), caption: \"Boo!\"", posted);
        Assert.False(dialog.facebookShareDialog.activeSelf);
        Assert.Equal("Your photo is on Facebook", dialog.text_facebookShareStatus.text);
        // After a successful share, the share button stays disabled.
        Assert.False(dialog.button_shareToFacebookDialog.interactable);

        // A new scare, shared as its video: the recording the game left beside the player's files.
        dialog.GetComponent<PoolObject>().Despawn();
        // The 1234 bytes written here come back in the posted line as the video's size.
        File.WriteAllBytes(VideoPath, new byte[1234]);
        dialog = SpawnDialog();
        dialog.SetShareTarget(ShareYourScareDialog.ShareTarget.Video);
        Tap(dialog.button_share);
        Tap(dialog.button_shareToFacebookDialog);
        // With an empty comment, the check only looks at the start of the title.
        dialog.input_facebookComment.text = "";
        using (var console = new ConsoleCapture())
        {
            Tap(dialog.button_shareToFacebookAs);
            posted = console.Text;
        }
        Assert.Contains("Facebook: Test User posts a video, " + ShareYourScareDialog.VideoFilename + " (1234 bytes), title: \"", posted);
        Assert.Equal("Your video is on Facebook", dialog.text_facebookShareStatus.text);

        dialog.GetComponent<PoolObject>().Despawn();
        dialog = SpawnDialog();
        Tap(dialog.button_share);
        Tap(dialog.button_shareToFacebookDialog);
        // Tapping the login button while logged in logs out and clears the cached profile.
        Tap(dialog.button_facebookLoginButton);
        Assert.False(FB.IsLoggedIn);
        Assert.Null(FBUtil.instance.cachedProfile);
        Assert.Equal("Log in to Facebook", Label(dialog.button_facebookLoginButton));
        Assert.False(dialog.button_shareToFacebookAs.interactable);
    }

    [Fact]
    public void TheAdsManagerPreloadsItsZoneOnceTheSessionStartsAndAdsFollowTheirRules()
    {
        // The Progression is on night 1 before the ads manager exists.
        new GameObject("Progression").AddComponent<Progression>().night = 1;
        // Without an ads manager, no ads can play.
        Assert.False(DALVEROFuseManager.CanPlayAds());

        string preloaded;
        using (var console = new ConsoleCapture())
        {
            new GameObject("Ads").AddComponent<DALVEROFuseManager>();
            // One frame lets the new manager start and try to preload its zone.
            Engine.Frame();
            preloaded = console.Text;
        }
        Assert.Contains("FuseSDK: no ad to preload for zone YOUR_FUSE_ZONE_ID", preloaded);
        Assert.True(DALVEROFuseManager.CanPlayAds());

        // The finally block puts back the memory size and device model that the test changes, so
        // later tests see those values.
        try
        {
            // Each case is checked alone: night 0, then 512 MB of memory, then the device model
            // set here. Each one blocks ads.
            Progression.instance.night = 0;
            Assert.False(DALVEROFuseManager.CanPlayAds());
            Progression.instance.night = 2;
            SystemInfo.systemMemorySize = 512;
            Assert.False(DALVEROFuseManager.CanPlayAds());
            SystemInfo.systemMemorySize = 1024;
            SystemInfo.deviceModel = "Amazon Kindle Fire";
            Assert.False(DALVEROFuseManager.CanPlayAds());
        }
        finally
        {
            SystemInfo.systemMemorySize = 3072;
            SystemInfo.deviceModel = "Phone";
        }
    }

    [Fact]
    public void TheAlbumButtonSavesThePhotoIntoTheAlbum()
    {
        var album = Path.Combine(Application.persistentDataPath, "Album");
        if (Directory.Exists(album))
            Directory.Delete(album, true);
        var dialog = SpawnDialog();
        dialog.SetShareTarget(ShareYourScareDialog.ShareTarget.Photo);
        dialog.SetCustomSnapshotTexture(Picture(64, 48), false);
        Tap(dialog.button_share);
        Tap(dialog.button_shareToAlbum);
        // Saving reports "Saving..." at once and its outcome after a few frames.
        Assert.Equal("Saving...", dialog.text_albumShareStatus.text);
        Run(0.1f);
        Assert.Equal("The photo is in your album", dialog.text_albumShareStatus.text);
        // The saved file is named after PhotoName with a suffix and the .jpg extension.
        Assert.Single(Directory.GetFiles(album, ShareYourScareDialog.PhotoName + "*.jpg"));
    }

    [Fact]
    public void AFailedShareCanBeTriedAgainAndAReusedDialogStartsAfresh()
    {
        var dialog = SpawnDialog();
        dialog.SetShareTarget(ShareYourScareDialog.ShareTarget.Photo);
        Tap(dialog.button_share);
        Tap(dialog.button_shareToFacebookDialog);
        Tap(dialog.button_facebookLoginButton);
        // The share's console output is captured and dropped.
        using (new ConsoleCapture())
            Tap(dialog.button_shareToFacebookAs);
        // No photo: the share fails and may be tried again.
        Assert.Equal("Your photo could not be shared", dialog.text_facebookShareStatus.text);
        Assert.True(dialog.button_shareToFacebookDialog.interactable);

        // The constructor deleted the video file, so sharing the video fails too.
        dialog.SetShareTarget(ShareYourScareDialog.ShareTarget.Video);
        Tap(dialog.button_shareToFacebookDialog);
        using (new ConsoleCapture())
            Tap(dialog.button_shareToFacebookAs);
        Assert.Equal("Your video could not be shared", dialog.text_facebookShareStatus.text);

        // Once the video file exists, the third try succeeds and the share button is disabled.
        File.WriteAllBytes(VideoPath, new byte[10]);
        Tap(dialog.button_shareToFacebookDialog);
        using (new ConsoleCapture())
            Tap(dialog.button_shareToFacebookAs);
        Assert.False(dialog.button_shareToFacebookDialog.interactable);

        // The next scare's dialog is the same pooled one: it starts unshared, and closing the Facebook dialog keeps
        // it so.
        dialog.GetComponent<PoolObject>().Despawn();
        // Despawn then Spawn returns the same pooled dialog, whose share state must have been
        // reset.
        Assert.Same(dialog, SpawnDialog());
        Tap(dialog.button_share);
        Assert.False(dialog.text_facebookShareStatus.gameObject.activeSelf);
        Tap(dialog.button_shareToFacebookDialog);
        Tap(dialog.button_backFromFacebookDialog);
        Assert.False(dialog.facebookShareDialog.activeSelf);
        Assert.False(dialog.text_facebookShareStatus.gameObject.activeSelf);
        Assert.True(dialog.button_shareToFacebookDialog.interactable);
    }

    [Fact]
    public void FacebookCallsBackOnceWithTheErrorWhenItCannotServe()
    {
        var errors = new List<string>();
        var profiles = 0;
        FB.Init();
        FBUtil.instance.GetProfile(p => profiles++, errors.Add);
        // The error callback is called exactly once, with the message, and the profile callback is
        // never called.
        Assert.Equal(new[] { "An active access token must be used to query information about the current user." }, errors);
        Assert.Equal(0, profiles);

        var shared = 0;
        // A null texture is refused through the error callback, without logging in.
        FBUtil.instance.SharePhoto_Facebook(null, "photo", "", () => shared++, errors.Add);
        Assert.Equal("textureToShare is null", errors.Last());
        Assert.False(FB.IsLoggedIn);
        Assert.Equal(0, shared);
    }

    [Fact]
    public void SharingLoggedOutLogsInForThePublishPermission()
    {
        var errors = new List<string>();
        var shared = 0;
        string posted;
        using (var console = new ConsoleCapture())
        {
            // Each share starts logged out, the second after an explicit Logout, and both succeed
            // with no errors. So sharing logs in on its own.
            FBUtil.instance.SharePhoto_Facebook(Picture(64, 48), ShareYourScareDialog.PhotoName, "", () => shared++, errors.Add);
            FBUtil.instance.Logout();
            FBUtil.instance.ShareVideo_Facebook(ShareYourScareDialog.VideoFilename, new byte[10], "", "", () => shared++, errors.Add);
            posted = console.Text;
        }
        Assert.Empty(errors);
        Assert.Equal(2, shared);
        Assert.Contains("posts a video", posted);
    }

    [Fact]
    public void TheMicrophoneAndTheCameraRefuseWhatTheyCannotDo()
    {
        var microphone = DeviceMicrophone.instance;
        using (var console = new ConsoleCapture())
        {
            // Recording before the microphone is started is refused with a log line, and stopping
            // then yields no clip.
            microphone.StartRecordingMicrophone();
            Assert.Null(microphone.StopRecordingMicrophone());
            Assert.Contains("StartRecordingMicrophone(): Microphone is not started, cannot record.", console.Text);
        }

        // Nothing heard: trimming the silence keeps the clip rather than leave none.
        microphone.StartMicrophone();
        microphone.StartRecordingMicrophone();
        Run(0.5f);
        var silence = microphone.StopRecordingMicrophone();
        // A clip that is all silence comes back as the same clip.
        Assert.Same(silence, DeviceMicrophone.TrimSilence(silence));
        // Stopped before a frame has heard anything: no recording.
        microphone.StartRecordingMicrophone();
        // Stopping with no frame in between leaves nothing recorded.
        Assert.Null(microphone.StopRecordingMicrophone());

        var camera = DeviceCamera.instance;
        var failures = new List<string>();
        var ready = 0;
        // NONE has no camera name, so the failure callback is called at once with the message.
        camera.StartCamera(DeviceCamera_WebCamTexture.CameraPosition.NONE, () => ready++, failures.Add);
        Assert.Equal(new[] { "Start camera failed, no camera name for CameraPosition: NONE" }, failures);
        // The camera is started twice with no stop in between, and ready is called back once in
        // this run.
        camera.StartCamera(DeviceCamera_WebCamTexture.CameraPosition.BACK, () => ready++, failures.Add);
        camera.StartCamera(DeviceCamera_WebCamTexture.CameraPosition.FRONT, () => ready++, failures.Add);
        Run(0.5f);
        Assert.Equal(1, ready);
    }
}
