using System;
using DALVERO.SharedCore;
using UnityEngine;

namespace DALVERO.Core {
  /// <summary>
  /// Used to track window focus state.
  /// </summary>
  [Serializable]
  [AddComponentMenu("")]
  public class FocusHandler : MonoBehaviour {
    /// <summary>
    /// Assumed focused until Unity first reports a focus change.
    /// </summary>
    private bool focused = true;

    /// <summary>
    /// Is the game window focused?
    /// </summary>
    public bool Focused { get { return this.focused; } }

    public static FocusHandler instance {
      get { return ServiceLocator.instance.Resolve<FocusHandler>(); }
    }

    /// <summary>
    /// Unity calls this whenever the game window gains or loses focus.
    /// </summary>
    private void OnApplicationFocus(bool focus) {
      this.focused = focus;
    }
  }
}
