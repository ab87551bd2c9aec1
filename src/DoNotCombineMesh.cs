/*
 * Empty marker component, addable from the Add Component menu; it holds no data or behaviour.
 */
using UnityEngine;
[System.Serializable]
[AddComponentMenu("DoNotCombineMesh")]
public class DoNotCombineMesh : MonoBehaviour { }
