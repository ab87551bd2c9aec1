/*
 * Builds a scrollable UI list from configured data each time the component is enabled. It spawns
 * one pooled prefab per entry and moves each into the ScrollRect content. It then lays the items
 * out in pages of rows × columns, resizes the content to fit, and records a scrollbar value from 0
 * to 1 for each entry, keyed by its managed-entry reference. A coroutine resets the scrollbar to
 * the start a couple of frames later. ScrollTo sets a target that Update approaches by a fixed
 * step each frame, and OnDisable returns the spawned objects to the pool and clears the recorded
 * values.
 */
using UnityEngine;
using log4net;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.UI;
using DALVERO.SharedCore;
using DALVERO.SharedCore.Attributes;



namespace DALVERO.Core.UI
{
    [System.Serializable]
    [AddComponentMenu("")]
    public class UIListInitializer : MonoBehaviour
    {
        /// <summary>
        /// Reference to the ListInitializerData whose entries decide which prefabs are spawned and
        /// in what order; it is resolved through EntryManager on every enable.
        /// </summary>
        [RequireType(typeof(ListInitializerData))]
        public ManagedEntryRef list;
        
        [SerializeField]
        protected ScrollRect scrollRect = null;
        /// <summary>
        /// Items per run across the non-scrolling direction: in a horizontal list a run is a row,
        /// in a vertical list a column. It must be nonzero, since positions use i % columns.
        /// </summary>
        [SerializeField]
        protected int columns = 1;
        /// <summary>
        /// Runs per page; after rows * columns items the next one starts a new page beside
        /// (horizontal) or below (vertical) the previous item, back on the first item's line.
        /// </summary>
        [SerializeField]
        protected int rows = 1;
        /// <summary>
        /// Padding before the first item; it offsets item 0 from the content edge and, with
        /// spaceForLastObject, is added to the content size.
        /// </summary>
        [SerializeField]
        protected Vector2 spaceForFirstObject = Vector2.zero;
        [SerializeField]
        protected Vector2 spaceBetweenObjects = Vector2.zero;
        [SerializeField]
        protected Vector2 spaceForLastObject = Vector2.zero;
        /// <summary>
        /// Amount the scrollbar value moves per frame while animating toward a ScrollTo target, so
        /// travel time depends on frame rate.
        /// </summary>
        [SerializeField]
        protected float scrollSpeed = 0.025f;

        /// <summary>
        /// Target of the running scroll animation; -1 means none. Stored values are clamped to
        /// 0..1, so -1 never matches a real target.
        /// </summary>
        protected float scrollBarValue = -1f;
        /// <summary>
        /// Scrollbar position per entry, with keys compared through EquatableComparer; filled in
        /// SetUpObjectLocations and cleared in OnDisable.
        /// </summary>
        protected Dictionary<ManagedEntryRef, float> scrollBarValues = new Dictionary<ManagedEntryRef, float>(EquatableComparer<ManagedEntryRef>.Default);
        /// <summary>
        /// Objects spawned for the current list, in entry order, kept so OnDisable can despawn
        /// them.
        /// </summary>
        protected List<PoolRef> poolRefs = new List<PoolRef>();
        /// <summary>
        /// Parent transform that the most recently spawned object had before it was moved into the
        /// scroll content.
        /// </summary>
        protected Transform prefabPool;

        private static readonly ILog logger = LogManager.GetLogger(
            MethodBase.GetCurrentMethod().DeclaringType);
        

        protected void OnEnable()
        {
            ListInitializerData lid;
            List<RectTransform> rects;

            // Spawning must come first because layout reads each spawned RectTransform's size.
            SpawnObjects(out rects, out lid);
            SetUpObjectLocations(rects, lid);

            // Resets any scroll offset left from an earlier use, so the list starts unscrolled.
            scrollRect.content.localPosition = Vector3.zero;

            StartCoroutine(SetStartingPosition());
        }

        protected IEnumerator SetStartingPosition()
        {
            // need to wait a frame since SetUpList moves it
            // also need to wait another frame because of the local positions being zeroed after setting up the list
            yield return null;
            yield return null;

            // Horizontal lists start at 0, the left end; vertical lists start at 1, the top, where
            // item 0 is laid out.
            if (scrollRect.horizontal)
            {
                scrollRect.horizontalScrollbar.value = 0f;
            }
            else
            {
                scrollRect.verticalScrollbar.value = 1f;
            }
        }

