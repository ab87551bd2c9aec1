/*
 * Gives each ScriptableObject type one lazily created shared instance, loaded from Resources. If
 * no asset is found at the path, a new empty instance is used instead. After the first call the
 * instance is cached for that type, so the path arguments of later calls are ignored.
 */
using UnityEngine;

namespace DALVERO.Core {
  public static class CoreData<T> where T : ScriptableObject {
    private static T _instance;
    private static T _instanceEditorOnly;

    public static T Resolve(string relativeFolder = "", string filename = null) {
      if (CoreData<T>._instance == null) {
        CoreData<T>._instance = Resources.Load<T>(CoreData<T>.ConcatPath(relativeFolder, filename));
        
        if (CoreData<T>._instance == null) {
          CoreData<T>._instance = ScriptableObject.CreateInstance<T>();
        }
      }

      return CoreData<T>._instance;
    }

    /// <summary>
    /// Both arguments are ignored here. This is a separate, always newly created instance that is
    /// never loaded from Resources.
    /// </summary>
    public static T ResolveEditor(string relativeFolder = "", string filename = null) {
      if (CoreData<T>._instanceEditorOnly == null) {
        CoreData<T>._instanceEditorOnly = ScriptableObject.CreateInstance<T>();
      }

      return CoreData<T>._instanceEditorOnly;
    }

    /// <summary>
    /// An empty filename falls back to the type name. Examples: ("System/", null) gives
    /// "System/CursorSettingsStorage", and ("Preseed", "X") gives "Preseed/X".
    /// </summary>
    private static string ConcatPath(string relativeFolder, string filename) {
      if (string.IsNullOrEmpty(filename)) {
        filename = typeof(T).Name;
      }

      return string.IsNullOrEmpty(relativeFolder) || relativeFolder[relativeFolder.Length - 1] == '/'
        ? relativeFolder + filename
        : relativeFolder + "/" + filename;
    }
  }
}
