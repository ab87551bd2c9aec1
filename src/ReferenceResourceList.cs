/*
 * Exposes a serialized array of Unity objects on a component that also runs in edit mode; its
 * InspectorButton attributes name ClearAll and PopulateWithAllResources, both with DirtyObject
 * set.
 */
using System;
using DALVERO.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using SharedCore.Util;
using Extensions;
using DALVERO.SharedCore.Attributes;

[ExecuteInEditMode]
public class ReferenceResourceList : MonoBehaviour {
    [InspectorButton("ClearAll", "Clear All Resources", DirtyObject = true)]
    [InspectorButton("PopulateWithAllResources", "Populate with All Resources", DirtyObject = true)]
    public UnityEngine.Object[] resources;
}
