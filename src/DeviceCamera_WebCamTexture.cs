/*
 * Opens a device camera through Unity's WebCamTexture and takes still snapshots from it.
 * StartCamera picks a front- or back-facing device from a cached device list and asks for webcam
 * and microphone authorization. It then creates and plays the texture, and WaitForCameraReady
 * polls it each frame until it reports a usable size before marking it started and calling back. A
 * start counter is shared by StartCamera, WaitForCameraReady and StopCamera: each stop bumps it,
 * so a start still waiting on a permission prompt or on the camera sees the change and ends.
 * Callers must wait for the ready callback before reading the resolution or taking snapshots.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using log4net;

public class DeviceCamera_WebCamTexture : MonoBehaviour
{
    // -----------------------------------------------------------------------------------------------------------------
    public enum RecordEndAction
    {
        DiscardVideo,
        SaveToDeviceAlbum,
        SaveToDeviceCameraRoll,
        SaveToPath
    }

    // -----------------------------------------------------------------------------------------------------------------
    public enum CameraPosition
    {
        /// <summary>
        /// NONE never resolves to a camera name, so StartCamera given it goes straight to the fail
        /// callback.
        /// </summary>
        NONE,
        FRONT,
        BACK
    }

    // -----------------------------------------------------------------------------------------------------------------
    private WebCamTexture webCamTexture;
    private string frontFacingCameraName;
    private string backFacingCameraName;
    /// <summary>
    /// Reusable pixel array that TakeSnapshot reads frames into when present. It stays null until
    /// MakeSnapshotBuffer sizes it for a started camera.
    /// </summary>
    private Color32[] snapshotBuffer;
    /// <summary>
    /// Filled lazily by GetFrontCamera and GetBackCamera on first use, and only refreshed when
    /// CacheDeviceCapabilities is called again.
    /// </summary>
    private WebCamDevice[] cachedDevices;

    private CameraInitializationState _cameraInitializationState;
    /// <summary>
    /// Counts the starts and stops: a start overtaken by a stop or a later start, while its permission prompt is
    /// open or while it waits for the camera, ends there.
    /// </summary>
    private int _cameraStartCount;
    private bool _isDebugMode;

    // -----------------------------------------------------------------------------------------------------------------
    private enum CameraInitializationState
    {
        /// <summary>
        /// Idle becomes Starting in StartCamera and Started in WaitForCameraReady. It returns to
        /// Idle on StopCamera or when camera authorization is denied.
        /// </summary>
        Idle,
        Starting,
        Started
    }

    // -----------------------------------------------------------------------------------------------------------------
    public bool IsCameraStarted
    {
        get
        {
            // Both checks are needed: the state says the ready wait finished, and the texture is
            // null after StopCamera.
            return (_cameraInitializationState == CameraInitializationState.Started) &&
                   (webCamTexture != null);
        }
    }

    // -----------------------------------------------------------------------------------------------------------------
    public bool IsAuthorized
    {
        get
        {
            // True only when both prompts were granted, although StartCamera itself fails only on
            // a camera denial.
            return (IsCameraAuthorized && IsMicrophoneaAuthorized);
        }
    }

    // -----------------------------------------------------------------------------------------------------------------
    public bool IsCameraAuthorized
    {
        get
        {
            return (Application.HasUserAuthorization(UserAuthorization.WebCam));
        }
    }

    // -----------------------------------------------------------------------------------------------------------------
    public bool IsMicrophoneaAuthorized
    {
        get
        {
            return (Application.HasUserAuthorization(UserAuthorization.Microphone));
        }
    }

    // -----------------------------------------------------------------------------------------------------------------
    public int ResolutionWidth
    {
        get
        {
            if (IsCameraStarted == false)
            {
                // Reading the size during the Starting state throws too, because before the ready
                // wait the texture may still report a placeholder size.
                throw new Exception("Camera is not initialized. Please call StartCamera() and wait for it to be done");
            }
            return (webCamTexture.width);
        }
    }

    // -----------------------------------------------------------------------------------------------------------------
    public int ResolutionHeight
    {
        get
        {
            if (IsCameraStarted == false)
            {
                throw new Exception("Camera is not initialized. Please call StartCamera() and wait for it to be done");
            }
            return (webCamTexture.height);
        }
    }

    // -----------------------------------------------------------------------------------------------------------------
    public WebCamTexture WebCamTexture
    {
        get
        {
            return webCamTexture;
        }
    }

    // -----------------------------------------------------------------------------------------------------------------
    public bool IsDebugMode
    {
        get
        {
            return _isDebugMode;
        }
    }

    // -----------------------------------------------------------------------------------------------------------------
    public virtual void SetDebugMode(bool isDebugMode)
    {
        _isDebugMode = isDebugMode;
    }

    // -----------------------------------------------------------------------------------------------------------------
    public void CacheDeviceCapabilities()
    {
        if (IsDebugMode)
        {
        }
        // Snapshot of the device list at call time; a camera plugged in later is not seen until
        // this runs again.
        cachedDevices = WebCamTexture.devices;
    }

    // -----------------------------------------------------------------------------------------------------------------
    // CONVENIENCE METHOD TO ASK FOR ALL AUTHORIZATIONS AT ONCE
    // -----------------------------------------------------------------------------------------------------------------
    // ask for all authorizations (as needed)
    public void AskForAuthorizations(Action<bool, bool> doneCallback)
    {
        // With both already granted, the callback runs synchronously, before this method returns.
        if ((IsCameraAuthorized == true) &&
            (IsMicrophoneaAuthorized == true))
        {
            if (IsDebugMode)
            {  
            }
            if (doneCallback != null)
            {
                doneCallback.Invoke(true, true);
            }
            return;
        }

        // One combined request covers both permissions. Its single result is ignored, and each
        // permission is re-read separately, so the callback can report camera granted and
        // microphone denied.
        StartCoroutine(AskForAuthorization(UserAuthorization.WebCam | UserAuthorization.Microphone, (isBothAuthorized) =>
        {
            if (doneCallback != null)
            {
                doneCallback.Invoke(IsCameraAuthorized, IsMicrophoneaAuthorized);
            }
        }));
    }

    // -----------------------------------------------------------------------------------------------------------------
    public void AskForCameraAuthorization(Action<bool> doneCallback)
    {
        if (IsCameraAuthorized == true)
        {
            if (IsDebugMode)
            {  
            }
            if (doneCallback != null)
            {
                doneCallback.Invoke(true);
            }
            return;
        }

        // When a prompt is needed, the callback runs in a later frame once the request completes.
        StartCoroutine(AskForAuthorization(UserAuthorization.WebCam, (isCamAuthorized) =>
        {
            if (doneCallback != null)
            {
                doneCallback.Invoke(isCamAuthorized);
            }
        }));
    }

    // -----------------------------------------------------------------------------------------------------------------
    public void AskForMicrophoneAuthorization(Action<bool> doneCallback)
    {
        if (IsMicrophoneaAuthorized == true)
        {
            if (IsDebugMode)
            {  
            }
            if (doneCallback != null)
            {
                doneCallback.Invoke(true);
            }
            return;
        }

        StartCoroutine(AskForAuthorization(UserAuthorization.Microphone, (isMicrophoneaAuthorized) =>
        {
            if (doneCallback != null)
            {
                doneCallback.Invoke(isMicrophoneaAuthorized);
            }
        }));
    }

    // -----------------------------------------------------------------------------------------------------------------
    // WEB CAM TEXTURE STARTING
    // -----------------------------------------------------------------------------------------------------------------
    public void StartCamera(
        CameraPosition cameraPosition,
        Action cameraReadyCallback,
        Action<string> failCallback,
        float lightingTimeAdjust = 0.2f,
        int cameraResolutionRequestWidth = 1920,
        int cameraResolutionRequestHeight = 1080)
    {
        if (IsDebugMode)
        {   
        }

        // A call while Starting or Started is ignored without calling either callback; StopCamera
        // must run first to start a different camera.
        if (_cameraInitializationState != CameraInitializationState.Idle)
        {
            return;
        }

        // For example, BACK on a device whose only camera is front-facing yields a default
        // WebCamDevice with no name, so the fail callback fires and the state stays Idle.
        string cameraName = null;
        if (cameraPosition == CameraPosition.FRONT)
        {
            cameraName = GetFrontCamera().name;
        }
        if (cameraPosition == CameraPosition.BACK)
        {
            cameraName = GetBackCamera().name;
        }

        if (String.IsNullOrEmpty(cameraName))
        {
            if (failCallback != null)
            {
                failCallback.Invoke("Start camera failed, no camera name for CameraPosition: " + cameraPosition.ToString());
            }
            return;
        }

        _cameraInitializationState = CameraInitializationState.Starting;
        // The value taken here is compared inside the authorization callback, which may run frames
        // later after a prompt.
        int cameraStart = ++_cameraStartCount;
        
        // The microphone is asked for as well, but only a camera denial stops the start.
        AskForAuthorizations((isCameraAuthorized, isMicrophoneAuthorized) =>
        {
            if (IsDebugMode)
            {   
            }
            // Stopped, or started again, while the prompt was open: this start is over.
            if (cameraStart != _cameraStartCount)
            {
                return;
            }
            // A denial returns the state to Idle so a later StartCamera call is accepted.
            if (isCameraAuthorized == false)
            {
                _cameraInitializationState = CameraInitializationState.Idle;
                if (failCallback != null)
                {
                    failCallback.Invoke("Start camera failed, user denied camera authorization");
                }
                return;
            }

            FinishStartCameraInitialization(cameraName, cameraReadyCallback, lightingTimeAdjust, cameraResolutionRequestWidth, cameraResolutionRequestHeight);
        });
    }

    // -----------------------------------------------------------------------------------------------------------------
    // SNAPSHOT BUFFER POOLING
    // -----------------------------------------------------------------------------------------------------------------
    public void MakeSnapshotBuffer()
    {
        if (IsDebugMode)
        {   
        }
        
        if (IsCameraStarted == false)
        {
            return;
        }

        // For a 1920x1080 frame this is 2,073,600 pixels. The array is reallocated only when the
        // pixel count changes.
        int expectedPixelCount = (webCamTexture.width * webCamTexture.height);
        if ((snapshotBuffer == null) ||
            (snapshotBuffer.Length != expectedPixelCount))
        {
            snapshotBuffer = new Color32[expectedPixelCount];
        }
    }

    // -----------------------------------------------------------------------------------------------------------------
    public void FillSnapshotBuffer(Color32 fillColor)
    {
        // Before MakeSnapshotBuffer has run there is nothing to fill. The fill color is
        // overwritten by the next snapshot read into the buffer.
        if (snapshotBuffer == null)
        {
            return;
        }

        for (int i = 0; i < snapshotBuffer.Length; i++)
        {
            snapshotBuffer[i] = fillColor;
        }
    }

    // -----------------------------------------------------------------------------------------------------------------
    // CAMERA STOPPING
    // -----------------------------------------------------------------------------------------------------------------
    public void StopCamera()
    {
        if (IsDebugMode)
        {   
        }

        if (webCamTexture != null)
        {
            // Stopping before destroying releases the device. DestroyImmediate frees the texture
            // at once rather than at the end of the frame.
            webCamTexture.Stop();
            DestroyImmediate(webCamTexture);
        }
        webCamTexture = null;

        _cameraInitializationState = CameraInitializationState.Idle;
        // Bumping the counter makes any start still waiting on a prompt or on WaitForCameraReady
        // see a changed count and end without calling back.
        _cameraStartCount++;
    }

    // -----------------------------------------------------------------------------------------------------------------
    // WEB CAM TEXTURE STARTING
    // -----------------------------------------------------------------------------------------------------------------
    private void FinishStartCameraInitialization(
        string cameraName,
        Action cameraReadyCallback,
        float lightingTimeAdjust,
        int cameraResolutionRequestWidth = 1920,
        int cameraResolutionRequestHeight = 1080)
    {
        if (IsDebugMode)
        {   
        }

        // configure web cam texture
        webCamTexture = new WebCamTexture();
        // The requested width and height are only a request; the device picks its nearest
        // supported size, which ResolutionWidth and ResolutionHeight report once started.
        webCamTexture.deviceName = cameraName;
        webCamTexture.requestedWidth = cameraResolutionRequestWidth;
        webCamTexture.requestedHeight = cameraResolutionRequestHeight;
        
        // start the camera
        webCamTexture.Play();

        // now, wait for the camera to be ready
        StartCoroutine(WaitForCameraReady(cameraReadyCallback, lightingTimeAdjust));
    }

    // -----------------------------------------------------------------------------------------------------------------
    private IEnumerator WaitForCameraReady(Action cameraReadyCallback, float lightingTimeAdjust)
    {
        // Captured before the first yield so that a StopCamera in any later frame is detected.
        if (webCamTexture == null)
        {
            yield break;
        }
        // A stop, or a later start, counts on and ends this wait.
        int cameraStart = _cameraStartCount;

        if (IsDebugMode)
        { 
        }

        // wait a frame to try to get the camera's resolution
        yield return null;

        // next, wait until the camera is active (width and height values will be valid), or stopped
        while ((cameraStart == _cameraStartCount) &&
               ((webCamTexture.width < 100) ||
                (webCamTexture.height < 100)))
        {
            // The loop's count test comes first, so after StopCamera nulls the texture the size is
            // never read. The loop runs until both sides are at least 100 pixels or the camera is
            // stopped.
            webCamTexture.GetPixels32();
            yield return null;
        }

        if (IsDebugMode)
        { 
        }

        // The extra wait, 0.2 seconds by default, comes after the size is valid; zero or a
        // negative value skips it.
        if (lightingTimeAdjust > 0)
        {
            yield return new WaitForSeconds(lightingTimeAdjust);
            if (IsDebugMode)
            { 
            }
        }

        // A camera stopped while starting is not started.
        if (cameraStart != _cameraStartCount)
        {
            yield break;
        }

        // The state becomes Started only here, so IsCameraStarted stays false for the whole
        // authorization and warm-up time.
        _cameraInitializationState = CameraInitializationState.Started;

        // now that the camera is up and running, call back
        if (cameraReadyCallback != null)
        {
            if (IsDebugMode)
            {   
            }
            cameraReadyCallback.Invoke();
        }
    }

    // -----------------------------------------------------------------------------------------------------------------
    // SNAPSHOT TAKING
    // -----------------------------------------------------------------------------------------------------------------
    public Texture2D TakeSnapshot()
    {
        if (IsDebugMode)
        {  
        }

        // make sure the camera is ready. If not, return null
        if (IsCameraStarted == false)
        {
            // Callers get null both before StartCamera finishes and after StopCamera.
            return (null);
        }

        // create a compatible texture instance
        Texture2D snapshot = new Texture2D(webCamTexture.width, webCamTexture.height, TextureFormat.RGB24, false);

        if (IsDebugMode)
        { 
        }

        // With a buffer, the frame is copied into that array and the flip below changes it in
        // place. Without one, a new array is allocated for every snapshot.
        Color32[] pixels = null;

        if (snapshotBuffer != null)
        {
            webCamTexture.GetPixels32(snapshotBuffer);
            pixels = snapshotBuffer;
        }
        else
        {
            pixels = webCamTexture.GetPixels32();
        }

        // flip pixels as needed
        if (webCamTexture.videoRotationAngle == 180)
        {
            // A 180-degree rotation equals flipping both axes, which FlipPixels does with a single
            // reversal. Other rotation angles are left as they are.
            FlipPixels(pixels, snapshot.width, snapshot.height, true, true);
        }
        
        // read the camera's current frame and save it as a Texture2D instance
        snapshot.SetPixels32(pixels);

        // this is not done automatically
        snapshot.Apply();
        return (snapshot);
    }

    // -----------------------------------------------------------------------------------------------------------------
    public void FlipPixels(Color32[] pixels, int width, int height, bool shouldFlipHorizontally, bool shouldFlipVertically)
    {
        // The array is treated as row-major: the pixel at column i of row j sits at index j *
        // width + i.
        if ((shouldFlipHorizontally == false) && (shouldFlipVertically == false))
        {
            return;
        }

        // Reversing a row-major array sends index j * width + i to (height - 1 - j) * width +
        // (width - 1 - i), which mirrors rows and columns at once.
        if ((shouldFlipHorizontally == true) &&
            (shouldFlipVertically == true))
        {
            // a simple reversal is sufficient
            Array.Reverse(pixels);
            return;
        }

        // Each row swaps columns from both ends inward. With width 4, column 0 swaps with 3 and 1
        // with 2; with an odd width, the middle column stays.
        if (shouldFlipHorizontally)
        {
            for (int j = 0; j < height; j++)
            {
                for (int i = 0; i < width / 2; i++)
                {
                    int index1 = j * width + i;
                    int index2 = j * width + (width - 1 - i);
                    Color32 tempPixel = pixels[index1];
                    pixels[index1] = pixels[index2];
                    pixels[index2] = tempPixel;
                }
            }
        }
    
        // Whole rows swap from the top and bottom inward. With height 3, row 0 swaps with row 2
        // and row 1 stays.
        if (shouldFlipVertically)
        {
            for (int j = 0; j < height / 2; j++)
            {
                for (int i = 0; i < width; i++)
                {
                    int index1 = j * width + i;
                    int index2 = (height - 1 - j) * width + i;
                    Color32 tempPixel = pixels[index1];
                    pixels[index1] = pixels[index2];
                    pixels[index2] = tempPixel;
                }
            }
        }
    }

    // -----------------------------------------------------------------------------------------------------------------
    // SNAPSHOT DELAYED TAKINGS
    // -----------------------------------------------------------------------------------------------------------------
    public void TakeSnapshotAfterDelay(float delaySeconds, Action<Texture2D> doneCallback)
    {
        if (IsDebugMode)
        { 
        }

        // make sure the camera is ready
        if (IsCameraStarted == false)
        {
            // If the camera is not started, this returns without ever calling the callback.
            return;
        }

        StartCoroutine(TakeSnapshotAfterDelay_Coroutine(delaySeconds, doneCallback));
    }

    // -----------------------------------------------------------------------------------------------------------------
    private IEnumerator TakeSnapshotAfterDelay_Coroutine(float delaySeconds, Action<Texture2D> doneCallback)
    {
        if (IsDebugMode)
        {   
        }

        // wait
        if (delaySeconds > 0)
        {
            // A delay of zero or less takes the snapshot without yielding.
            yield return new WaitForSeconds(delaySeconds);
        }
        
        // take the snapshot
        Texture2D texture = TakeSnapshot();
        // TakeSnapshot checks the camera again here, so a camera stopped during the delay passes
        // null to the callback.
        if (doneCallback != null)
        {
            doneCallback(texture);
        }
    }

    // -----------------------------------------------------------------------------------------------------------------
    // DEVICE CAMERA SEARCH
    // -----------------------------------------------------------------------------------------------------------------
    private WebCamDevice GetFrontCamera()
    {
        if (IsDebugMode)
        {   
        }
        // Filling the cache here lets StartCamera work even if CacheDeviceCapabilities was never
        // called.
        if (cachedDevices == null)
        {
            CacheDeviceCapabilities();
        }

        foreach (WebCamDevice device in cachedDevices)
        {
            // The first front-facing device in the list wins.
            if (device.isFrontFacing == true)
            {
                return (device);
            }
        }
        // A default device has no name, which StartCamera treats as no camera found.
        return (new WebCamDevice());
    }

    // -----------------------------------------------------------------------------------------------------------------
    private WebCamDevice GetBackCamera()
    {
        if (IsDebugMode)
        { 
        }
        if (cachedDevices == null)
        {
            CacheDeviceCapabilities();
        }

        foreach (WebCamDevice device in cachedDevices)
        {
            // Any device not marked front-facing counts as back-facing; the first one in the list
            // wins.
            if (device.isFrontFacing == false)
            {
                return (device);
            }
        }
        return (new WebCamDevice());
    }

    // -----------------------------------------------------------------------------------------------------------------
    // PERMISSIONS HANDLING
    // -----------------------------------------------------------------------------------------------------------------
    private IEnumerator AskForAuthorization(UserAuthorization authorizationType, Action<bool> doneCallback)
    {
        if (IsDebugMode)
        {  
        }

        // first check if the user has already authorized
        if (Application.HasUserAuthorization(authorizationType))
        {
            // When authorization was already granted, the callback runs before the first yield,
            // which is within the StartCoroutine call itself.
            if (doneCallback != null)
            {
                doneCallback.Invoke(true);
            }
        }
        else
        {
            // ask the user
            if (IsDebugMode)
            {
            }

            // The request's result is polled once per frame until the prompt is answered. The
            // authorization is then read again, because the operation itself does not carry a
            // granted flag.
            AsyncOperation operation = Application.RequestUserAuthorization(authorizationType);
            while (operation.isDone == false)
            {
                yield return null;
            }
            
            // check the user's response
            bool success = Application.HasUserAuthorization(authorizationType);
            if (doneCallback != null)
            {
                doneCallback.Invoke(success);
            }
        }
    }
}
