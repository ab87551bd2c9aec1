/*
 * Builds and copies Unity UI RectTransforms. CreateUniformSubdivision splits a parent rectangle
 * into an equal grid of new child objects placed purely through anchors, and returns them in a
 * chosen traversal order. Copy transfers layout values from one RectTransform onto another object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DALVERO.Core.UI {
    public static class UIUtil {

        /// <summary>
        /// Cells are laid out in the parent's normalized 0-to-1 space, with row 0 at the top and
        /// column 0 at the left. The direction flags change only the order in which cells are
        /// created, named and stored, not where each cell sits.
        /// </summary>
        public static RectTransform[] CreateUniformSubdivision(RectTransform parent_, int columnCount_, int rowCount_, Vector2? margin_ = null, bool leftToRight_ = true, bool topToBottom_ = true, bool columnsFirst_ = true) {

            /////////////////////////////////////////////////////////////////////////////////////////
            // init and validate args
            if (parent_ == null) {
                Debug.LogError("Could not create rect transform children under null parent");
                return null;
            }
            // Bad counts are logged but not fatal: each count is passed through Util.Max with 1,
            // and the grid is still built.
            if (columnCount_ <= 0 || rowCount_ <= 0) {
                Debug.LogWarning("Could not create rect transform children with zero or less columns/rows");
                columnCount_ = Util.Max(columnCount_, 1);
                rowCount_ = Util.Max(rowCount_, 1);
            }

            /////////////////////////////////////////////////////////////////////////////////////////
            // calculate column and row size (based on subdividing from 0->1) and init return array
            float colSize = 1f / columnCount_;
            float rowSize = 1f / rowCount_;
            RectTransform[] ret = new RectTransform[columnCount_ * rowCount_];
            int retCount = 0;

            System.Action<int, int> cbCreateRectTransform = (row, col) => {
                GameObject go = new GameObject("New_GameObject_" + retCount);
                go.transform.SetParent(parent_.transform);
                RectTransform rt = go.GetOrAddComponent<RectTransform>();

                // Rows are counted from the top because anchor y grows upward. With 3 rows, row 0
                // spans y 2/3 to 1 and row 2 spans 0 to 1/3.
                rt.anchorMin = new Vector2(col * colSize, (rowCount_ - row - 1) * rowSize);
                rt.anchorMax = new Vector2(rt.anchorMin.x + colSize, rt.anchorMin.y + rowSize);

                // With the anchors spanning the cell, a negative sizeDelta shrinks the child
                // relative to that cell. A margin of (10, 10) makes each child 10 units narrower
                // and 10 units shorter than its cell.
                rt.sizeDelta = !margin_.HasValue ? Vector2.zero : -margin_.Value;

                // SetParent keeps the world position by default, which can leave a non-identity
                // local scale, rotation and offset under a transformed parent. These resets leave
                // the anchors alone deciding placement.
                rt.localScale = Vector3.one;
                rt.localEulerAngles = Vector3.zero;
                rt.anchoredPosition = Vector2.zero;
                rt.localPosition = rt.localPosition.ZeroZ();

                // retCount also feeds the object name, so ret[k] is the object whose name ends in
                // k.
                ret[retCount] = rt;
                retCount++;
            };

            /////////////////////////////////////////////////////////////////////////////////////////
            // loop depending on options on rows/columns and LtR or TtB
            if (columnsFirst_) {
                // Walks each row across all its columns before moving to the next row. For a 2x2
                // grid with leftToRight_ false, the (row, column) order is (0,1), (0,0), (1,1),
                // (1,0).
                for (int ir = !topToBottom_ ? (rowCount_ - 1) : 0; (!topToBottom_ ? ir >= 0 : ir < rowCount_); ir = (ir + (!topToBottom_ ? -1 : 1))) {
                    for (int ic = !leftToRight_ ? (columnCount_ - 1) : 0; (!leftToRight_ ? ic >= 0 : ic < columnCount_); ic = (ic + (!leftToRight_ ? -1 : 1))) {
                        cbCreateRectTransform(ir, ic);
                    }
                } 
            } else {
                // Column-major order: each column is walked through all its rows before the next
                // column starts.
                for (int ic = !leftToRight_ ? (columnCount_ - 1) : 0; (!leftToRight_ ? ic >= 0 : ic < columnCount_); ic = (ic + (!leftToRight_ ? -1 : 1))) {
                    for (int ir = !topToBottom_ ? (rowCount_ - 1) : 0; (!topToBottom_ ? ir >= 0 : ir < rowCount_); ir = (ir + (!topToBottom_ ? -1 : 1))) {
                        cbCreateRectTransform(ir, ic);
                    }
                }
            }

            return ret;
        }
        /// <summary>
        /// Extension method that renames the RectTransform obtained from target_ through
        /// GetOrAddComponent and copies scale, rotation, anchors, size, pivot and anchored position
        /// onto it. It returns null if either argument is null or no RectTransform is obtained.
        /// </summary>
        public static RectTransform Copy(this RectTransform source_, GameObject target_, string name_ = null) {

            if(source_ != null && target_ != null) {

                RectTransform rt = target_.GetOrAddComponent<RectTransform>();
                if(rt != null) {
                    // A null name defaults to the source name plus "(Copy)". Assigning rt.name
                    // renames the target GameObject itself.
                    if(name_ == null) name_ = source_.name + "(Copy)";
                    rt.name = name_;

                    rt.localScale = source_.localScale;
                    rt.rotation = source_.rotation;
                    rt.localEulerAngles = source_.localEulerAngles;
                    rt.anchorMin = source_.anchorMin;
                    rt.anchorMax = source_.anchorMax;
                    rt.sizeDelta = source_.sizeDelta;
                    rt.pivot = source_.pivot;
                    rt.anchoredPosition3D = source_.anchoredPosition3D;
                    // anchoredPosition3D already carries x and y, so this assignment writes the
                    // same two values again.
                    rt.anchoredPosition = source_.anchoredPosition;

                    return rt;
                }

            }

            return null;
        }

    }

}
