/*
 * Empty component marked to run in edit mode and hidden from the Add Component menu.
 */
using System;
using UnityEngine;

namespace DALVERO.Core {
  [Serializable]
  [AddComponentMenu("")]
  [ExecuteInEditMode]
  public class EditorEnabledMonoBehaviour : MonoBehaviour {
  }
}
