// The share-your-scare dialog's prefab, made in code: what the level spawns through the pool after a jump scare. A
// screen-space canvas holding the main panel (the snapshot, back to the menu, retry, watch, share), the share panel
// (Facebook and album, each with its instructions and status) and the Facebook dialog over it (log in or out, a
// comment, share as the player). Each part covers a fixed part of the screen (its anchors); the overlay and monster
// icon textures are small blank placeholders, each of its own colour.
using DALVERO.Core.UI;
using DALVERO.SharedCore;
using Prolog;
using UnityEngine;
using UnityEngine.UI;

public static class ShareDialogPrefab
{
    /// <summary>The name Progression spawns the dialog under.</summary>
    public const string Name = "_UI_ShareYourScareDialog";

    public static void Register()
    {
        Engine.AddPrefab(Name, Build);
    }

    static void Build(GameObject root)
    {
        root.AddComponent<RectTransform>();
        root.AddComponent<Canvas>();
        root.AddComponent<GraphicRaycaster>();
        var dialog = root.AddComponent<ShareYourScareDialog>();

        dialog.videoPanel = Panel(root.transform, "Video Panel");
        dialog.image_thumbnail = Part(dialog.videoPanel, "Thumbnail", 0.2f, 0.3f, 0.8f, 0.95f).AddComponent<RawImage>();
        dialog.button_back = AddButton(dialog.videoPanel, "Menu", 0.05f, 0.05f, 0.25f, 0.2f, "Menu");
        dialog.button_retry = AddButton(dialog.videoPanel, "Retry", 0.3f, 0.05f, 0.5f, 0.2f, "Retry");
        dialog.button_watch = AddButton(dialog.videoPanel, "Watch", 0.55f, 0.05f, 0.75f, 0.2f, "Watch");
        dialog.button_share = AddButton(dialog.videoPanel, "Share", 0.8f, 0.05f, 0.95f, 0.2f, "Share");

        dialog.sharePanel = Panel(root.transform, "Share Panel");
        dialog.button_backFromSharing = AddButton(dialog.sharePanel, "Back", 0.05f, 0.05f, 0.25f, 0.2f, "Back");
        dialog.text_facebookShareInstructions = AddText(dialog.sharePanel, "Facebook Instructions", 0.1f, 0.8f, 0.45f, 0.9f);
        dialog.button_shareToFacebookDialog = AddButton(dialog.sharePanel, "Facebook", 0.1f, 0.6f, 0.45f, 0.75f, "Facebook");
        dialog.text_facebookShareStatus = AddText(dialog.sharePanel, "Facebook Status", 0.1f, 0.45f, 0.45f, 0.55f);
        dialog.text_albumShareInstructions = AddText(dialog.sharePanel, "Album Instructions", 0.55f, 0.8f, 0.9f, 0.9f);
        dialog.button_shareToAlbum = AddButton(dialog.sharePanel, "Album", 0.55f, 0.6f, 0.9f, 0.75f, "Album");
        dialog.text_albumShareStatus = AddText(dialog.sharePanel, "Album Status", 0.55f, 0.45f, 0.9f, 0.55f);

        // Over the share panel, with a backdrop that keeps taps off the panel while it is up.
        var facebook = Panel(dialog.sharePanel, "Facebook Dialog");
        facebook.gameObject.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.8f);
        dialog.facebookShareDialog = facebook.gameObject;
        dialog.button_facebookLoginButton = AddButton(facebook, "Login", 0.3f, 0.7f, 0.7f, 0.8f, "");
        var comment = Part(facebook, "Comment", 0.3f, 0.5f, 0.7f, 0.65f);
        comment.AddComponent<Image>();
        dialog.input_facebookComment = comment.AddComponent<InputField>();
        dialog.input_facebookComment.textComponent = AddText(comment.transform, "Comment Text", 0f, 0f, 1f, 1f);
        dialog.button_shareToFacebookAs = AddButton(facebook, "Share As", 0.3f, 0.3f, 0.7f, 0.4f, "");
        dialog.button_shareToFacebookAs.GetComponentInChildren<UIText>().localizedString = Loc(9018);
        dialog.button_backFromFacebookDialog = AddButton(facebook, "Back", 0.05f, 0.05f, 0.25f, 0.2f, "Back");

