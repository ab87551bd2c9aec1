// The DALVERO UI's pooled prefabs, made in code: what its lists and dialogs spawn through the pool. A list element
// (a button showing its data's name and count), a dialog that picks an item from a paginated grid of those elements
// (a header, a close button, the grid with its previous and next buttons and its scrollbar), and a plain entry that
// a list initializer lays out. Sizes are fixed; art is blank.
using DALVERO.Core;
using DALVERO.Core.UI;
using DALVERO.SharedCore;
using UnityEngine;
using UnityEngine.UI;

public static class UiPrefabs
{
    /// <summary>A clickable element that shows its data's display name and count.</summary>
    public const string Element = "_UI_DataElement";

    /// <summary>A dialog that shows its data in a 2 x 2 paginated grid of elements, one row a scroll.</summary>
    public const string SelectDialog = "_UI_SelectDialog";

    /// <summary>An entry a list initializer spawns for a managed entry.</summary>
    public const string Entry = "_UI_ListEntry";

    public static void Register()
    {
        Engine.AddPrefab(Element, BuildElement);
        Engine.AddPrefab(SelectDialog, BuildSelectDialog);
        Engine.AddPrefab(Entry, root =>
        {
            root.AddComponent<RectTransform>().sizeDelta = new Vector2(100, 50);
            root.AddComponent<Image>();
            root.AddComponent<UI_ClickableDataElement>();
        });
    }

    static void BuildElement(GameObject root)
    {
        root.AddComponent<RectTransform>().sizeDelta = new Vector2(160, 40);
        root.AddComponent<Image>();
        var button = root.AddComponent<UIButton>();
        var element = root.AddComponent<UI_ClickableDataElement>();
        Scenes.Set(element, "_button", button);
        Scenes.Set(element, "_text_dataDisplayName", Label(root.transform, "Name", 0f, 0.7f));
        Scenes.Set(element, "_text_count", Label(root.transform, "Count", 0.7f, 1f));
    }

    static void BuildSelectDialog(GameObject root)
    {
        root.AddComponent<RectTransform>().sizeDelta = new Vector2(400, 300);
        var dialog = root.AddComponent<Dialog_SelectDataFromList>();
        var header = Part(root.transform, "Header", 0f, 0.85f, 0.8f, 1f).gameObject.AddComponent<Text>();
        var close = AddButton(root.transform, "Close", 0.8f, 0.85f, 1f, 1f);
        var prev = AddButton(root.transform, "Prev", 0f, 0f, 0.5f, 0.15f);
        var next = AddButton(root.transform, "Next", 0.5f, 0f, 1f, 0.15f);

        var list = Part(root.transform, "List", 0f, 0.15f, 1f, 0.85f).gameObject.AddComponent<PaginatedList>();
        Scenes.Set(list, "_button_prev", prev);
        Scenes.Set(list, "_button_next", next);
        Scenes.Set(list, "_scrollType", PaginatedList.ScrollType.ByColumn);
        Scenes.Set(list, "_settings", new PaginatedListSettings
        {
            defaultElementPrefab = new AssetManagerRef(Element),
            defaultElementScale = Vector3.one,
            rowColumnMode = PaginatedList.RowColumnMode.Static,
            static_columnCount = 2,
            static_rowCount = 2,
            elementMargin = new Vector2(10, 10),
            smoothScrollPaddingSize = 1,
            smoothScrollSpeed = 10
        });
        var scrollbar = Part(root.transform, "Scrollbar", 0f, 0f, 1f, 1f).gameObject.AddComponent<UIScrollbar>();
        scrollbar.Rebuild(list);
        scrollbar.GetComponentInChildren<UIButton>().gameObject.AddComponent<Image>();
        list.Scrollbar = scrollbar;

        Scenes.Set(dialog, "_scrollingList", list);
        Scenes.Set(dialog, "_text_header", header);
        Scenes.Set(dialog, "_buttons_close", new[] { close });
    }

    static RectTransform Part(Transform parent, string name, float left, float bottom, float right, float top)
    {
        var part = new GameObject(name).AddComponent<RectTransform>();
        part.SetParent(parent, false);
        part.anchorMin = new Vector2(left, bottom);
        part.anchorMax = new Vector2(right, top);
        part.sizeDelta = Vector2.zero;
        return part;
    }

    static UIText Label(Transform parent, string name, float left, float right)
    {
        var label = Part(parent, name, left, 0f, right, 1f).gameObject.AddComponent<UIText>();
        DALVERO.Core.Util.AddShadowAndOutline(label);
        return label;
    }

    static UIButton AddButton(Transform parent, string name, float left, float bottom, float right, float top)
    {
        var part = Part(parent, name, left, bottom, right, top);
        part.gameObject.AddComponent<Image>();
        var button = part.gameObject.AddComponent<UIButton>();
        var text = Part(part, "Text", 0f, 0f, 1f, 1f).gameObject.AddComponent<Text>();
        text.text = name;
        return button;
    }
}
