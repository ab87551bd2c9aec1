/*
 * Pooled list row that hosts one DebugMenuButton. Respawn builds the button stretched over this
 * element, rewires clicks and tooltips, and hands it the stored data. Despawn destroys the button
 * and clears the reference so Respawn can build it again.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DALVERO.Core.UI
{
    public class PoolListElement_DebugMenuButton : PoolListElement_ClickableDataElement<DebugMenuButton>
    {
        protected PoolObjectExtents _extents;

        public override PoolObjectExtents Extents
        {
            get
            {
                if (this._extents == null)
                {
                    this._extents = new PoolObjectExtents();
                    // Built once and reused: bounds centred at zero with the menu's 1024x32 button
                    // size.
                    this._extents.Bounds = new Bounds(Vector3.zero, (Vector3)DebugMenu.DefaultButtonSize);
                }
                return this._extents;
            }
        }

        public override void Respawn()
        {
            this._poolObject = new GameObject("MenuButton").AddComponent<DebugMenuButton>();
            Util.ResetAnchors(this._poolObject.GetOrAddComponent<RectTransform>(), this.transform, Util.AnchorPreset.FullStretchXY);
            this.RefreshClickEvents();
            this.RefreshTooltips();
            this._poolObject.SetData(this._data);
        }

        public override void Despawn()
        {
            if (this._poolObject != null)
            {
                GameObject.Destroy(this._poolObject.gameObject);
                this._poolObject = null;
            }
        }
    }
}