        protected void OnDisable()
        {
            for (int i = 0; i < poolRefs.Count; i++)
            {
                poolRefs[i].Despawn(false, true, true);
            }
            poolRefs.Clear();
            // Clearing both collections lets the next OnEnable rebuild the list and compute fresh
            // values for its current sizes.
            scrollBarValues.Clear();
        }

        public void ScrollTo(ManagedEntryRef mer)
        {
            // Throws KeyNotFoundException for a reference that is not among the current entries.
            // The value is only a target, which Update applies step by step.
            scrollBarValue = scrollBarValues[mer];
        }

        protected void Update()
        {
            // Each frame moves the bar one scrollSpeed step toward the target, then snaps once
            // within a step. Example at 0.025 from 0.2 to 0.5: eleven steps reach about 0.475, and
            // the next frame snaps to 0.5.
            if (scrollBarValue != -1)
            {
                // Only the scrollbar for the list's direction is driven; the other is never
                // touched.
                if (scrollRect.horizontal)
                {
                    if (scrollRect.horizontalScrollbar.value + scrollSpeed < scrollBarValue)
                    {
                        scrollRect.horizontalScrollbar.value += scrollSpeed;
                    }
                    else if (scrollRect.horizontalScrollbar.value - scrollSpeed > scrollBarValue)
                    {
                        scrollRect.horizontalScrollbar.value -= scrollSpeed;
                    }
                    else
                    {
                        scrollRect.horizontalScrollbar.value = scrollBarValue;
                        scrollBarValue = -1f;
                    }
                }
                else
                {
                    if (scrollRect.verticalScrollbar.value + scrollSpeed < scrollBarValue)
                    {
                        scrollRect.verticalScrollbar.value += scrollSpeed;
                    }
                    else if (scrollRect.verticalScrollbar.value - scrollSpeed > scrollBarValue)
                    {
                        scrollRect.verticalScrollbar.value -= scrollSpeed;
                    }
                    else
                    {
                        scrollRect.verticalScrollbar.value = scrollBarValue;
                        scrollBarValue = -1f;
                    }
                }
            }
        }

        protected void SpawnObjects(out List<RectTransform> rects, out ListInitializerData lid)
        {
            lid = EntryManager.instance.Get<ListInitializerData>(list);
            rects = new List<RectTransform>();

            // rects and poolRefs are filled in the order of lid.entries, and SetUpObjectLocations
            // relies on index c naming the same entry in all three.
            for (int i = 0; i < lid.entries.Length; i++)
            {
                // a prefab with a cached managed entry is just like any other pooled object
                ManagedEntry managedEntry = EntryManager.instance.Get<ManagedEntry>(lid.entries[i].managedEntry, false);

                PoolRef pr = PoolObject.Spawn(lid.entries[i].prefab, Vector3.zero, Quaternion.identity, null, managedEntry);
                // Read before SetParent, so it holds the parent that Spawn gave the object.
                prefabPool = pr.gameObject.transform.parent;
                // Reparenting makes localPosition relative to the content; resetting the local
                // transform clears whatever the pooled object kept from its last use.
                pr.gameObject.transform.SetParent(scrollRect.content);
                pr.gameObject.transform.localPosition = Vector3.zero;
                pr.gameObject.transform.localRotation = Quaternion.identity;
                pr.gameObject.transform.localScale = Vector3.one;
                // Each prefab needs a RectTransform, because layout reads its rect size.
                RectTransform rt = pr.gameObject.transform.GetComponent<RectTransform>();
                rects.Add(rt);
                poolRefs.Add(pr);
            }
        }

