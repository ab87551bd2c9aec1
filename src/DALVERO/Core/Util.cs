using System.Collections.Generic;
using System.Linq;
using DALVERO.SharedCore;
using UnityEngine;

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
