using UnityEngine;
using UnityEngine.VR;
using System.Collections.Generic;

namespace Merge {
    /// <summary>
    /// Sizes the left and right eye cameras as side-by-side pixel rects, using the viewer's
    /// physical measurements in millimetres converted with the display's PPI.
    /// </summary>
    public static class MergeScreenManager {

        public static TextMesh Debugger;

        static List<Camera> camLeft;
        static List<Camera> camRight;
        static Camera camRaycast;

        // These values can be changed in your viewer model
        // Viewport size
        static float viewportWidth;
        static float viewportHeight;
        // Distance from bottom of the screen
        static float viewportBottom;
        // Distance from the middle of the screen
        static float viewportDivider;

        // Viewport positions in pixels
        static float viewportLeftXpos;
        static float viewportRightXpos;
        static float viewportYpos;

        // Size of the physical viewport in your viewer mold
        static readonly float viewboxWidth = 52.75f; // Maximum 86.8mm (Google Cardboard V2)  
        static readonly float viewboxHeight = 52.75f; // Maximum 121.7mm (Google Cardboard V2)

        // Distance from the bottom of the screen
        static readonly float viewboxBottom = 4.68f; // Distance from the bottom of the Display to the bottom of the viewbox and last row of pixels.

        // Distance from the middle of the screen
        static readonly float viewboxDivider = 2.25f; // Distance from the center of the display to the closest pixel on the left or right viewbox.

        // Distance between the touch surface and the lens plane. This might be different if you use a stylus.
        static readonly float stylusToLensDistance = 19; // The distance in millimeters from a finger's touchpoint to the center of the user's pupil.

        // Length of the border - Could be set to 0 for full screen rendering
        static readonly float screenBorder = 4f;

        // Position of the lens
        static float lensPosition = 30;

        /// <summary>
        /// Fallback density, used when Screen.dpi reports 0.
        /// </summary>
        static float displayPPI = 227;


        // Initialize the screen manager
        public static void Initialize() {

            // Density must be read before any millimetre-to-pixel conversion below.
            displayPPI = GetDevicePixelDensity();

            getCameras();
            SetViewPortResolutionAndPostion();
        }


        static void Debuger() {
        }

        static void getCameras() {
            Camera[] cams = null;
            cams = UnityEngine.Object.FindObjectsOfType<Camera>();

            camLeft = new List<Camera>();
            camRight = new List<Camera>();

            // Get all cameras
            foreach (Camera cam in cams) {
                // Cameras are matched by name substring, so any number of cameras per eye is
                // allowed. A name containing both strings lands in both lists.
                if (cam.name.Contains("MergeCameraLeft")) {
                    camLeft.Add(cam);
                }

                if (cam.name.Contains("MergeCameraRight")) {
                    camRight.Add(cam);
                }
            }

            // Find the raycast camera
            GameObject camRayCastObject = GameObject.Find("CameraRaycast");

            if (camRayCastObject)
                camRaycast = camRayCastObject.GetComponent<Camera>();
        }


        /// <summary>
        /// At 227 PPI, 52.75mm is about 471.4px, the bottom offset (4.68-4)mm is about 6.1px, and
        /// the divider is about 20.1px. On a 1920px-wide screen the left rect starts at x≈468.5 and
        /// the right at x≈980.1.
        /// </summary>
        static void SetViewPortResolutionAndPostion() {

            // Conver viewport to pixels and subtract border
            viewportWidth = ConvertToPixels(viewboxWidth);
            viewportHeight = ConvertToPixels(viewboxHeight);
            viewportBottom = ConvertToPixels(viewboxBottom) - ConvertToPixels(screenBorder);
            viewportDivider = ConvertToPixels(viewboxDivider);

            // Set left camera
            viewportYpos = viewportBottom;
            // Screen.width / 2 is integer division, so a 1081px-wide screen gives 540.
            viewportLeftXpos = Screen.width / 2 - viewportDivider - viewportWidth;

            foreach (Camera cam in camLeft) {
                cam.pixelRect = new Rect(viewportLeftXpos, viewportYpos, viewportWidth, viewportHeight);
            }

            // Set right camera
            viewportRightXpos = Screen.width / 2 + viewportDivider;

            foreach (Camera cam in camRight) {
                cam.pixelRect = new Rect(viewportRightXpos, viewportYpos, viewportWidth, viewportHeight);
            }

            // Show resolution
            if (Debugger != null)
                Debugger.text += "\nvr res " + viewportWidth + " x " + viewportHeight;
        }

