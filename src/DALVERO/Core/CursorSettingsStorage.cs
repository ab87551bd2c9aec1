/*
 * A settings asset listing cursor textures and hotspots per kind of UI target, loaded through
 * CoreData from Resources at "System/CursorSettingsStorage".
 */
using System;
using UnityEngine;
using UObject = UnityEngine.Object;

namespace DALVERO.Core {
  [Serializable]
  public class CursorSettingsStorage : ScriptableObject {
    [Serializable]
    public class CursorSetting {
      [SerializeField] public Texture2D cursorTexture;
      [SerializeField] public TargetType targetType;
      [SerializeField] public Vector2 hotspot;
    }
    
    /// <summary>
    /// The integer values are used as keys by CursorSettings, with None as 0.
    /// </summary>
    public enum TargetType {
      None,
      Button,
      TextInput,
      DraggableX,
      DraggableY,
      DraggableXY
    }
    
    public CursorSetting[] settings;

    public static CursorSettingsStorage instance {
      get {
        return CoreData<CursorSettingsStorage>.Resolve("System/");
      }
    }
  }
}
