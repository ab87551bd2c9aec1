// The scene builders: what Unity would load from the game's scene files, made in code. Each builder creates the
// GameObjects and components of one scene, only those the game's jobs need, with blank placeholders for art; the
// engine wakes them once built.
using System.Collections.Generic;
using System.Reflection;
using DALVERO.Core.UI;
using DALVERO.SharedCore;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>The scene the game starts in.</summary>
    public const string First = "preloader";

    public const string Menu = "main";

    public static void Register()
    {
        Engine.RegisterScene(First, BuildPreloader);
        Engine.RegisterScene(Menu, BuildMenu);
        ShareDialogPrefab.Register();
        UiPrefabs.Register();
        Engine.RegisterScene(House.Scene, House.Build);
    }

    /// <summary>
    /// The start screen: the expansion-file loader with its panels, texts and buttons.
    /// </summary>
    static void BuildPreloader()
    {
        var canvas = Canvas("Canvas");
        new GameObject("EventSystem").AddComponent<EventSystem>();
        var loader = new GameObject("ObbPreloader").AddComponent<ObbPreloaderUI>();
        loader.transform.SetParent(canvas, false);

        loader.panel_needDownload = Panel("Need Download", canvas);
        Label("Text", loader.panel_needDownload.transform, 1023);
        loader.button_download = LabelledButton("Download", loader.panel_needDownload.transform, 1025, new Vector2(-200, -200));
        loader.button_quit = LabelledButton("Quit", loader.panel_needDownload.transform, 1026, new Vector2(200, -200));
        loader.text_downloading = Label("Downloading", canvas, 1024);
        loader.panel_error = Panel("Error", canvas);
        loader.text_error = Label("Error Text", loader.panel_error.transform, 0);
        loader.panel_progressAnimation = Panel("Progress", canvas);
        loader.loc_downloadError = new ManagedEntryRef(1020, null);
        loader.loc_errorReadingContentFromDisk = new ManagedEntryRef(1021, null);
        loader.loc_contentPathNotAvaliable = new ManagedEntryRef(1022, null);
    }

    /// <summary>
    /// The main menu: the control mode and the night to play, chosen on buttons with localized labels, a Play
    /// button in the world that fires when gazed at, the logo of the device's language, the reverse-controls toggle
    /// and the frame rate.
    /// </summary>
    static void BuildMenu()
    {
        var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        var canvas = Canvas("Menu");

        var mode = MenuChoice("Mode", canvas, "SetMode", new[] { 1010, 1011, 1012 }, new Vector2(0, 300));
        // The choices show what LevelLogic keeps, which is what was chosen before when the player comes back.
        mode.defaultSelection = (int)LevelLogic.instance.mode;
        mode.gameObject.AddComponent<MenuButtonVRSkipper>().entryToSkip = (int)CameraController.Mode.VR;
        MenuChoice("Night", canvas, "SetNight", new[] { 1013, 1014 }, new Vector2(0, 150)).defaultSelection = LevelLogic.instance.night;

        var reverse = new GameObject("Reverse Controls").AddComponent<RectTransform>().gameObject.AddComponent<Toggle>();
        reverse.transform.SetParent(canvas, false);
        ((RectTransform)reverse.transform).anchoredPosition = new Vector2(0, -300);
        Label("Label", reverse.transform, 1027);
        reverse.gameObject.AddComponent<ToggleReverseControls>();

        var fps = new GameObject("FPS").AddComponent<Text>();
        fps.transform.SetParent(canvas, false);
        ((RectTransform)fps.transform).anchoredPosition = new Vector2(-800, 450);
        fps.gameObject.AddComponent<fpsDisplay>();

        var play = new GameObject("Play");
        play.transform.position = camera.transform.position + new Vector3(2, -1, 5);
        play.AddComponent<BoxCollider>().size = new Vector3(2, 1, 0.2f);
        play.AddComponent<TextMesh>().text = "Play";
        var playButton = play.AddComponent<MenuButton>();
        playButton.msg = "Play";

        var logos = new GameObject("Logo").AddComponent<LogoPicker>();
        logos.transform.position = camera.transform.position + new Vector3(0, 2, 6);
        logos.englishLogo = Placeholder("English Logo", logos.transform);
        logos.frenchLogo = Placeholder("French Logo", logos.transform);
        logos.italianLogo = Placeholder("Italian Logo", logos.transform);
        logos.germanLogo = Placeholder("German Logo", logos.transform);
        logos.spanishLogo = Placeholder("Spanish Logo", logos.transform);
        logos.koreanLogo = Placeholder("Korean Logo", logos.transform);
        logos.chineseLogo = Placeholder("Chinese Logo", logos.transform);
        logos.japaneseLogo = Placeholder("Japanese Logo", logos.transform);
    }

    /// <summary>
    /// A screen that types a title and lines, one box a line (inactive until shown).
    /// </summary>
    public static Prolog.TypewriterScreen TypewriterScreen(Transform canvas, int boxes)
    {
        var screen = new GameObject("Typewriter Screen").AddComponent<RectTransform>().gameObject
            .AddComponent<Prolog.TypewriterScreen>();
        screen.transform.SetParent(canvas, false);
        Set(screen, "title", Label("Title", screen.transform, 0));
        var typewriters = new TypewriterShader[boxes];
        for (var i = 0; i < boxes; i++)
            typewriters[i] = Label("Line " + (i + 1), screen.transform, 0).gameObject.AddComponent<TypewriterShader>();
        Set(screen, "typewriterTexts", typewriters);
        screen.gameObject.SetActive(false);
        return screen;
    }

    /// <summary>A button whose MenuButton cycles through localized choices and sends the choice to LevelLogic.</summary>
    static MenuButton MenuChoice(string name, Transform canvas, string msg, int[] choices, Vector2 position)
    {
        var button = LabelledButton(name, canvas, 0, position);
        var menuButton = button.gameObject.AddComponent<MenuButton>();
        menuButton.msg = msg;
        menuButton.selections = new List<ManagedEntryRef>();
        foreach (var id in choices)
            menuButton.selections.Add(new ManagedEntryRef(id, null));
        button.onClick.AddListener(menuButton.Fire);
        return menuButton;
    }

    public static Transform Canvas(string name)
    {
        var canvas = new GameObject(name).AddComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        canvas.gameObject.AddComponent<GraphicRaycaster>();
        return canvas.transform;
    }

    static GameObject Panel(string name, Transform parent)
    {
        var panel = new GameObject(name).AddComponent<RectTransform>();
        panel.SetParent(parent, false);
        return panel.gameObject;
    }

    /// <summary>A text showing a localized entry (none when the id is 0).</summary>
    public static UIText Label(string name, Transform parent, int entry)
    {
        var text = new GameObject(name).AddComponent<UIText>();
        text.transform.SetParent(parent, false);
        text.localizedString = new ManagedEntryRef(entry, null);
        return text;
    }

    static Button LabelledButton(string name, Transform parent, int entry, Vector2 position)
    {
        var button = Button(name, parent, position, new Vector2(400, 100));
        Label("Text", button.transform, entry);
        return button;
    }

    /// <summary>A button with an image to be pointed at, of that size at that place in its parent.</summary>
    public static Button Button(string name, Transform parent, Vector2 position, Vector2 size)
    {
        var button = new GameObject(name).AddComponent<Image>().gameObject.AddComponent<Button>();
        button.transform.SetParent(parent, false);
        var rect = (RectTransform)button.transform;
        rect.anchoredPosition = position;
        rect.sizeDelta = size;
        return button;
    }

    /// <summary>A blank object standing for art, at that place in its parent.</summary>
    public static GameObject Placeholder(string name, Transform parent, Vector3 localPosition = default(Vector3))
    {
        var placeholder = new GameObject(name);
        placeholder.transform.SetParent(parent, false);
        placeholder.transform.localPosition = localPosition;
        return placeholder;
    }

    /// <summary>Sets a serialized field as a scene file would, private ones included.</summary>
    public static void Set(object target, string name, object value)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field != null)
            {
                field.SetValue(target, value);
                return;
            }
        }
        throw new System.MissingFieldException(target.GetType().Name, name);
    }
}