        protected void SetUpObjectLocations(List<RectTransform> rects, ListInitializerData lid)
        {
            // Resizing goes through the content's Image, so scrollRect.content must carry one.
            Image i = scrollRect.content.GetComponent<Image>();

            // find the 'end' rect to calculate from; with no entries there is nothing to lay out
            RectTransform end = null;
            int c;
            if (rects.Count == 0)
            {
                return;
            }
            if (scrollRect.horizontal)
            {
                // First pass. Positions are set in index order because each one reads earlier
                // items' positions. end tracks the item with the greatest x, and ties keep the
                // earlier item.
                for (c = 0; c < rects.Count; c++)
                {
                    rects[c].localPosition = Vector3.zero;

                    Vector3 v = this.GetHorizontalPosition(c, rects, rects[c].localPosition);
                    rects[c].localPosition = v;

                    if (c == 0)
                    {
                        end = rects[c];
                    }
                    else
                    {
                        // if there are an equal number of rows as columns, the ending rect might be wrong
                        // use x for the horizontal list
                        if (end.localPosition.x < rects[c].localPosition.x)
                        {
                            end = rects[c];
                        }
                    }
                }

                // now calculate the new size
                // adjust content to size of number of items and spaces between them
                float newSize = Vector3.Distance(rects[0].localPosition, end.localPosition) +
                    rects[0].rect.size.x * 0.5f + end.rect.size.x * 0.5f +
                    spaceForFirstObject.x + spaceForLastObject.x;
                // Content width is the centre span plus half the end widths plus both paddings.
                // Example: three items 100 wide with spacing 10 and padding 20 at each end give
                // 220 + 50 + 50 + 40 = 360.
                i.rectTransform.sizeDelta = new Vector2(newSize, i.rectTransform.rect.size.y);

                // Walking back from the last item, counter ends one above the lowest index still
                // within a viewport width of end. It stays 0 if the last item is already farther
                // than that.
                int counter = 0;
                Rect rect = scrollRect.GetComponent<RectTransform>().rect;
                float width = rect.size.x;

                // this finds a single 'index' and calculates it
                // so 11 objects in a column of 4 would find 7 is the max
                for (int j = rects.Count - 1; j > -1; j--)
                {
                    float distance = Vector2.Distance(rects[j].localPosition, end.localPosition);
                    if (distance > width)
                    {
                        break;
                    }
                    counter = j + 1;
                }

                // Span divided by Count / counter. Example: a span of 1000 with 10 items and
                // counter 8 gives 1000 / 1.25 = 800, so an item 400 from the first maps to 0.5,
                // and any item at 800 or beyond maps to 1.
                float totalDistanceToScroll = Vector2.Distance(rects[0].localPosition, end.localPosition) / ((float)rects.Count / (float)counter);

                // calculate the actual position of the object
                // we need to start 0 just in case the ListInitiazlier is being re-used
                for (c = 0; c < rects.Count; c++)
                {
                    // Second pass: the content was just resized and item 0 is placed from the
                    // content's edge, so every position is recomputed against the new size.
                    rects[c].localPosition = Vector3.zero;

                    Vector3 v = this.GetHorizontalPosition(c, rects, rects[c].localPosition);
                    rects[c].localPosition = v;

                    // Only the first occurrence of a reference gets a value, so repeated
                    // references in the entries do not make Add throw.
                    if (scrollBarValues.ContainsKey(lid.entries[c].managedEntry) == false)
                    {
                        float numberToAdd = Vector2.Distance(rects[0].localPosition, rects[c].localPosition);
                        float value = Mathf.Clamp(numberToAdd / totalDistanceToScroll, 0f, 1f);
                        scrollBarValues.Add(lid.entries[c].managedEntry, value);
                    }
                }
            }
            else
            {
                // Same first pass for a vertical list, where end is the lowest item (smallest y).
                for (c = 0; c < rects.Count; c++)
                {
                    rects[c].localPosition = Vector3.zero;

                    Vector3 v = this.GetVerticalPosition(c, rects, rects[c].localPosition);
                    rects[c].localPosition = v;

                    if (c == 0)
                    {
                        end = rects[c];
                    }
                    else
                    {
                        // if there are an equal number of rows as columns, the ending rect might be wrong
                        // use y for the vertical list
                        if (end.localPosition.y > rects[c].localPosition.y)
                        {
                            end = rects[c];
                        }
                    }
                }

                // now calculate the new size
                // adjust content to size of number of items and spaces between them
                float newSize = Vector3.Distance(rects[0].localPosition, end.localPosition) +
                    rects[0].rect.size.y * 0.5f + end.rect.size.y * 0.5f +
                    spaceForFirstObject.y + spaceForLastObject.y;
                // Height follows the same formula with y sizes; width keeps its current value.
                i.rectTransform.sizeDelta = new Vector2(i.rectTransform.rect.size.x, newSize);

                int counter = 0;
                float height = scrollRect.GetComponent<RectTransform>().rect.size.y;

                // Same counter walk as the horizontal case, measured against the viewport height.
                for (int j = rects.Count - 1; j > -1; j--)
                {
                    float distance = Vector2.Distance(rects[j].localPosition, end.localPosition);
                    if (distance > height)
                    {
                        break;
                    }
                    counter = j + 1;
                }

                float totalDistanceToScroll = Vector2.Distance(rects[0].localPosition, end.localPosition) / ((float)rects.Count / (float)counter);

                // calculate the actual position of the object
                // we need to start 0 just in case the ListInitiazlier is being re-used
                for (c = 0; c < rects.Count; c++)
                {
                    rects[c].localPosition = Vector3.zero;

                    Vector3 v = this.GetVerticalPosition(c, rects, rects[c].localPosition);
                    rects[c].localPosition = v;

                    if (scrollBarValues.ContainsKey(lid.entries[c].managedEntry) == false)
                    {
                        float numberToAdd = Vector2.Distance(rects[0].localPosition, rects[c].localPosition);
                        // A vertical scrollbar reads 1 at the top, where the first entry is.
                        float value = 1f - Mathf.Clamp(numberToAdd / totalDistanceToScroll, 0f, 1f);
                        // Example with totalDistanceToScroll 800: the first item gets 1, an item
                        // 400 down gets 0.5, and any item 800 or more down gets 0.
                        scrollBarValues.Add(lid.entries[c].managedEntry, value);
                    }
                }
            }
        }

