/*
 * Exercises the game's UI layer under a simulated engine: message and selection dialogs, a
 * callback dialog taken from the object pool, a paginated list, a scrolling pool list with rows
 * and a scrollbar, a list initializer fed from entry data, and the cell, copy and mesh-fitting
 * helpers. Each test builds its scene inside Engine.Build and then runs frames so layout and
 * spawning happen before it reads anything. Shown collects every active, non-empty Text on screen.
 * Click presses by visible text and then runs two frames, so the assertions after a click see the
 * settled result.
 */
using System.Collections.Generic;
using System.Linq;
using DALVERO.Core;
using DALVERO.Core.UI;
using DALVERO.Core.UI.Internal;
using DALVERO.SharedCore;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class DialogAndListTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test starts with a reset engine and
    /// freshly registered prefabs and sees none of another test's objects.
    /// </summary>
    public DialogAndListTests()
    {
        Engine.Reset();
        UiPrefabs.Register();
    }

    /// <summary>
    /// Runs the given number of engine frames; the default of two is also what Click waits after
    /// each press.
    /// </summary>
    static void Frames(int count = 2)
    {
        for (var i = 0; i < count; i++)
            Engine.Frame();
    }

    static string[] Shown()
    {
        // Only active, enabled texts with some content count, so hidden or blank labels in the
        // prefabs don't enter the comparisons.
        return Object.FindObjectsOfType<Text>().Where(t => t.isActiveAndEnabled && t.text != "").Select(t => t.text).ToArray();
    }

    static void Click(string text, bool right = false)
    {
        // A right click is asked for by putting "right " before the text; when nothing on screen
        // matches, the assert message names the text.
        Assert.True(UiInput.Click((right ? "right " : "") + text), "no text on screen reads " + text);
        Frames();
    }

    /// <summary>
    /// Test data for the lists: DisplayName is the label, Count is shown as a number by the select
    /// dialog, and Tooltip is derived from the name on each read, so it follows any change to it.
    /// </summary>
    class Item : IDisplayName, ICountable
    {
        public string DisplayName { get; set; }
        public int Count { get; set; }
        public string Tooltip { get { return "Read " + DisplayName; } }
    }

    static Item[] Items(int count)
    {
        // Items(3) gives Page 1 to Page 3 with counts 1 to 3, so ordering by Count matches the
        // order of the names.
        return Enumerable.Range(1, count).Select(i => new Item { DisplayName = "Page " + i, Count = i }).ToArray();
    }

    [Fact]
    public void AMessageBoxShowsItsTextAndButtonsAndAClickReturnsTheOptionAndClosesIt()
    {
        RectTransform canvas = null;
        // The canvas is built inside Engine.Build and handed out through the closure.
        Engine.Build(() => canvas = World.OverlayCanvas());
        var answer = Dialog.DoDialog_YesNoCancel(canvas, "Leave the house?");
        Frames();
        // Sorted because the order of FindObjectsOfType needn't follow the layout.
        Assert.Equal(new[] { "Cancel", "Leave the house?", "No", "Yes" }, Shown().OrderBy(t => t));

        // Clicking No completes the answer with false and removes the box, so no text is left on
        // screen.
        Click("No");
        Assert.True(answer.IsDone);
        Assert.Equal(false, answer.Value);
        Assert.Null(Object.FindObjectOfType<Dialog_MessageBox>());
        Assert.Empty(Shown());
    }

    [Fact]
    public void ASelectDialogShowsAPageOfItsDataRaisesSelectionsAndClosesByItsButton()
    {
        RectTransform canvas = null;
        Engine.Build(() => canvas = World.OverlayCanvas());
        // Spawned from the pool under the canvas; GetPoolObject takes the dialog component from
        // the spawned handle.
        var dialog = PoolObject.Spawn(new AssetManagerRef(UiPrefabs.SelectDialog), Vector3.zero, Quaternion.identity, canvas).GetPoolObject<Dialog_SelectDataFromList>();
        var closed = 0;
        dialog.Event_Close = () => closed++;
        Item chosen = null, other = null;
        // The first handler gets left clicks on an element and the second gets right clicks, as
        // the asserts below show.
        dialog.SetDataSelectedEvents<Item>(item => chosen = item, item => other = item);
        dialog.Header = "Pick a page";
        var items = Items(5);
        dialog.SetData(items);
        Frames();
        // Five items, but one page shows four, each with its name and its count; the filter drops
        // the button captions and long texts so only these and the header remain.
        Assert.Equal(new[] { "1", "2", "3", "4", "Page 1", "Page 2", "Page 3", "Page 4", "Pick a page" }, Shown().Where(t => t.Length < 12 && !new[] { "Prev", "Next", "Close" }.Contains(t)).OrderBy(t => t));

        Click("Page 2");
        Click("Page 3", right: true);
        Assert.Same(items[1], chosen);
        Assert.Same(items[2], other);

        // Inserting at the front shifts the page, which now shows Cover and Pages 1 to 3, while
        // Back lands past its end; the data holds 5 + 2 = 7.
        dialog.Insert(new Item { DisplayName = "Cover" }, 0);
        dialog.Add(new Item { DisplayName = "Back" });
        Assert.Equal(new[] { "Cover", "Page 1", "Page 2", "Page 3" }, dialog.GetElements<UI_ClickableDataElement>().Select(e => ((Item)e.GetData<object>()).DisplayName));
        Assert.Equal(7, ((System.Collections.IList)((IDataDialog)dialog).Data).Count);
        var cover = dialog.GetElements<UI_ClickableDataElement>().First();
        Assert.Equal("Read Cover", cover.Tooltip);
        // Clearing an element's data empties its tooltip rather than failing.
        cover.SetData(null);
        Assert.Equal("", cover.Tooltip);
        // Clear removes every element, and its texts leave the screen with it.
        dialog.Clear();
        Assert.Empty(dialog.GetElements<UI_ClickableDataElement>());
        Assert.DoesNotContain("Page 1", Shown());

        // A left and a right click on Close each raise Event_Close, so the count reaches two.
        Click("Close");
        Click("Close", right: true);
        Assert.Equal(2, closed);
    }

    [System.Obsolete]
    class NumberDialog : UIDialog_SelectInteger
    {
        /// <summary>
        /// Makes the protected return and cancel raisers and the stored dialog data reachable from
        /// the test.
        /// </summary>
        public void Choose(int number) { _RaiseCallback_Return(number); }
        public void Cancel() { _RaiseCallback_Cancel(); }
        public string Question { get { return dialogData; } }
    }

    [Fact]
    [System.Obsolete]
    public void ACallbackDialogReturnsOrCancelsAndGoesBackToThePool()
    {
        // Registers a prefab by name whose root carries a NumberDialog, so the pool can spawn it.
        Engine.AddPrefab("_UI_NumberDialog", root => root.AddComponent<NumberDialog>());
        var asset = new AssetManagerRef("_UI_NumberDialog");
        var spawned = PoolObject.Spawn(asset);
        var dialog = spawned.GetPoolObject<NumberDialog>();
        var returned = new List<int>();
        var cancelled = 0;
        dialog.SetDialogCallback(returned.Add, () => cancelled++);
        dialog.SetDialogData("How many pages?");
        Assert.Equal("How many pages?", dialog.Question);
        // Returning hands 7 to the return callback and then sends the dialog back to the pool: its
        // handle is no longer valid and its object is inactive.
        dialog.Choose(7);
        Assert.Equal(new[] { 7 }, returned);
        Assert.False(spawned.isValid);
        Assert.False(dialog.gameObject.activeSelf);

        // The next spawn of the same asset reuses the pooled instance.
        var again = PoolObject.Spawn(asset).GetPoolObject<NumberDialog>();
        Assert.Same(dialog, again);
        // Cancelling calls only the cancel callback; the list of returns is unchanged.
        again.Cancel();
        Assert.Equal(1, cancelled);
        Assert.Equal(new[] { 7 }, returned);
        // With the callback cleared, a return still puts the dialog back in the pool without
        // throwing.
        again.SetDialogCallback(null);
        PoolObject.Spawn(asset);
        again.Choose(3);
        Assert.False(again.gameObject.activeSelf);
    }

    /// <summary>Equal to a tenth of a unit.</summary>
    class Near : IEqualityComparer<Vector2>
    {
        public bool Equals(Vector2 a, Vector2 b) { return Vector2.Distance(a, b) < 0.1f; }
        /// <summary>
        /// A constant hash keeps the comparer consistent: values that count as equal within the
        /// tolerance must hash alike, and only a constant guarantees that.
        /// </summary>
        public int GetHashCode(Vector2 v) { return 0; }
    }

    static string[] Page(PaginatedList list)
    {
        // Reads the label of each element on the current page, in display order.
        return list.GetElements<UI_ClickableDataElement>().Select(e => e.GetComponentInChildren<UIText>().text).ToArray();
    }

    [Fact]
    public void APaginatedListTurnsItsPagesSortsGlidesAndFollowsItsScrollbar()
    {
        RectTransform canvas = null;
        Engine.Build(() => canvas = World.OverlayCanvas());
        var dialog = PoolObject.Spawn(new AssetManagerRef(UiPrefabs.SelectDialog), Vector3.zero, Quaternion.identity, canvas).GetPoolObject<Dialog_SelectDataFromList>();
        // The list inside the select dialog prefab does the paging; the dialog hands its data on
        // to it.
        var list = dialog.GetComponentInChildren<PaginatedList>();
        dialog.SetData(Items(7));
        Frames();
        var handle = list.Scrollbar.GetComponentInChildren<UIButton>().rectTransform;
        // Seven items with four on a page make the handle 300 * 4 / 7 ≈ 171.4 tall in a 300 track,
        // so it travels ±(300 − 171.4) / 2 ≈ ±64.3, and on the first page it sits at the top,
        // +64.3.
        Assert.Equal(new Vector2(0, 64.3f), handle.anchoredPosition, new Near());
        Assert.Equal(300f * 4 / 7, handle.rect.height, 2);

        // Each Next moves the page two items on here, from Pages 1–4 to 3–6; 3 is the middle of
        // the three possible starts 1, 3 and 5, so the handle is centred.
        Click("Next");
        Assert.Equal(new[] { "Page 3", "Page 4", "Page 5", "Page 6" }, Page(list));
        Assert.Equal(Vector2.zero, handle.anchoredPosition, new Near());
        // Two more Nexts stop at the end: the page starts at Page 5, shows only the three left,
        // and the handle sits at the bottom, −64.3.
        Click("Next");
        Click("Next");
        Assert.Equal(new[] { "Page 5", "Page 6", "Page 7" }, Page(list));
        Assert.Equal(new Vector2(0, -64.3f), handle.anchoredPosition, new Near());
        Click("Prev");
        Assert.Equal(new[] { "Page 3", "Page 4", "Page 5", "Page 6" }, Page(list));

        // Sorting by Count, highest first, keeps the page at its place: the order becomes 7 down
        // to 1, and the page two items in shows 5, 4, 3, 2.
        list.Sort<Item>(Comparer<Item>.Create((a, b) => b.Count.CompareTo(a.Count)));
        Assert.Equal(new[] { "Page 5", "Page 4", "Page 3", "Page 2" }, Page(list));

        // Dragging the handle far past the bottom of the track clamps to the last page, four items
        // in: 3, 2, 1.
        Vector2 grab = handle.TransformPoint(Vector3.zero);
        World.DragMouse(grab, grab + new Vector2(0, -400));
        Assert.Equal(new[] { "Page 3", "Page 2", "Page 1" }, Page(list));

        // With smooth scrolling on, a page turn shows the new elements at once but moves the grid
        // off by a row and glides it back to zero over the next frames.
        list.SmoothScrollingEnabled = true;
        list.Rebuild();
        // The element grid is the list's child under this name.
        var grid = (RectTransform)list.transform.Find("PaginatedList_ElementParent");
        Click("Prev");
        Assert.True(grid.anchoredPosition.y > 50, "the grid starts a row off and glides back");
        Frames(60);
        Assert.Equal(Vector2.zero, grid.anchoredPosition, new Near());
        Assert.Equal(new[] { "Page 5", "Page 4", "Page 3", "Page 2" }, Page(list));

        // Twenty items now; dragging the handle to the centre of its track gives the page that
        // starts at Page 9.
        dialog.SetData(Items(20));
        Frames();
        grab = handle.TransformPoint(Vector3.zero);
        World.DragMouse(grab, handle.parent.TransformPoint(Vector3.zero));
        Assert.Equal(new[] { "Page 9", "Page 10", "Page 11", "Page 12" }, Page(list));
        // Scroll events go to what is under the pointer, so the mouse is put on the first element
        // first; a scroll of −0.1 then moves the page two items on.
        Engine.MoveMouse(list.GetElements<UI_ClickableDataElement>().First().transform.position);
        Frames();
        Engine.ScrollMouse(-0.1f);
        Frames();
        Assert.Equal(new[] { "Page 11", "Page 12", "Page 13", "Page 14" }, Page(list));
    }

    static string[] InView(ScrollingPoolList list)
    {
        // Only spawned elements count: the list keeps an element for every item but spawns just
        // those in view.
        return list.GetListElements<PoolListElement_ClickableDataElement>().Where(e => e.IsSpawned()).Select(e => e.GetComponentInChildren<UIText>().text).ToArray();
    }

    /// <summary>A scrolling list on a 320 x 200 panel of an overlay canvas.</summary>
    static ScrollingPoolList ListOnPanel(bool mask = true)
    {
        ScrollingPoolList list = null;
        Engine.Build(() =>
        {
            var panel = new GameObject("Panel").AddComponent<RectTransform>();
            panel.SetParent(World.OverlayCanvas(), false);
            panel.sizeDelta = new Vector2(320, 200);
            list = panel.gameObject.AddComponent<ScrollingPoolList>();
            // Sets the list's _maskEnabled field by name; the test with a scrollbar turns it off.
            Scenes.Set(list, "_maskEnabled", mask);
        });
        return list;
    }

    [Fact]
    public void AScrollingListSpawnsWhatComesIntoViewAndItsScrollbarFollowsAndDrivesIt()
    {
        var list = ListOnPanel(mask: false); // a mask would clip the bar, which sits beside the list
        var element = new AssetManagerRef(UiPrefabs.Element);
        var items = Items(10);
        foreach (var item in items)
            list.Add<PoolListElement_ClickableDataElement>(element).SetData(item);
        // The scrollbar is made for this list and both follows and drives its scroll position.
        var bar = UIScrollbar.CreateUIScrollBar(list);
        Frames();
        // Elements are 80 tall here (800 for ten), so the 200 view holds two and a half of them
        // and three are spawned.
        Assert.Equal(new[] { "Page 1", "Page 2", "Page 3" }, InView(list));
        var handle = bar.GetComponentInChildren<UIButton>().rectTransform;
        // A 50-tall handle in a 200 track travels ±75, and at the top it sits at +75.
        Assert.Equal(new Vector2(0, 75), handle.anchoredPosition, new Near());
        Assert.Equal(50, handle.rect.height, 3); // 200 of the 800 the ten take at twice their size
        // Scrolling to the end shows the last three, with the handle at −75.
        list.ScrollToPercent(1);
        Frames();
        Assert.Equal(new[] { "Page 8", "Page 9", "Page 10" }, InView(list));
        Assert.Equal(new Vector2(0, -75), handle.anchoredPosition, new Near());
        // 0.51 of the 600 the content can scroll is 306, so the view covers 306 to 506 and touches
        // the elements spanning 240 to 560: Pages 4 to 7.
        list.ScrollToPercent(0.51f);
        Frames();
        Assert.Equal(new[] { "Page 4", "Page 5", "Page 6", "Page 7" }, InView(list));
        list.ScrollToElement(4);
        Frames();
        Assert.Equal(new[] { "Page 4", "Page 5", "Page 6" }, InView(list));
        // The handle gets an Image so the event system's raycast can hit it and the drag reaches
        // it.
        handle.gameObject.AddComponent<Image>();
        Vector2 grab = handle.TransformPoint(Vector3.zero);
        // A drag 400 up, past the top of the track, clamps back to the start.
        World.DragMouse(grab, grab + new Vector2(0, 400));
        Assert.Equal(new[] { "Page 1", "Page 2", "Page 3" }, InView(list));
        Assert.Equal(new Vector2(0, 75), handle.anchoredPosition, new Near());
        // Removing Page 1 and inserting Cover at index 1 puts Page 2, Cover and Page 3 at the top.
        list.RemoveAt(0);
        list.Insert<PoolListElement_ClickableDataElement>(1, element).SetData(new Item { DisplayName = "Cover" });
        Frames();
        Assert.Equal(new[] { "Page 2", "Cover", "Page 3" }, InView(list));
        // The list holds ten elements here; setting it to all but the first five leaves Pages 6 to
        // 10.
        var kept = list.GetListElements().Skip(5).ToList();
        list.SetData(kept);
        Frames();
        Assert.Equal(new[] { "Page 6", "Page 7", "Page 8" }, InView(list));
        Assert.Equal(5, list.ElementCount);
        // After Clear no element is left in the hierarchy; ScrollToElement(0) comes last, so the
        // test fails if it throws on an empty list.
        list.Clear();
        Frames();
        Assert.Equal(0, list.ElementCount);
        Assert.Empty(list.GetComponentsInChildren<UI_ClickableDataElement>());
        list.ScrollToElement(0);
    }

    static string[] Names(IEnumerable<IListElement> elements)
    {
        // The flattened elements are cast back to their data to read the names.
        return elements.Select(e => ((Item)((BaseScrollingPoolListElement)e).GetData()).DisplayName).ToArray();
    }

    [Fact]
    public void AListInRowsGivesItsElementsAndRebuildsItsRowsWhenTheCountPerRowChanges()
    {
        // With the mask on, only what lies inside the 200-tall panel is spawned.
        var list = ListOnPanel();
        // Two to a row: the list groups its elements into row elements, each of them a nested
        // list.
        list.MaxElementsPerRow = 2;
        var element = new AssetManagerRef(UiPrefabs.Element);
        var items = Items(14);
        foreach (var item in items)
            list.Add<PoolListElement_ClickableDataElement>(element).SetData(item);
        Frames();
        var rows = list.GetListElements<PoolListElement_ScrollingPoolList>();
        // 14 / 2 = 7 rows of 40, 280 in all; the seventh begins at 240, below the 200 view, so it
        // isn't spawned.
        Assert.Equal(7, rows.Count);
        Assert.False(rows[6].IsSpawned());
        Assert.All(rows, row => Assert.Equal(new Vector2(320, 40), row.rectTransform.rect.size)); // two elements of 160 x 40
        // GetListElements flattens the rows back into the items' order.
        Assert.Equal(items.Select(i => i.DisplayName), Names(list.GetListElements()));
        // Resetting a row with a copy of its own elements keeps both of them.
        rows[6].SetData(new List<IListElement>(rows[6].Data));
        Assert.Equal(2, rows[6].Count);
        // A row element created with no data and despawned at once must not throw.
        BaseScrollingPoolListElement.Create<PoolListElement_ScrollingPoolList>(null, list.transform).Despawn();

        // A change to the count per row rebuilds the rows on the next frame.
        list.MaxElementsPerRow = 1;
        Frames();
        // This list is taken before the Add, so the new element isn't in it.
        var kept = list.GetListElements();
        Assert.Equal(14, list.ElementCount);
        var added = list.Add<PoolListElement_ClickableDataElement>(element);
        Assert.DoesNotContain(added, kept);
        added.SetData(new Item { DisplayName = "Cover" });
        // Fifteen elements at three to a row make five full rows, 5 × 40 = 200, the whole height
        // of the panel, so all 15 are spawned.
        list.MaxElementsPerRow = 3;
        Frames();
        Assert.Equal(new[] { 3, 3, 3, 3, 3 }, list.GetListElements<PoolListElement_ScrollingPoolList>().Select(row => row.Count));
        Assert.Equal(items.Select(i => i.DisplayName).Concat(new[] { "Cover" }), Names(list.GetListElements()));
        Assert.Equal(15, list.GetComponentsInChildren<UI_ClickableDataElement>().Length);
    }

    [Fact]
    public void AListExpandedToItsElementsTakesTheirWidthAtTheScaleOfItsContent()
    {
        var list = ListOnPanel();
        // With ExpandListToElements on, the list's own rect is sized from its elements.
        list.ExpandListToElements = true;
        // The ScrollRect child holds the content; scaling it by two doubles the width the list
        // expands to.
        list.GetComponentInChildren<ScrollRect>().transform.localScale = new Vector3(2, 2, 1);
        var element = new AssetManagerRef(UiPrefabs.Element);
        foreach (var item in Items(3))
            list.Add<PoolListElement_ClickableDataElement>(element).SetData(item);
        Frames();
        Assert.Equal(320, ((RectTransform)list.transform).rect.width, 1); // 160 wide at twice its size
    }

    [Fact]
    public void AListElementWhoseAssetHasNoExtentsIsLoggedByTheAssetsName()
    {
        ScrollingPoolList list = null;
        Engine.Build(() => list = World.OverlayCanvas().gameObject.AddComponent<ScrollingPoolList>());
        using (var console = new ConsoleCapture())
        {
            // An element from an asset without extents logs a warning naming the asset, which the
            // console capture collects.
            list.Add<PoolListElement_ClickableDataElement>(new AssetManagerRef("_UI_NoSuchElement"));
            Assert.Contains("Scrolling pool object (_UI_NoSuchElement) has no extents specified", console.Text);
        }
    }

    [Fact]
    public void AListInitializerLaysOutItsEntriesAndGlidesToOne()
    {
        UIListInitializer tiles = null;
        Scrollbar bar = null;
        RectTransform view = null;
        Engine.Build(() =>
        {
            // A 220 × 120 scroll view that scrolls only vertically, with a content rect and a
            // vertical scrollbar wired in.
            view = new GameObject("View").AddComponent<RectTransform>();
            view.SetParent(World.OverlayCanvas(), false);
            view.sizeDelta = new Vector2(220, 120);
            var scroll = view.gameObject.AddComponent<ScrollRect>();
            scroll.horizontal = false;
            var content = new GameObject("Content").AddComponent<Image>().rectTransform;
            content.SetParent(view, false);
            content.sizeDelta = new Vector2(220, 120);
            scroll.content = content;
            bar = new GameObject("Bar").AddComponent<Scrollbar>();
            bar.transform.SetParent(view, false);
            scroll.verticalScrollbar = bar;
            tiles = new GameObject("Tiles").AddComponent<UIListInitializer>();
            // The initializer's private fields are set by name: it fills the scroll view from list
            // entry 3002, two columns and two rows to a view, 10 apart.
            tiles.list = new ManagedEntryRef(3002, null);
            Scenes.Set(tiles, "scrollRect", scroll);
            Scenes.Set(tiles, "columns", 2);
            Scenes.Set(tiles, "rows", 2);
            Scenes.Set(tiles, "spaceBetweenObjects", new Vector2(10, 10));
        });
        // Three frames let the initializer load its entry and spawn the tiles.
        Frames(3);
        // Tiles are keyed by the text of their data.
        var entries = Object.FindObjectsOfType<UI_ClickableDataElement>().ToDictionary(e => e.GetData<object>().ToString());
        Assert.Equal(new[] { "Gyroscope", "Headset", "Night 1", "Night 2", "Reverse controls", "Touch" }, entries.Keys.OrderBy(k => k));
        // Tiles sit on a grid 110 across and 60 down, half the view's width and height, from (0,
        // 90); Reverse controls lies below the 120-tall view, and the bar starts at the top, value
        // 1.
        Assert.Equal(new Vector3(0, 90), entries["Touch"].transform.localPosition);
        Assert.Equal(new Vector3(0, 30), entries["Headset"].transform.localPosition);
        Assert.Equal(new Vector3(110, 90), entries["Gyroscope"].transform.localPosition);
        Assert.Equal(new Vector3(0, -90), entries["Reverse controls"].transform.localPosition);
        Assert.Equal(1, bar.value);

        // ScrollTo glides: after 20 frames the bar is between its ends, and after 50 it has
        // stopped at the bottom with the tile inside the view's ±60.
        tiles.ScrollTo(new ManagedEntryRef(1027, null));
        Frames(20);
        Assert.InRange(bar.value, 0.1f, 0.9f);
        Frames(30);
        Assert.Equal(0, bar.value);
        Assert.InRange(view.InverseTransformPoint(entries["Reverse controls"].transform.position).y, -60, 60);
        // Scrolling to another entry brings the bar back to the top.
        tiles.ScrollTo(new ManagedEntryRef(1010, null));
        Frames(50);
        Assert.Equal(1, bar.value);
        Assert.InRange(view.InverseTransformPoint(entries["Touch"].transform.position).y, -60, 60);

        // Disabled while the list is switched to a new entry and the bar moved; re-enabling
        // rebuilds from that entry and puts the bar back at the top.
        tiles.enabled = false;
        EntryManager.instance.Add(new ListInitializerData { id = 3099 });
        tiles.list = new ManagedEntryRef(3099, null);
        bar.value = 0;
        tiles.enabled = true;
        Frames(3);
        Assert.Equal(1, bar.value);
    }

    class MeshView : UIMeshGraphic
    {
        /// <summary>
        /// Makes the protected mesh fill callable, so the test can read the mesh fitted to the
        /// rect.
        /// </summary>
        [System.Obsolete]
        public Mesh Fitted()
        {
            var fitted = new Mesh();
            OnPopulateMesh(fitted);
            return fitted;
        }
    }

    [Fact]
    [System.Obsolete]
    public void CellsSubdivideARectCopiesTakeACellsLayoutAndAMeshFitsItsRect()
    {
        var panel = new GameObject("Panel").AddComponent<RectTransform>();
        panel.SetParent(World.OverlayCanvas(), false);
        panel.sizeDelta = new Vector2(300, 200);
        // Three columns and two rows with 10 spacing in a 300 × 200 panel: each cell is 100 less
        // 10, 90 × 90; with leftToRight_ false the first cell is on the right of the top row at x
        // 100 and the third on the left at −100.
        var cells = UIUtil.CreateUniformSubdivision(panel, 3, 2, new Vector2(10, 10), leftToRight_: false);
        // The centre of a cell in the panel's space.
        System.Func<RectTransform, Vector3> middle = cell => panel.InverseTransformPoint(cell.TransformPoint(cell.rect.center));
        Assert.Equal(6, cells.Length);
        Assert.Equal(new Vector2(90, 90), cells[0].rect.size, new Near());
        Assert.Equal(new Vector3(100, 50), middle(cells[0]), new Near3());
        Assert.Equal(new Vector3(-100, 50), middle(cells[2]), new Near3());
        Assert.Equal(new Vector3(0, -50), middle(cells[4]), new Near3());

        var target = new GameObject("Copy").AddComponent<RectTransform>();
        target.SetParent(panel, false);
        // Copy gives the target the cell's layout and names it after the cell with "(Copy)".
        var copy = cells[4].Copy(target.gameObject);
        Assert.Equal("New_GameObject_4(Copy)", copy.name);
        Assert.Equal(new Vector3(0, -50), middle(copy), new Near3());
        Assert.Equal(cells[4].rect.size, copy.rect.size, new Near());

        var view = new GameObject("Model").AddComponent<MeshView>();
        view.rectTransform.SetParent(panel, false);
        view.rectTransform.sizeDelta = new Vector2(100, 50);
        view.color = Color.red;
        var square = new Mesh();
        square.vertices = new[] { new Vector3(-1, -1), new Vector3(1, -1), new Vector3(1, 1), new Vector3(-1, 1) };
        square.triangles = new[] { 0, 1, 2, 0, 2, 3 };
        square.normals = Enumerable.Repeat(new Vector3(0, 0, -1), 4).ToArray();
        square.tangents = Enumerable.Repeat(new Vector4(1, 0, 0, -1), 4).ToArray();
        view.mesh = square;
        // Turned 90° about z and moved 1 along x, the corners become (2,−1), (2,1), (0,1), (0,−1);
        // fitting that to 100 × 50 scales x by 50 and y by 25, giving the expected vertices, while
        // tangents turn from +x to +y and normals along z stay.
        view.eulers = new Vector3(0, 0, 90);
        view.offSet = new Vector3(1, 0, 0);
        var fitted = view.Fitted();
        Assert.Equal(new[] { new Vector3(100, -25), new Vector3(100, 25), new Vector3(0, 25), new Vector3(0, -25) }, fitted.vertices, new Near3());
        Assert.Equal(square.triangles, fitted.triangles);
        Assert.All(fitted.colors32, c => Assert.Equal((Color32)Color.red, c));
        Assert.All(fitted.normals, n => Assert.Equal(new Vector3(0, 0, -1), n, new Near3()));
        Assert.All(fitted.tangents, t => Assert.Equal(new Vector3(0, 1, 0), new Vector3(t.x, t.y, t.z), new Near3()));
    }

    class Near3 : IEqualityComparer<Vector3>
    {
        /// <summary>
        /// Equal within a hundredth of a unit; the hash is constant for the same reason as in Near.
        /// </summary>
        public bool Equals(Vector3 a, Vector3 b) { return Vector3.Distance(a, b) < 0.01f; }
        public int GetHashCode(Vector3 v) { return 0; }
    }
}
