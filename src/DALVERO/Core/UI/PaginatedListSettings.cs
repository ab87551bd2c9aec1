/*
 * Holds the serializable settings of a paginated list: the default element prefab and scale, the
 * layout mode with its static row and column counts or dynamic element size, margins, auto-resize
 * limits and smooth-scrolling options. As a struct, it is copied by value wherever it is assigned.
 */
using DALVERO.Log;
using DALVERO.SharedCore;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DALVERO.Core.UI
{
    [Serializable]
    public struct PaginatedListSettings
    {
        [SerializeField] public AssetManagerRef defaultElementPrefab;
        [SerializeField] public Vector3 defaultElementScale;
        [SerializeField] public PaginatedList.RowColumnMode rowColumnMode;
        [SerializeField] public int static_columnCount;
        [SerializeField] public int static_rowCount;
        [SerializeField] public Vector2 dynamic_elementSize;
        [SerializeField] public Vector2 elementMargin;
        [SerializeField] public bool autoResize;
        [SerializeField] public Vector2 autoResize_minSize;
        [SerializeField] public Vector2 autoResize_maxSize;
        [SerializeField] public Vector2 autoResize_spawnerSize;
        [SerializeField] public bool autoResize_maintainColumnCount;
        [SerializeField] public bool smoothScrollingEnabled;
        [SerializeField] public int smoothScrollPaddingSize;
        [SerializeField] public float smoothScrollSpeed;

        /// <summary>
        /// Each check compares against one enum value, so any other mode makes both return false.
        /// </summary>
        bool _IsDynamic() => rowColumnMode == PaginatedList.RowColumnMode.Dynamic;
        bool _IsStatic() => rowColumnMode == PaginatedList.RowColumnMode.Static;
    }
}