        /// <summary>
        /// Places item i from earlier items' positions and sizes, so callers must place items
        /// 0..i-1 first. Example with rows 2 and columns 3: items 0–2 form the top row and 3–5 sit
        /// under them. Item 6 then starts a new page on the top row, to the right of 5.
        /// </summary>
        protected Vector3 GetHorizontalPosition(int i, List<RectTransform> rects, Vector3 position)
        {
            // Item 0's centre sits spaceForFirstObject.x plus half its width right of the content
            // rect's x = -width/2; y stays as passed in.
            if (i == 0)
            {
                Rect rect = scrollRect.content.rect;
                Vector2 size = rect.size;
                position.x = (size.x * -0.5f) + spaceForFirstObject.x + rects[i].rect.size.x * 0.5f;
            }
            else if (i % (rows * columns) == 0)
            {
                // Page starts are tested before row starts because a page start is also a multiple
                // of columns.
                position.x = rects[i - 1].localPosition.x + rects[i - 1].rect.size.x * 0.5f + spaceBetweenObjects.x +
                    rects[i].rect.size.x * 0.5f;
                position.y = rects[0].localPosition.y;
            }
            else if (i % columns == 0)
            {
                // A new row lines up under the item that many positions earlier. It moves down by
                // half of each item's height plus spaceBetweenObjects.y.
                position.x = rects[i - columns].localPosition.x;
                position.y = rects[i - 1].localPosition.y - rects[i - 1].rect.size.y * 0.5f - spaceBetweenObjects.y -
                    rects[i].rect.size.y * 0.5f;
            }
            else
            {
                position.y = rects[i - 1].localPosition.y;
                position.x = rects[i - 1].localPosition.x + rects[i - 1].rect.size.x * 0.5f + spaceBetweenObjects.x +
                    rects[i].rect.size.x * 0.5f;
            }
            return position;
        }

        /// <summary>
        /// Mirror of GetHorizontalPosition. Items stack downward in runs of columns, and each new
        /// run starts to the right, at the same y as the item columns positions earlier. After rows
        /// * columns items, the layout continues below the previous item at the first item's x.
        /// </summary>
        protected Vector3 GetVerticalPosition(int i, List<RectTransform> rects, Vector3 position)
        {
            if (i == 0)
            {
                Rect rect = scrollRect.content.rect;
                Vector2 size = rect.size;
                // Item 0's centre sits spaceForFirstObject.y plus half its height below the
                // content rect's y = height/2.
                position.y = (size.y * 0.5f) - spaceForFirstObject.y - rects[i].rect.size.y * 0.5f;
            }
            else if (i % (rows * columns) == 0)
            {
                position.y = rects[i - 1].localPosition.y - rects[i - 1].rect.size.y * 0.5f - spaceBetweenObjects.y -
                    rects[i].rect.size.y * 0.5f;
                position.x = rects[0].localPosition.x;
            }
            else if (i % columns == 0)
            {
                position.y = rects[i - columns].localPosition.y;
                position.x = rects[i - 1].localPosition.x + rects[i - 1].rect.size.x * 0.5f + spaceBetweenObjects.x +
                    rects[i].rect.size.x * 0.5f;
            }
            else
            {
                position.x = rects[i - 1].localPosition.x;
                position.y = rects[i - 1].localPosition.y - rects[i - 1].rect.size.y * 0.5f - spaceBetweenObjects.y -
                    rects[i].rect.size.y * 0.5f;
            }
            return position;
        }
    }
}