        /// <summary>
        /// Desktop layout: each eye gets an integer half of the screen, and the raycast camera
        /// spans both.
        /// </summary>
        static void SetViewPortResolutionAndPostionDesktop() {
            viewportHeight = Screen.height;
            viewportWidth = Screen.width / 2;

            foreach (Camera cam in camLeft) {
                cam.pixelRect = new Rect(0, 0, viewportWidth, viewportHeight);
            }

            foreach (Camera cam in camRight) {
                cam.pixelRect = new Rect(Screen.width / 2, 0, viewportWidth, viewportHeight);
            }

            if (camRaycast)
                camRaycast.pixelRect = new Rect(0, 0, viewportWidth * 2, viewportHeight);
        }


        public static void CheckLensPositions() {
        }

        static void GetTouchesForLensPosition() {
            // Loop through all active touches and detect
            // if the positions are left or right of the blue line.
            // If left move left camera, if right move right camera.
            for (int i = 0; i < Input.touchCount; i++) {
                CalculateLensPosition(Input.GetTouch(i).position);
            }

        }


        // Detects whether the touch is on the left or right lens and moves the cameras accordingly
        static void CalculateLensPosition(Vector2 touchPoint) {
            // Get touch distance from the center of the screen ( pixels )
            float touchDistancePx = Mathf.Abs(touchPoint.x - Screen.width / 2);

            // Check whether touch is left or right of screen
            float sign = 1;
            // A touch exactly on the centre line keeps sign 1 and counts as right.
            if (touchPoint.x < Screen.width / 2) {
                sign = -1;
            }

            if (touchPoint.x > Screen.width / 2) {
                sign = 1;
            }

            // At 227 PPI, a touch 100px from the centre gives 100/227*25.4≈11.19mm, plus 19mm, for
            // a lens position of about 30.2mm.
            lensPosition = (ConvertToMilimeters(touchDistancePx) + stylusToLensDistance) * sign;

            ModifyCameraPosition(lensPosition);

            // Emit a debug message on screen
            if (Debugger != null)
                Debugger.text += "\n" + lensPosition;
        }

        // Orients the camera based on the desired lens position
        static void ModifyCameraPosition(float offset) {
            // An offset of exactly 0 moves neither camera. The division by 100 turns 30.2mm into
            // 0.302 units.
            if (offset < 0) {
                foreach (Camera cam in camLeft) {
                    cam.transform.localPosition = new Vector3((offset / 100), Camera.main.transform.position.y, Camera.main.transform.position.z);
                }
            }

            if (offset > 0) {
                foreach (Camera cam in camRight) {
                    cam.transform.localPosition = new Vector3((offset / 100), Camera.main.transform.position.y, Camera.main.transform.position.z);
                }
            }

        }

        // HELPER FUNCTIONS

        static float ConvertToPixels(float mm) {
            // 0.03937 is inches per millimetre, 1/25.4 rounded, so a millimetre-to-pixel-and-back
            // round trip is not exact.
            float pixels = mm * 0.03937f * displayPPI;
            return pixels;
        }

        static float ConvertToMilimeters(float pixels) {
            float milimeters = (pixels / displayPPI) * 25.4f;
            return milimeters;
        }

        static float GetDevicePixelDensity() {
            return Screen.dpi != 0 ? Screen.dpi : displayPPI ;
        }

    }

}
