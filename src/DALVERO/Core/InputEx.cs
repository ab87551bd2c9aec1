using DALVERO.SharedCore;
using log4net;
using System.Collections.Generic;
using System;
using System.Linq;

namespace DALVERO.Core {
	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.EventSystems;

	[System.Serializable]
	[AddComponentMenu("")]
	public class InputEx : MonoBehaviour	{
		private static readonly ILog logger = LogManager.GetLogger (System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		public const string AXIS_MOUSE_SCROLL_WHEEL = "Mouse ScrollWheel";
		public const string AXIS_MOUSE_X = "Mouse X";
		public const string AXIS_MOUSE_Y = "Mouse Y";
		
		public const int MaxTouches = 5;

		public const float DefaultSensitivity = 0.3f;


		[SerializeField]
		private Vector3 mousePosition = Vector3.zero;

		[SerializeField]
		private bool mouseConsumed = false;
		[SerializeField]
		private bool wheelConsumed = false;

		[SerializeField]
		private Vector3 mouseDownPosition = Vector3.zero;
		[SerializeField]
		private bool lastCursorLocked = false;

		[SerializeField]
		private bool isShooterCamera = false;
		[SerializeField]
		private bool isMousePositionFrozen = false;
		[SerializeField]
		private bool isCameraTargetLocked = false;

		[SerializeField]
		private bool clickedThisFrame = false;

		[SerializeField]
		private TouchInfo[] touches = new TouchInfo[MaxTouches];
		[SerializeField]
		private List<VirtualStick> sticks = new List<VirtualStick>();

		// overrides
		[SerializeField]
		private List<string> overrideButtonsDown = new List<string>();
		[SerializeField]
		private List<string> overrideButtonsUp = new List<string>();
		[SerializeField]
		private List<string> overrideButtonsPressed = new List<string>();
		[SerializeField]
		private List<KeyCode> overrideKeysDown = new List<KeyCode>();
		[SerializeField]
		private List<KeyCode> overrideKeysUp = new List<KeyCode>();
		[SerializeField]
		private List<KeyCode> overrideKeysPressed = new List<KeyCode>();


		[SerializeField]
		private int lastUpdateFrame = -1;
		[SerializeField]
		private List<string> keysConsumed = new List<string>();

		[SerializeField]
		private int activeTouch = -1;
		[SerializeField]
		private int firstTouch = -1;

		[SerializeField]
		private Vector2 lastMousePosition = -Vector2.one;

		[SerializeField]
		private float mouseSensitivity = 30.0f;



		public static InputEx instance {
			get {
				return ServiceLocator.instance.Resolve<InputEx>();
			}
		}

		public Vector3 MousePosition {
			get {
				UpdateInput();
				if (firstTouch > -1) {
					return touches[firstTouch].position;
				} else {
					return touches[0].position;
				}
			}
		}

		public bool MouseOnScreen {
			get {
				Vector3 mousePos = mousePosition;
				if (mousePos.x < 0.0f) {
					return false;
				} else if (mousePos.y < 0.0f) {
					return false;
				} else if (mousePos.x > Screen.width) {
					return false;
				} else if (mousePos.y > Screen.height) {
					return false;
				}

				return true;
			}
		}
		
		public string InputString {
			get {
				UpdateInput();
				
				string inputString = Input.inputString;
				for (int i = 0; i < keysConsumed.Count; i++) {
					string str = keysConsumed[i];
					int lastOccurrenceAt = inputString.LastIndexOf(str);
					if (lastOccurrenceAt != -1) {
						inputString = inputString.Remove(lastOccurrenceAt, str.Length);
					}
				}
				
				return inputString;
			}
		}

		public Vector3 MouseDownPosition {
			get {
				UpdateInput();
				return mouseDownPosition;
			}
		}

		public bool ClickedThisFrame {
			get {
				UpdateInput();
				return clickedThisFrame;
			}
		}

		public float MouseSensitivity {
			get { return PlayerPrefs.GetFloat("InputEx.instance.MouseSensitivity", DefaultSensitivity); }
			set { PlayerPrefs.SetFloat("InputEx.instance.MouseSensitivity", value); mouseSensitivity = value * value * 30.0f; }
		}


		/// Shooter camera offset values

		public bool IsShooterCamera {
			get { return isShooterCamera; }
			set { isShooterCamera = value; }
		}

		public bool IsMousePositionFrozen {
			get { return isMousePositionFrozen; }
			set { isMousePositionFrozen = value; }
		}

		public bool IsCameraTargetLocked {
			get { return isCameraTargetLocked; }
			set { isCameraTargetLocked = value; }
		}

		void Start() {
			// Setup Defaults
			// Setup Mouse Speed
			MouseSensitivity = PlayerPrefs.GetFloat("InputEx.instance.MouseSensitivity", DefaultSensitivity);

			ClearInput();
		}

		public void ClearInput() {
			overrideButtonsDown.Clear();
			overrideButtonsUp.Clear();
			overrideButtonsPressed.Clear();
			overrideKeysDown.Clear();
			overrideKeysUp.Clear();
			overrideKeysPressed.Clear();
		}

		private void UpdateInput() {
			// Check if we've already updated this frame.
			if (lastUpdateFrame == Time.frameCount) {
				return;
			}
			lastUpdateFrame = Time.frameCount;

			// Reset/Clear User Input request flag/flags
			clickedThisFrame = false;
			mouseConsumed = false;
			wheelConsumed = false;
			
			keysConsumed.Clear();
			
			overrideButtonsDown.Clear();
			overrideButtonsUp.Clear();
			overrideKeysDown.Clear();
			overrideKeysUp.Clear();
			
			// Clear current touches
			for(int i = 0; i < touches.Length; i++) {
				touches[i].down = false;
				touches[i].up = false;
				if (!touches[i].pressed) {
					touches[i].active = false;
				}
				
				touches[i].handled = false;
				touches[i].pressed = false;

				// If the touch isn't active, the fingerId isn't valied so reset it.
				if (!touches[i].active) {
					touches[i].fingerId = -1;
				}
			}
			
			if (!FocusHandler.instance.Focused) {
				return;
			}

			// Find the current mouse position.
			if (Cursor.lockState != CursorLockMode.Locked) {
				mousePosition = Input.mousePosition;
			} else {
				if (isShooterCamera && !isCameraTargetLocked) {
					// center the mouse for the first person camera just to be safe.
					mousePosition = new Vector3(Screen.width / 2.0f, Screen.height / 2.0f, 0.0f);
				} else if (isMousePositionFrozen || !lastCursorLocked) {
					// We've just aligned the mouse to our target, we shouldn't re-record the mouse position.
					// And the last frame we weren't locked so align the mouse to the last position.
					if(lastMousePosition != -Vector2.one) {
						mousePosition = lastMousePosition;
					}
				}
			}
			if (!isMousePositionFrozen) {
				if(!isShooterCamera || isCameraTargetLocked) {
					if (Cursor.lockState == CursorLockMode.Locked) {
						mousePosition.x = Mathf.Clamp(mousePosition.x + mouseSensitivity * Input.GetAxisRaw(AXIS_MOUSE_X), 0, Screen.width);
						mousePosition.y = Mathf.Clamp(mousePosition.y + mouseSensitivity * Input.GetAxisRaw(AXIS_MOUSE_Y), 0, Screen.height);
					}
				}
			}
			lastMousePosition = mousePosition;
			lastCursorLocked = (Cursor.lockState == CursorLockMode.Locked);

			
			if (Input.GetMouseButtonDown(0)) {
				mouseDownPosition = Input.mousePosition;
				clickedThisFrame = true;
			}
			
#if !(UNITY_ANDROID || UNITY_IOS || UNITY_WP8 || UNITY_BB10) && !UNITY_METRO
			// For windows only
			bool useTouches = false;
#else 
			bool useTouches = false;
#endif
			
			// Update touch inputOverride values.
			if (useTouches) {
				for (int i = 0; i < Input.touchCount; i++) {
					var touch = Input.GetTouch(i);

					int index = -1;
					for (int j = 0; j < touches.Length; j++) {
						if (touches[j].fingerId == touch.fingerId) {
							index = j;
							break;
						}
						else if (touches[j].fingerId == -1) {
							index = j;
						}
					}
					if (index >= touches.Length) {
						if (logger.IsWarnEnabled) {
							logger.Warn("touches > " + touches.Length + "?!", this);
						}
						continue;
					}
					if (index < 0) {
						if (logger.IsWarnEnabled) {
							logger.Warn("index is - 1, unhandled touch " + touches.Length + "?!", this);
						}
						continue;
					}
					// Update fingerId - pressed flag is set every update,
					// unpressed updates handled below so taps on the same screen position are Found
					touches[index].fingerId = touch.fingerId;
					touches[index].position = touch.position;
					touches[index].deltaPosition = touch.deltaPosition;
					
					switch (touch.phase) {
					case TouchPhase.Began:
						if (!touches[index].pressed) {
							touches[index].down = true;
							touches[index].pressed = true;
							touches[index].active = true;
							touches[index].downPosition = touches[index].position;
						}
						break;
					case TouchPhase.Moved:
						touches[index].pressed = true;
						touches[index].active = true;
						break;
					case TouchPhase.Stationary:
						touches[index].pressed = true;
						touches[index].active = true;
						break;
					case TouchPhase.Ended:
					case TouchPhase.Canceled:
						touches[index].pressed = false;
						touches[index].up = true;
						break;
					}
				}
			} else {
				// Mouse Emulation
				touches[0].position = new Vector2(mousePosition.x, mousePosition.y);

				if (!TouchOutOfBounds(touches[0].position)) {
					touches[0].down = Input.GetMouseButtonDown(0);
					touches[0].pressed = Input.GetMouseButton(0);
					touches[0].up = Input.GetMouseButtonUp(0);
					// Start mouse position
					if (touches[0].down) {
						touches[0].downPosition = touches[0].position;
					}
				}
				touches[0].active = true;
			}
			
			// Update Sticks
			for(int i = 0; i < sticks.Count; i++) {
				var stick = sticks[i];
				
				var xa = Input.GetAxisRaw(stick.xAxis);
				var ya = Input.GetAxisRaw(stick.yAxis);
				
				stick.active = false;
				
				// Default is no joystick movement
				stick.curPosition = new Vector2(xa, ya).normalized;
			}
			
			for(int i = 0; i < touches.Length; i++) {
				if (touches[i].active && !touches[i].handled) {
					for(int j = 0; j < sticks.Count; j++) {
						if (sticks[j].bounds.Contains(touches[i].downPosition)) {
							touches[i].handled = true;
							if (touches[i].pressed) {
								var pos = ComputeStickAxes(sticks[j], touches[i]);
								sticks[j].curPosition = pos;
								sticks[j].active = true;

								// Check to see restart where the finger is now
								if (!sticks[j].stationary) {
									sticks[j].center = touches[i].downPosition;
								}
							}
						}
					}
				}
			}
			
			// Find first valid touch as active
			activeTouch = -1;
			firstTouch = -1;
			for(int i = 0; i < touches.Length; i++) {
				if (touches[i].active && !touches[i].handled) {
					activeTouch = i;
					firstTouch = i;
					break;
				}
			}
			
			// If we asked to consume the mouse buttons, proceed as such.
			if (mouseConsumed && activeTouch > -1) {
				if (logger.IsDebugEnabled) {
					logger.Debug("InputEx mouseConsumed so setting activeTouch to handled.");
				}
				touches[activeTouch].handled = true;
				int startTouchAt = activeTouch + 1;
				activeTouch = -1;
				for(int i = startTouchAt; i < touches.Length; i++) {
					if (touches[i].active && !touches[i].handled) {
						activeTouch = i;
						break;
					}
				}
			}
		}
		
		private Vector2 ComputeStickAxes(VirtualStick stick, TouchInfo touch) {
			Vector2 res;
			
			if (stick.stationary) {
				var x = (touch.position.x - stick.bounds.x);
				var y = (touch.position.y - stick.bounds.y);
				
				x = ((2.0f * x / stick.bounds.width) - 1.0f);
				y = ((2.0f * y / stick.bounds.height) - 1.0f);
				
				x = Mathf.Clamp(x, -1.0f, 1.0f); 
				y = Mathf.Clamp(y, -1.0f, 1.0f);
				
				res = new Vector2(x,y);
			}
			else {
				// Compute values for the stick
				var x = (touch.position.x - touch.downPosition.x) / stick.size.x;
				var y = (touch.position.y - touch.downPosition.y) / stick.size.y;
				
				if (!stick.roundCorners) {
					x = Mathf.Clamp(x, -1.0f, 1.0f); 
					y = Mathf.Clamp(y, -1.0f, 1.0f);
				}
				
				res = new Vector2(x,y);
			}
			
			if (string.IsNullOrEmpty(stick.xAxis)) {
				res.x = 0.0f;
			}
			if (string.IsNullOrEmpty(stick.yAxis)) {
				res.y = 0.0f;
			}
			
			if (Mathf.Abs(stick.curPosition.x) > Mathf.Abs(res.x)) {
				res.x = stick.curPosition.x;
			}
			if (Mathf.Abs(stick.curPosition.y) > Mathf.Abs(res.y)) {
				res.y = stick.curPosition.y;
			}
			
			if (res.sqrMagnitude > 1.0f && stick.roundCorners) {
				res.Normalize();
			}
			
			return res;
		}

		private bool TouchOutOfBounds(Vector2 pos) {
			if (pos.x < 0.0f || pos.y < 0.0f || pos.x > Screen.width || pos.y > Screen.height) {
				return true;
			}
			return false;
		}

		public void ConsumeMouseButtons() {
			// The frame's reset runs first, so it does not clear what is consumed now.
			UpdateInput();
			mouseConsumed = true;
		}

		public void ConsumeMouseWheel() {
			UpdateInput();
			wheelConsumed = true;
		}
		
		public void CenterMouse() {
			mousePosition = new Vector3(Screen.width / 2.0f, Screen.height / 2.0f, 0.0f);
		}

		public void ConsumeKey(KeyCode keyCode) {
			UpdateInput();
			String keyName = Convert.ToString(keyCode);
			
			if (!keysConsumed.Contains(keyName)) {
				keysConsumed.Add(keyName);
			}
			
			// Hack to improve accuracy when consuming letters
			if (Char.IsLetter(keyName[0])) {
				if (Char.IsLower(keyName[0])) {
					keyName = keyName.ToUpper();
				} else {
					keyName = keyName.ToLower();
				}
				
				// Add the other version of the case
				if (!keysConsumed.Contains(keyName)) {
					keysConsumed.Add(keyName);
				}   
			}
		}
		
		public void SendButtonDown(string button) {
			UpdateInput();
			if(!overrideButtonsDown.Contains(button)) {
				overrideButtonsDown.Add(button);
			}
			if(!overrideButtonsPressed.Contains(button)) {
				overrideButtonsPressed.Add(button);
			}
		}
		
		public void SendButtonUp(string button) {
			UpdateInput();
			overrideButtonsUp.Add(button);
			overrideButtonsPressed.Remove(button);
		}
		
		public void SendKeyDown(KeyCode key) {
			UpdateInput();
			if(!overrideKeysDown.Contains(key)) {
				overrideKeysDown.Add(key);
			}
			if(!overrideKeysPressed.Contains(key)) {
				overrideKeysPressed.Add(key);
			}
		}
		
		public void SendKeyUp(KeyCode key) {
			overrideKeysUp.Add(key);
			overrideKeysPressed.Remove(key);
			overrideKeysDown.Remove(key);
		}

		public void ClearVirtualSticks() {
			sticks.Clear();
		}

		public int AddVirtualStick(Rect bounds, Vector2 size, string xAxis, string yAxis, bool roundCorners) {
			VirtualStick stick = new VirtualStick();
			stick.bounds = bounds;
			stick.xAxis = xAxis;
			stick.yAxis = yAxis;
			stick.stationary = false;
			stick.size = size;
			stick.roundCorners = roundCorners;
			
			sticks.Add(stick);
			return sticks.Count - 1;
		}

		public int AddVirtualStickStationary(Rect bounds, string xAxis, string yAxis, bool roundCorners) {
			VirtualStick stick = new VirtualStick();
			stick.bounds = bounds;
			stick.xAxis = xAxis;
			stick.yAxis = yAxis;
			stick.stationary = true;
			stick.size = new Vector2(bounds.width / 2.0f, bounds.height / 2.0f);
			stick.center = new Vector2(bounds.x + (bounds.width / 2.0f), bounds.y + (bounds.height / 2.0f));
			stick.roundCorners = roundCorners;
			
			sticks.Add(stick);
			return sticks.Count - 1;
		}

		public int VirtualStickCount() {
			return sticks.Count;
		}
		
		public VirtualStick GetVirtualStick(int i) {
			return sticks[i];
		}
		
		public VirtualStick GetVirtualStickForAxis(string axis) {
			for(int i = 0; i < sticks.Count; i++) {
				VirtualStick s = sticks[i];
				if (s.xAxis == axis || s.yAxis == axis) {
					return s;
				}
			}
			return null;
		}

		public float GetAxis(string axisName) {
			UpdateInput();
			if (wheelConsumed && axisName == AXIS_MOUSE_SCROLL_WHEEL) {
				return 0.0f;
			}
			
			for(int i = 0; i < sticks.Count; i++) {
				if (axisName == sticks[i].xAxis) { 
					return sticks[i].curPosition.x;
				} else if (axisName == sticks[i].yAxis) {
					return sticks[i].curPosition.y;
				}
			}
			
			return Input.GetAxis(axisName);
		}
		
		public float GetAxisRaw(string axisName) {
			UpdateInput();
			if (wheelConsumed && axisName == AXIS_MOUSE_SCROLL_WHEEL) {
				return 0.0f;
			}
			
			for(int i = 0; i < sticks.Count; i++) {
				if (axisName == sticks[i].xAxis) { 
					return sticks[i].curPosition.x;
				} else if (axisName == sticks[i].yAxis) {
					return sticks[i].curPosition.y;
				}
			}
			return Input.GetAxisRaw(axisName);
		}
		
		public bool GetButton(string buttonName) {
			if (overrideButtonsPressed.Contains(buttonName)) {
				return true;
			}
			return Input.GetButton(buttonName);
		}
		
		public bool GetButtonDown(string buttonName) {
			UpdateInput();
			if (overrideButtonsDown.Contains(buttonName)) {
				return true;
			}
			return Input.GetButtonDown(buttonName);
		}
		
		public bool GetButtonUp(string buttonName) {
			UpdateInput();
			if (overrideButtonsUp.Contains(buttonName)) {
				return true;
			}
			return Input.GetButtonUp(buttonName);
		}
		
		public void ClearButton(string buttonName) {
			if (overrideButtonsPressed.Contains(buttonName)) {
				overrideButtonsPressed.Remove(buttonName);
			}
		}

		public bool GetKey(KeyCode key) {
			UpdateInput();
			if (mouseConsumed && key == KeyCode.Mouse0) {
				return false;
			}
			if (overrideKeysPressed.Contains(key)) {
				return true;
			}
			return Input.GetKey(key);
		}
		
		public bool GetKeyDown(KeyCode key) {
			UpdateInput();
			if (mouseConsumed && key == KeyCode.Mouse0) {
				return false;
			}
			if (overrideKeysDown.Contains(key)) {
				return true;
			}
			return Input.GetKeyDown(key);
		}
		
		public bool GetKeyUp(KeyCode key) {
			UpdateInput();
			if (mouseConsumed && key == KeyCode.Mouse0) {
				return false;
			}
			// do not override keyUp to force exit from TimeLine level
			return Input.GetKeyUp(key);
		}
		
		public bool GetMouseButton(int button) {
			UpdateInput();
			if (button == 0) {
				if (activeTouch == -1 || mouseConsumed) {
					return false;
				}
				return touches[activeTouch].pressed;
			}
			
			return Input.GetMouseButton(button);
		}
		
		public bool GetMouseButtonDown(int button) {
			UpdateInput();
			if (button == 0) {
				if (activeTouch == -1 || mouseConsumed) {
					return false;
				}
				return touches[activeTouch].down;
			}
			
			return Input.GetMouseButtonDown(button);
		}
		
		public bool GetMouseButtonUp(int button) {
			UpdateInput();
			if (button == 0) {
				if (activeTouch == -1 || mouseConsumed) {
					return false;
				}
				return touches[activeTouch].up;
			}
			
			return Input.GetMouseButtonUp(button);
		}
		
		public Vector2 GetTouchPos(int finger) {
			UpdateInput();
			if (finger >= touches.Length) {
				return Vector2.zero;
			}
			return touches[finger].position;
		}
		
		public Vector2 GetTouchDownPos(int finger) {
			UpdateInput();
			if (finger >= touches.Length) {
				return Vector2.zero;
			}
			
			return touches[finger].downPosition;
		}
		
		public Vector2 GetTouchDeltaPos(int finger) {
			UpdateInput();
			if (finger >= touches.Length) {
				return Vector2.zero;
			}
			
			return touches[finger].deltaPosition;
		}
		
		public bool GetTouchPressed(int finger) {
			UpdateInput();
			if (finger >= touches.Length) {
				return false;
			}
			
			return touches[finger].pressed;
		}
		
		public bool GetTouchDown(int finger) {
			UpdateInput();
			if (finger >= touches.Length) {
				return false;
			}
			return touches[finger].down;
		}
		
		public bool GetTouchUp(int finger) {
			UpdateInput();
			if (finger >= touches.Length) {
				return true;
			}
			return touches[finger].up;
		}

		public bool GetTouchHandled(int finger) {
			UpdateInput();
			if (finger >= touches.Length) {
				return false;
			}
			return touches[finger].handled;
		}

		public virtual bool IsPointerOverUi() {
			return EventSystem.current.IsPointerOverGameObject(PointerInputModule.kMouseLeftId)
				|| EventSystem.current.IsPointerOverGameObject(0)
				|| EventSystem.current.IsPointerOverGameObject(1);
		}
	}
}
