// Stand-in for the Unity engine's Graphic and MaskableGraphic: a UI element drawn in its RectTransform, with a
// colour and a material, that raycasts can hit. Nothing is drawn here: the mesh and material are never rebuilt.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform)), RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        Color m_Color = Color.white;
        [SerializeField]
        Material m_Material;
        [SerializeField]
        bool m_RaycastTarget = true;

        protected static Texture2D s_WhiteTexture
        {
            get { return Texture2D.whiteTexture; }
        }

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual Material material
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        public virtual Texture mainTexture
        {
            get { return s_WhiteTexture; }
        }

        /// <summary>Whether raycasts (and so pointer events) can hit this graphic.</summary>
        public bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        /// <summary>Nothing is drawn here, so there is no mesh to rebuild.</summary>
        public virtual void SetVerticesDirty()
        {
        }

        /// <summary>Nothing is drawn here, so there is no material to rebuild.</summary>
        public virtual void SetMaterialDirty()
        {
        }

        [Obsolete("Use OnPopulateMesh(VertexHelper vh) instead.", false)]
        protected virtual void OnPopulateMesh(Mesh m)
        {
        }

        /// <summary>
        /// Whether the raycast filters on this object and its parents let a screen point through: a filter that
        /// says no stops it; a CanvasGroup that ignores parent groups makes the groups above it count no more.
        /// </summary>
        internal bool PassesRaycastFilters(Vector2 sp, Camera eventCamera)
        {
            var ignoreParentGroups = false;
            for (var t = transform; t != null; t = t.parent)
            {
                foreach (var component in t.GetComponents<Component>())
                {
                    var filter = component as ICanvasRaycastFilter;
                    if (filter == null || component is Behaviour && !((Behaviour)component).enabled)
                        continue;
                    var group = component as CanvasGroup;
                    if (group != null)
                    {
                        if (ignoreParentGroups)
                            continue;
                        if (group.ignoreParentGroups)
                            ignoreParentGroups = true;
                    }
                    if (!filter.IsRaycastLocationValid(sp, eventCamera))
                        return false;
                }
            }
            return true;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