        dialog.loc_facebookShareInstructionsForPhoto = Loc(9001);
        dialog.loc_facebookShareInstructionsForVideo = Loc(9002);
        dialog.loc_facebookLogin = Loc(9003);
        dialog.loc_facebookLogout = Loc(9004);
        dialog.loc_uploadingVideoToFacebook = Loc(9005);
        dialog.loc_uploadingVideoToFacebookDone = Loc(9006);
        dialog.loc_uploadingVideoToFacebookError = Loc(9007);
        dialog.loc_uploadingPhotoToFacebook = Loc(9008);
        dialog.loc_uploadingPhotoToFacebookDone = Loc(9009);
        dialog.loc_uploadingPhotoToFacebookError = Loc(9010);
        dialog.loc_albumShareInstructionsForPhoto = Loc(9011);
        dialog.loc_albumShareInstructionsForVideo = Loc(9012);
        dialog.loc_sharingToCamera = Loc(9013);
        dialog.loc_sharingVideoToAlbumDone = Loc(9014);
        dialog.loc_sharingPhotoToAlbumDone = Loc(9015);
        dialog.loc_sharingVideoToAlbumError = Loc(9016);
        dialog.loc_sharingPhotoToAlbumError = Loc(9017);

        dialog.texture_overlayTopLeft = Placeholder(new Color32(255, 0, 0, 255));
        dialog.texture_overlayTopRight = Placeholder(new Color32(0, 255, 0, 255));
        dialog.texture_overlayBottomLeft = Placeholder(new Color32(0, 0, 255, 255));
        dialog.texture_overlayBottomRight = Placeholder(new Color32(255, 255, 255, 128));
        dialog.texture_monsterOverlayZombie = Placeholder(new Color32(0, 128, 0, 255));
        dialog.texture_monsterOverlayClown = Placeholder(new Color32(255, 128, 0, 255));
        dialog.texture_monsterOverlayWarewolf = Placeholder(new Color32(128, 64, 0, 255));
        dialog.texture_monsterOverlaySlappy = Placeholder(new Color32(255, 255, 0, 255));
        dialog.texture_monsterOverlayGnome = Placeholder(new Color32(255, 0, 255, 255));
        dialog.texture_monsterOverlayRobot = Placeholder(new Color32(128, 128, 128, 255));
    }

    static ManagedEntryRef Loc(int id)
    {
        return new ManagedEntryRef(id, null);
    }

    /// <summary>A part covering the screen between the anchors (fractions of the screen from the bottom left).</summary>
    static GameObject Part(Transform parent, string name, float left, float bottom, float right, float top)
    {
        var go = new GameObject(name);
        var rt = go.AddComponent<RectTransform>();
        rt.SetParent(parent, false);
        rt.anchorMin = new Vector2(left, bottom);
        rt.anchorMax = new Vector2(right, top);
        rt.sizeDelta = Vector2.zero;
        return go;
    }

    static RectTransform Panel(Transform parent, string name)
    {
        return (RectTransform)Part(parent, name, 0f, 0f, 1f, 1f).transform;
    }

    static UIText AddText(Transform parent, string name, float left, float bottom, float right, float top)
    {
        var text = Part(parent, name, left, bottom, right, top).AddComponent<UIText>();
        text.raycastTarget = false;
        return text;
    }

    /// <summary>A button with its label in a child named "Text", as the dialog reads it.</summary>
    static Button AddButton(Transform parent, string name, float left, float bottom, float right, float top, string label)
    {
        var go = Part(parent, name, left, bottom, right, top);
        go.AddComponent<Image>();
        var button = go.AddComponent<Button>();
        var text = AddText(go.transform, "Text", 0f, 0f, 1f, 1f);
        text.text = label;
        text.color = Color.white;
        return button;
    }

    /// <summary>A small square of one colour, standing for a corner picture or a monster's icon.</summary>
    static Texture2D Placeholder(Color32 color)
    {
        var texture = new Texture2D(16, 16);
        var pixels = new Color32[16 * 16];
        for (var i = 0; i < pixels.Length; i++)
            pixels[i] = color;
        texture.SetPixels32(pixels);
        texture.Apply();
        return texture;
    }
}
