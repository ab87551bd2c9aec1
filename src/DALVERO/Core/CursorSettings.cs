/*
 * Switches the hardware cursor according to the kind of UI object assigned to Target. Awake builds
 * a map from target-type numbers to the cursor settings held in CursorSettingsStorage. The Target
 * setter then calls Cursor.SetCursor only when the chosen setting actually changes.
 */
using System;
using System.Collections.Generic;
using DALVERO.Core.UI;
using DALVERO.SharedCore;
using UnityEngine;
using UnityEngine.UI;
using UObject = UnityEngine.Object;

namespace DALVERO.Core {
  [Serializable]
  [AddComponentMenu("")]
  public class CursorSettings : MonoBehaviour {
    /// <summary>
    /// The keys are the integer values of CursorSettingsStorage.TargetType. Awake must run before
    /// Target is set, because the setter reads this map.
    /// </summary>
    private Dictionary<Int32, CursorSettingsStorage.CursorSetting> _settingsMap;
    private CursorSettingsStorage.CursorSetting _currentSetting;
    private UObject _target;

    public static CursorSettings instance {
      get {
        return ServiceLocator.instance.Resolve<CursorSettings>();
      }
    }

    public UObject Target {
      get { return this._target; }
      set {
        if(this._target == value) {
          return;
        }
        this._target = value;

        // TargetType.None is used for any target that is neither a button nor an input field.
        var targetType = (int)CursorSettingsStorage.TargetType.None;
        if (this._target != null) {
          if (this._target is Button || this._target is UIButton) {
            targetType = (int)CursorSettingsStorage.TargetType.Button;
          }
          else if (this._target is InputField) {
            targetType = (int)CursorSettingsStorage.TargetType.TextInput;
          }
        }

        // Only None, Button and TextInput are chosen here. A type with no map entry resets to the
        // default cursor, but only when a custom cursor is currently set.
        if (this._settingsMap.TryGetValue(targetType, out var newSetting) && newSetting != this._currentSetting) {
          this._currentSetting = newSetting;
          Cursor.SetCursor(newSetting.cursorTexture, newSetting.hotspot, CursorMode.Auto);
        }
        else if (newSetting == null && this._currentSetting != null) {
          this._currentSetting = null;
          Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }
      }
    }

    private void Awake() {
      this._settingsMap = new Dictionary<Int32, CursorSettingsStorage.CursorSetting>(new EquatableComparer<Int32>());

      var settings = CursorSettingsStorage.instance.settings;
      if (settings != null) {
        foreach (var setting in settings) {
          // If several settings share a targetType, the last one in the array is kept.
          this._settingsMap[(Int32)setting.targetType] = setting;
        }
      }
    }
  }
}
