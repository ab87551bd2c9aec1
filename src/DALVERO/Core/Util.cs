using System.Collections.Generic;
using System.Linq;
using DALVERO.SharedCore;
using UnityEngine;
using UnityEngine.UI;
using DALVERO.Core.UI;

namespace DALVERO.Core
{
    public static class Util
    {
        /// <summary>
        /// The screen's dots per inch.
        /// </summary>
        public static float dpi
        {
            get { return Screen.dpi; }
        }

        /// <summary>
        /// Where a rectangle sits in its parent: anchors at a corner, the middle, along an edge, or over all of it.
        /// </summary>
        public enum AnchorPreset
        {
            TopLeft,
            TopRight,
            MiddleCenter,
            TopStretchX,
            BottomStretchX,
            FullStretchXY
        }

        /// <summary>
        /// Puts the rectangle under the parent (keeping its local pose) with the preset's anchors, its pivot in the
        /// middle, at the anchors with no size beyond them.
        /// </summary>
        public static void ResetAnchors(RectTransform rectTransform, Transform parent, AnchorPreset preset)
        {
            rectTransform.SetParent(parent, false);
            switch (preset)
            {
                case AnchorPreset.TopLeft:
                    rectTransform.anchorMin = rectTransform.anchorMax = new Vector2(0, 1);
                    break;
                case AnchorPreset.TopRight:
                    rectTransform.anchorMin = rectTransform.anchorMax = new Vector2(1, 1);
                    break;
                case AnchorPreset.MiddleCenter:
                    rectTransform.anchorMin = rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
                    break;
                case AnchorPreset.TopStretchX:
                    rectTransform.anchorMin = new Vector2(0, 1);
                    rectTransform.anchorMax = new Vector2(1, 1);
                    break;
                case AnchorPreset.BottomStretchX:
                    rectTransform.anchorMin = new Vector2(0, 0);
                    rectTransform.anchorMax = new Vector2(1, 0);
                    break;
                case AnchorPreset.FullStretchXY:
                    rectTransform.anchorMin = new Vector2(0, 0);
                    rectTransform.anchorMax = new Vector2(1, 1);
                    break;
            }
            rectTransform.pivot = new Vector2(0.5f, 0.5f);
            rectTransform.sizeDelta = Vector2.zero;
            rectTransform.anchoredPosition = Vector2.zero;
        }

        /// <summary>
        /// Back to its parent's origin, unrotated, at scale 1.
        /// </summary>
        public static void ResetTransform(this Transform transform)
        {
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
        }

        /// <summary>
        /// At its anchors, unrotated, at scale 1.
        /// </summary>
        public static void ResetTransform(this RectTransform rectTransform)
        {
            rectTransform.anchoredPosition3D = Vector3.zero;
            rectTransform.localRotation = Quaternion.identity;
            rectTransform.localScale = Vector3.one;
        }

        /// <summary>
        /// Gives the text a shadow and an outline (those of a UIText, which its style sets).
        /// </summary>
        public static void AddShadowAndOutline(Text text)
        {
            var shadow = text.gameObject.AddComponent<Shadow>();
            var outline = text.gameObject.AddComponent<Outline>();
            var uiText = text as UIText;
            if (uiText != null)
            {
                uiText.shadow = shadow;
                uiText.outline = outline;
            }
        }

        public static void SetNavigationMode(Selectable selectable, Navigation.Mode mode)
        {
            var navigation = selectable.navigation;
            navigation.mode = mode;
            selectable.navigation = navigation;
        }

        /// <summary>
        /// True in the editor outside play mode; never here.
        /// </summary>
        public static bool IsEditing()
        {
            return false;
        }

        public static int Max(int a, int b)
        {
            return a > b ? a : b;
        }

        public static float Max(float a, float b)
        {
            return a > b ? a : b;
        }

        public static float Min(float a, float b)
        {
            return a < b ? a : b;
        }

        public static int Clamp(int value, int min, int max)
        {
            return value < min ? min : (value > max ? max : value);
        }

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : (value > max ? max : value);
        }

        public static Vector2 Abs(Vector2 v)
        {
            return new Vector2(Mathf.Abs(v.x), Mathf.Abs(v.y));
        }

        public static Vector3 ZeroZ(this Vector3 v)
        {
            return new Vector3(v.x, v.y, 0);
        }

        /// <summary>
        /// The object's component of that type, added when it has none.
        /// </summary>
        public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
        {
            var component = gameObject.GetComponent<T>();
            return component != null ? component : gameObject.AddComponent<T>();
        }

        public static T GetOrAddComponent<T>(this Component component) where T : Component
        {
            return component.gameObject.GetOrAddComponent<T>();
        }

        /// <summary>
        /// A corner of a texture, for AddOverlayCornerTexture.
        /// </summary>
        public enum OverlayCorner
        {
            TopLeft,
            TopRight,
            BottomLeft,
            BottomRight
        }

        /// <summary>
        /// Draws the overlay into that corner of the texture, blended by the overlay's alpha, and applies it. What
        /// does not fit is cut off; the texture keeps its own alpha.
        /// </summary>
        public static void AddOverlayCornerTexture(this Texture2D texture, Texture2D overlay, OverlayCorner corner)
        {
            // Rows run from the bottom up.
            int left = corner == OverlayCorner.TopRight || corner == OverlayCorner.BottomRight ? texture.width - overlay.width : 0;
            int bottom = corner == OverlayCorner.TopLeft || corner == OverlayCorner.TopRight ? texture.height - overlay.height : 0;
            for (int y = 0; y < overlay.height; y++)
            {
                for (int x = 0; x < overlay.width; x++)
                {
                    int tx = left + x;
                    int ty = bottom + y;
                    if (tx < 0 || ty < 0 || tx >= texture.width || ty >= texture.height)
                        continue;
                    Color over = overlay.GetPixel(x, y);
                    Color under = texture.GetPixel(tx, ty);
                    Color blended = Color.Lerp(under, over, over.a);
                    blended.a = under.a;
                    texture.SetPixel(tx, ty, blended);
                }
            }
            texture.Apply();
        }

        /// <summary>
        /// The entry a ref points at, from the EntryManager; it must be there.
        /// </summary>
        public static T As<T>(this ManagedEntryRef entryRef) where T : ManagedEntry
        {
            return EntryManager.instance.Get<T>(entryRef);
        }

        /// <summary>
        /// The asset a ref names, from the AssetManager; null for the empty ref or an asset that is not there.
        /// </summary>
        public static T As<T>(this AssetManagerRef assetRef) where T : UnityEngine.Object
        {
            return assetRef.IsValid ? AssetManager.instance.Get<T>(assetRef) : null;
        }

        /// <summary>
        /// The entries the refs point at, in order; null for those that are not there.
        /// </summary>
        public static IEnumerable<T> As<T>(IEnumerable<ManagedEntryRef> entryRefs) where T : ManagedEntry
        {
            return EntryManager.instance.Get<T>(entryRefs);
        }

        /// <summary>
        /// Each entry's text in the current language.
        /// </summary>
        public static IEnumerable<string> GetLocalizedStrings(IEnumerable<LocalizedStringEntry> entries)
        {
            return entries.Select(entry => entry.GetLocalizedString());
        }
    }
}
