/*
 * Drives the dialog shown after a scare. It has a main panel with the snapshot thumbnail and back,
 * watch, retry and share buttons. It also has a share panel that sends either the recorded video
 * or the snapshot photo to Facebook or to the device album. Button handlers change one of two
 * state enums, facebookShareState or albumShareState, then call ShowSharePanel, which rebuilds
 * every button, status text and the Facebook sub-dialog from those states and the current share
 * target. Callers supply the snapshot through SetCustomSnapshotTexture and the target through
 * SetShareTarget. OnSpawn and OnDespawn wire and unwire the buttons for pooled reuse, and OnSpawn
 * also resets both share states.
 */
namespace Prolog
{
    using DALVERO.Core;
    using DALVERO.Core.UI;
    using DALVERO.SharedCore;
    using DALVERO.SharedCore.Attributes;
    using Facebook.Unity;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using UnityEngine;
    using UnityEngine.UI;

    public class ShareYourScareDialog : PoolObject
    {
        public const string VideoName = "GoosebumpsScareVideo";
        /// <summary>
        /// The recorded scare video is looked up under Application.persistentDataPath by this file
        /// name for the Facebook upload, the album copy and playback.
        /// </summary>
        public const string VideoFilename = VideoName + ".mov";
        public const string PhotoName = "GoosebumpsScarePhoto";
        /// <summary>
        /// PlayerPrefs key holding the last photo number used by ShareToCameraAlbum; when the key
        /// is absent it reads as 0.
        /// </summary>
        const string PhotoIndexKey = "GoosebumpsScarePhotoIndex";
        /// <summary>
        /// The snapshot shown in image_thumbnail, with any overlays already stamped on; it is what
        /// gets uploaded or saved when the target is Photo.
        /// </summary>
        Texture2D thumbnailTexture;

		public enum ShareTarget {
			Photo,
			Video
		};

		/// <summary>
		/// Defaults to Video; decides which file is shared, which localized texts appear and
		/// whether the watch button is enabled.
		/// </summary>
		ShareTarget shareTarget = ShareTarget.Video;

		public RectTransform videoPanel;
		public RawImage image_thumbnail;
		public Button button_back;

		public Button button_share;
		public Button button_watch;
		public Button button_retry;

		public RectTransform sharePanel;
		public Button button_backFromSharing;

		public Button button_shareToFacebookDialog;
        [RequireType(typeof(LocalizedStringEntry))]
        public ManagedEntryRef loc_facebookShareInstructionsForPhoto = default(ManagedEntryRef);
        [RequireType(typeof(LocalizedStringEntry))]
        public ManagedEntryRef loc_facebookShareInstructionsForVideo = default(ManagedEntryRef);
        public UIText text_facebookShareInstructions;

        [RequireType(typeof(LocalizedStringEntry))]
        public ManagedEntryRef loc_facebookLogin = default(ManagedEntryRef);
        [RequireType(typeof(LocalizedStringEntry))]
        public ManagedEntryRef loc_facebookLogout = default(ManagedEntryRef);

        [RequireType(typeof(LocalizedStringEntry))]
        public ManagedEntryRef loc_uploadingVideoToFacebook = default(ManagedEntryRef);
        [RequireType(typeof(LocalizedStringEntry))]
        public ManagedEntryRef loc_uploadingVideoToFacebookDone = default(ManagedEntryRef);
        [RequireType(typeof(LocalizedStringEntry))]
        public ManagedEntryRef loc_uploadingVideoToFacebookError = default(ManagedEntryRef);

        [RequireType(typeof(LocalizedStringEntry))]
        public ManagedEntryRef loc_uploadingPhotoToFacebook = default(ManagedEntryRef);
        [RequireType(typeof(LocalizedStringEntry))]
        public ManagedEntryRef loc_uploadingPhotoToFacebookDone = default(ManagedEntryRef);
        [RequireType(typeof(LocalizedStringEntry))]
        public ManagedEntryRef loc_uploadingPhotoToFacebookError = default(ManagedEntryRef);

        public UIText text_facebookShareStatus;

		public Button button_shareToAlbum;
        [RequireType(typeof(LocalizedStringEntry))]
        public ManagedEntryRef loc_albumShareInstructionsForPhoto = default(ManagedEntryRef);
        [RequireType(typeof(LocalizedStringEntry))]
        public ManagedEntryRef loc_albumShareInstructionsForVideo = default(ManagedEntryRef);
        public UIText text_albumShareInstructions;
        [RequireType(typeof(LocalizedStringEntry))]
        public ManagedEntryRef loc_sharingToCamera = default(ManagedEntryRef);
        [RequireType(typeof(LocalizedStringEntry))]
        public ManagedEntryRef loc_sharingVideoToAlbumDone = default(ManagedEntryRef);
        [RequireType(typeof(LocalizedStringEntry))]
        public ManagedEntryRef loc_sharingPhotoToAlbumDone = default(ManagedEntryRef);
        [RequireType(typeof(LocalizedStringEntry))]
        public ManagedEntryRef loc_sharingVideoToAlbumError = default(ManagedEntryRef);
        [RequireType(typeof(LocalizedStringEntry))]
        public ManagedEntryRef loc_sharingPhotoToAlbumError = default(ManagedEntryRef);
        public UIText text_albumShareStatus;

		public GameObject facebookShareDialog;

        public Button button_facebookLoginButton;
        public InputField input_facebookComment;

        public Button button_shareToFacebookAs;

		public Button button_backFromFacebookDialog;

        /// <summary>
        /// Optional corner decorations stamped onto the snapshot when SetCustomSnapshotTexture is
        /// asked for overlays; a null field is skipped.
        /// </summary>
        public Texture2D texture_overlayTopLeft;
        public Texture2D texture_overlayTopRight;
        public Texture2D texture_overlayBottomLeft;
        public Texture2D texture_overlayBottomRight;
        /// <summary>
        /// One icon per monster kind, picked in SetCustomSnapshotTexture and placed at the
        /// bottom-right corner.
        /// </summary>
        public Texture2D texture_monsterOverlayZombie;
        public Texture2D texture_monsterOverlayClown;
        public Texture2D texture_monsterOverlayWarewolf;
        public Texture2D texture_monsterOverlaySlappy;
        public Texture2D texture_monsterOverlayGnome;
        public Texture2D texture_monsterOverlayRobot;

        /// <summary>
        /// Text color of the Facebook share button read on spawn; ShowSharePanel paints every
        /// enabled share button with it and disabled ones grey.
        /// </summary>
        Color originalButtonTextColor;

        AlbumShareState albumShareState;

        /// <summary>
        /// Progress of the Facebook share; ShowSharePanel maps each value to the button state, the
        /// status text and whether the Facebook sub-dialog is open.
        /// </summary>
        enum FacebookShareState
        {
            NotShared,
            FillingShareDialog,
            UploadingVideoOrPhoto,
            ShareFailed,
            Shared
        }

        /// <summary>
        /// Progress of saving to the device album; Saving is set before the copy coroutine starts
        /// and is replaced by Shared or ShareFailed when it ends.
        /// </summary>
        enum AlbumShareState
        {
            NotShared,

            Saving,
            ShareFailed,
            Shared
        }

        FacebookShareState facebookShareState = FacebookShareState.NotShared;
        // hack: we need to remember this screen's state, if a sharing dialog (facebook, twitter, etc) is opened 
        FacebookShareState originalFacebookShareState;

		public override void OnSpawn()
		{
            // FACEBOOK SHARE
            button_facebookLoginButton.onClick.AddListener(FacebookLoginLogout);

			button_share.onClick.AddListener (ShowSharePanel);

			button_back.onClick.AddListener (BackToMainMenuClicked);
			button_watch.onClick.AddListener (PlayLastRecording);
			button_retry.onClick.AddListener (RetryClicked);

			// SHARING BUTTON EVENTS
			button_backFromSharing.onClick.AddListener (ShowMainPanel);

			button_shareToFacebookDialog.onClick.AddListener (ShowFacebookShareDialog);
			button_shareToFacebookAs.onClick.AddListener (ShareToFacebookClicked);

			button_backFromFacebookDialog.onClick.AddListener (BackFromFacebookDialogClicked);

			button_shareToAlbum.onClick.AddListener (ShareToCameraAlbum);

            // Requires the button to have a direct child named Text that carries a UIText.
            originalButtonTextColor = button_shareToFacebookDialog.transform.FindChild("Text").GetComponent<UIText>().color;

            // Captured after Reset, so a reused dialog does not bring back the previous spawn's
            // state. Closing the Facebook dialog returns to this value.
			Reset();
            originalFacebookShareState = facebookShareState;
            // The dialog always opens on the main panel, with the watch button set from the
            // current share target.
            ShowMainPanel();
		}

		/// <summary>
		/// Clears the listeners on these buttons so the next OnSpawn of the pooled object does not
		/// register each handler a second time.
		/// </summary>
		public override void OnDespawn()
		{
            button_facebookLoginButton.onClick.RemoveAllListeners();

			button_share.onClick.RemoveAllListeners();
			button_back.onClick.RemoveAllListeners();
			button_watch.onClick.RemoveAllListeners();
			button_retry.onClick.RemoveAllListeners();

			button_backFromSharing.onClick.RemoveAllListeners();

			button_shareToFacebookDialog.onClick.RemoveAllListeners();
			button_shareToFacebookAs.onClick.RemoveAllListeners();

			button_shareToAlbum.onClick.RemoveAllListeners();
		}

		/// <summary>
		/// Puts both share flows back to NotShared. It does not switch panels or touch the
		/// thumbnail, so call ShowSharePanel or ShowMainPanel afterwards to update the UI.
		/// </summary>
		public void Reset()
		{
            facebookShareState = FacebookShareState.NotShared;
            albumShareState = AlbumShareState.NotShared;
        }

		/// <summary>
		/// Rebuilds the share panel entirely from facebookShareState, albumShareState and
		/// shareTarget. Every handler changes a state and then calls this, so it must give the same
		/// result on repeated calls and must handle every enum value.
		/// </summary>
		public void ShowSharePanel()
		{
			videoPanel.gameObject.SetActive(false);
			sharePanel.gameObject.SetActive(true);

			text_facebookShareInstructions.SetLocalizedText(shareTarget == ShareTarget.Video ? loc_facebookShareInstructionsForVideo : loc_facebookShareInstructionsForPhoto);

            // The Facebook entry button is blocked while an upload runs and after a success, but
            // stays usable after a failure so the user can try again.
            button_shareToFacebookDialog.interactable = facebookShareState != FacebookShareState.Shared && facebookShareState != FacebookShareState.UploadingVideoOrPhoto;
            text_facebookShareStatus.gameObject.SetActive(facebookShareState != FacebookShareState.NotShared);

            // The Facebook sub-dialog is open only while the user is filling it, so moving to the
            // upload state closes it.
            facebookShareDialog.SetActive(facebookShareState == FacebookShareState.FillingShareDialog);
            var shareButtonText = button_shareToFacebookDialog.GetComponentInChildren<UIText>();
            shareButtonText.color = button_shareToFacebookDialog.interactable ? originalButtonTextColor : Color.grey;

            switch (facebookShareState)
            {
                case FacebookShareState.NotShared:
                    break;

                case FacebookShareState.FillingShareDialog:
                    // The login button label follows FB.IsLoggedIn, and the post button only works
                    // while logged in.
                    button_facebookLoginButton.GetComponentInChildren<UIText>().SetLocalizedText(!FB.IsLoggedIn ? loc_facebookLogin : loc_facebookLogout);
                    button_shareToFacebookAs.interactable = FB.IsLoggedIn;

                    var shareAsUserText = button_shareToFacebookAs.GetComponentInChildren<UIText>();
                    shareAsUserText.color = button_shareToFacebookAs.interactable ? originalButtonTextColor : Color.grey;
                    // Shows the cached profile name on the post button; before the profile
                    // arrives, or when logged out, it shows an ellipsis.
                    if (FB.IsLoggedIn && FBUtil.instance.cachedProfile != null)
                    {
                        shareAsUserText.SetLocalizedText(new string[] { FBUtil.instance.cachedProfile.name });
                    }
                    else
                    {
                        shareAsUserText.SetLocalizedText(new string[] { "..." });
                    }
                    break;

                case FacebookShareState.UploadingVideoOrPhoto:
                    text_facebookShareStatus.SetLocalizedText(shareTarget == ShareTarget.Video ? loc_uploadingVideoToFacebook : loc_uploadingPhotoToFacebook);
                    break;

                case FacebookShareState.ShareFailed:
                    text_facebookShareStatus.SetLocalizedText(shareTarget == ShareTarget.Video ? loc_uploadingVideoToFacebookError : loc_uploadingPhotoToFacebookError);
                    break;

                case FacebookShareState.Shared:
                    text_facebookShareStatus.SetLocalizedText(shareTarget == ShareTarget.Video ? loc_uploadingVideoToFacebookDone : loc_uploadingPhotoToFacebookDone);
                    break;
            }

            text_albumShareInstructions.SetLocalizedText(shareTarget == ShareTarget.Video ? loc_albumShareInstructionsForVideo : loc_albumShareInstructionsForPhoto);
            // As with Facebook, the album button is blocked while saving and after success, but is
            // enabled again after a failure.
            button_shareToAlbum.interactable = albumShareState != AlbumShareState.Shared && albumShareState != AlbumShareState.Saving;
            button_shareToAlbum.GetComponentInChildren<UIText>().color = button_shareToAlbum.interactable ? originalButtonTextColor : Color.grey;

            text_albumShareStatus.gameObject.SetActive(albumShareState != AlbumShareState.NotShared);
            switch (albumShareState)
            {
                // NotShared and Saving use the same text, but in NotShared the status line is
                // hidden above, so the text is only seen while saving.
                case AlbumShareState.NotShared:
                case AlbumShareState.Saving:
                    text_albumShareStatus.SetLocalizedText(loc_sharingToCamera);
                    break;

                case AlbumShareState.ShareFailed:
                    text_albumShareStatus.SetLocalizedText(shareTarget == ShareTarget.Video ? loc_sharingVideoToAlbumError : loc_sharingPhotoToAlbumError);
                    break;

                case AlbumShareState.Shared:
                    text_albumShareStatus.SetLocalizedText(shareTarget == ShareTarget.Video ? loc_sharingVideoToAlbumDone : loc_sharingPhotoToAlbumDone);
                    break;
            }
		}

		public void ShowMainPanel()
		{
			videoPanel.gameObject.SetActive(true);
			sharePanel.gameObject.SetActive(false);
            // Only a recorded video can be watched, so the watch button is disabled for a photo
            // target.
            button_watch.interactable = shareTarget == ShareTarget.Video;
		}

        /// <summary>
        /// Replaces the thumbnail and can stamp corner overlays and a monster icon onto the new
        /// texture. Passing null only clears the thumbnail, which RetryClicked and
        /// BackToMainMenuClicked use to release it.
        /// </summary>
        public void SetCustomSnapshotTexture(Texture2D newTexture, bool shouldAddOverlay, Monster.Type monsterType = Monster.Type.None)
        {
            if (image_thumbnail.texture != null)
            {
                if (!Application.isEditor)
                {
                    // Outside the editor a texture handed to this method is destroyed here on the
                    // next call, so callers must not keep using it; in the editor only the
                    // reference is dropped.
                    Destroy(image_thumbnail.texture);
                }
                image_thumbnail.texture = null;
            }

            image_thumbnail.texture = newTexture;
            thumbnailTexture = newTexture;

            // Overlays go onto the same texture object the thumbnail displays and that is later
            // shared as the photo.
            if (shouldAddOverlay && thumbnailTexture != null)
            {
                if (texture_overlayTopLeft != null)
                {
                    thumbnailTexture.AddOverlayCornerTexture(texture_overlayTopLeft, Util.OverlayCorner.TopLeft);
                }

                if (texture_overlayTopRight != null)
                {
                    thumbnailTexture.AddOverlayCornerTexture(texture_overlayTopRight, Util.OverlayCorner.TopRight);
                }

                if (texture_overlayBottomLeft != null)
                {
                    thumbnailTexture.AddOverlayCornerTexture(texture_overlayBottomLeft, Util.OverlayCorner.BottomLeft);
                }

                if (texture_overlayBottomRight != null)
                {
                    thumbnailTexture.AddOverlayCornerTexture(texture_overlayBottomRight, Util.OverlayCorner.BottomRight);
                }

                Texture2D monsterIcon = null;
                // All eight gnome variants map to one gnome icon and all three robots to one robot
                // icon; None and any other type leave monsterIcon null, so no icon is drawn.
                switch (monsterType)
                {
			        case Monster.Type.Zombie:
                        monsterIcon = texture_monsterOverlayZombie;
                        break;

                    case Monster.Type.Clown:
                        monsterIcon = texture_monsterOverlayClown;
                        break;

                    case Monster.Type.Werewolf:
                        monsterIcon = texture_monsterOverlayWarewolf;
                        break;

                    case Monster.Type.Slappy:
                        monsterIcon = texture_monsterOverlaySlappy;
                        break;

                    case Monster.Type.GnomeYellow1:
                    case Monster.Type.GnomeBlue1:
                    case Monster.Type.GnomeRed1:
                    case Monster.Type.GnomeRed2:
                    case Monster.Type.GnomeRed3:
                    case Monster.Type.GnomeBlue2:
                    case Monster.Type.GnomeBlue3:
                    case Monster.Type.GnomeYellow2:
                        monsterIcon = texture_monsterOverlayGnome;
                        break;

                    case Monster.Type.Robot1:
                    case Monster.Type.Robot2:
                    case Monster.Type.Robot3:
                        monsterIcon = texture_monsterOverlayRobot;
                        break;
                }

                if (thumbnailTexture != null && monsterIcon != null)
                {
                    // This is added after the bottom-right corner overlay, at the same corner.
                    thumbnailTexture.AddOverlayCornerTexture(monsterIcon, Util.OverlayCorner.BottomRight);
                }
            }
        }

        /// <summary>
        /// Mirrors the thumbnail by giving its local scale negative values on the chosen axes; for
        /// example (true, false) gives (-1, 1, 1). When both flags are false the scale is left as
        /// it is.
        /// </summary>
        public void SetCustomSnapshotOrientation(bool shouldFlipHorizontally, bool shouldFlipVertically)
        {
            if (shouldFlipHorizontally && shouldFlipVertically != false)
            {
                image_thumbnail.transform.localScale = new Vector3(-1f, -1f, 1f);
            }
            else if (shouldFlipHorizontally)
            {
                image_thumbnail.transform.localScale = new Vector3(-1f, 1f, 1f);
            }
            else if (shouldFlipVertically)
            {
                image_thumbnail.transform.localScale = new Vector3(1f, -1f, 1f);
            }
        }

        /// <summary>
        /// Only stores the target; the panels read it when next shown, so call this before
        /// ShowMainPanel or ShowSharePanel if the buttons and texts must match.
        /// </summary>
        public void SetShareTarget(ShareTarget newShareTarget)
        {
            shareTarget = newShareTarget;
        }

		/// <summary>
		/// Restores the state captured in OnSpawn, which is NotShared after Reset. For example,
		/// opening the dialog after a ShareFailed and then backing out shows the panel as not
		/// shared.
		/// </summary>
		void BackFromFacebookDialogClicked()
		{
			facebookShareState = originalFacebookShareState;
			ShowSharePanel ();
		}

		/// <summary>
		/// Opening the sub-dialog is only a state change; ShowSharePanel then makes the dialog
		/// visible and fills its login and post buttons.
		/// </summary>
		void ShowFacebookShareDialog()
		{
			facebookShareState = FacebookShareState.FillingShareDialog;
			ShowSharePanel();
		}

		/// <summary>
		/// Setting UploadingVideoOrPhoto first closes the sub-dialog and disables the Facebook
		/// button before the upload starts, so the panel cannot start a second upload.
		/// </summary>
		void ShareToFacebookClicked()
		{
			facebookShareState = FacebookShareState.UploadingVideoOrPhoto;
			ShowSharePanel ();

			UploadToFacebook ();
		}

		/// <summary>
		/// Both branches end by refreshing the panel so the login label and post button follow the
		/// new login state; a login error is logged and the panel is refreshed the same way.
		/// </summary>
		void FacebookLoginLogout()
		{
			if (FB.IsLoggedIn)
			{
				FBUtil.instance.Logout();
                ShowSharePanel();
			}
			else
			{
                FBUtil.instance.LoginAndGetProfile(() => ShowSharePanel(), (string error) =>
                {
					Debug.LogError(error);
					ShowSharePanel();
				});
			}
		}

		/// <summary>
		/// Uploads the video file or the snapshot photo with the trimmed comment. A failure before
		/// the FBUtil call (missing file, read exception or null photo) sets ShareFailed and
		/// refreshes at once; otherwise the success or error callback later sets Shared or
		/// ShareFailed.
		/// </summary>
		void UploadToFacebook()
		{
			string commentString = input_facebookComment.text.Trim ();

            if (shareTarget == ShareTarget.Video)
            {
				string filePath = Path.Combine (Application.persistentDataPath, VideoFilename);
				if (!File.Exists (filePath)) {
					Debug.LogError ("UploadStateEnter(): error, video path not found: " + filePath);
					facebookShareState = FacebookShareState.ShareFailed;
					ShowSharePanel ();
					return;
				}

				byte[] videoBytes = null;
				try {
					// The whole video is loaded into memory as one byte array before it is handed
					// to FBUtil.
					videoBytes = File.ReadAllBytes (filePath);
				} catch (Exception ex) {
					Debug.LogException (ex);
					Debug.LogError ("UploadStateEnter(): error, cannot read video, exception raised, path: " + filePath + "\n" + ex.Message);
					facebookShareState = FacebookShareState.ShareFailed;
					ShowSharePanel ();
					return;
				}

				FBUtil.instance.ShareVideo_Facebook(VideoFilename, videoBytes, "Goosebumps scare", commentString, () => {
					facebookShareState = FacebookShareState.Shared;
					ShowSharePanel ();
				}, (string error) => {
					Debug.LogError("ShareToFacebookClicked(): Error, video is not shared on facebook: \n" + error);
					facebookShareState = FacebookShareState.ShareFailed;
					ShowSharePanel ();
				});
            }
            else if (shareTarget == ShareTarget.Photo)
            {
                if (thumbnailTexture == null)
                {
                    Debug.LogError("Trying to share a photo on FB, but photo is null");
                    facebookShareState = FacebookShareState.ShareFailed;
                    ShowSharePanel();
                    return;
                }

                // Shares the thumbnail texture itself, so the overlays added in
                // SetCustomSnapshotTexture are part of the posted photo.
                FBUtil.instance.SharePhoto_Facebook(thumbnailTexture, PhotoName, commentString, () => {
					facebookShareState = FacebookShareState.Shared;
					ShowSharePanel ();
				}, (string error) => {
					Debug.LogError("ShareToFacebookClicked(): Error, photo is not shared on facebook: \n" + error);
					facebookShareState = FacebookShareState.ShareFailed;
					ShowSharePanel ();
				});
            }
        }

        /// <summary>
        /// For a video target the recorded file is copied as it is. For a photo target the
        /// thumbnail is first encoded to JPEG and written to a new numbered file, and that file is
        /// copied.
        /// </summary>
        void ShareToCameraAlbum()
        {
            string pathToFile = Path.Combine(Application.persistentDataPath, VideoFilename);
            if (shareTarget == ShareTarget.Photo)
            {
                // Each saved photo takes the next index, so the album keeps the earlier ones.
                int photoIndex = PlayerPrefs.GetInt(PhotoIndexKey, 0) + 1;
                PlayerPrefs.SetInt(PhotoIndexKey, photoIndex);
                // With no saved key the index is 0 + 1 = 1, which gives GoosebumpsScarePhoto1.jpg;
                // the next save writes GoosebumpsScarePhoto2.jpg.
                pathToFile = Path.Combine(Application.persistentDataPath, PhotoName + photoIndex + ".jpg");
                File.WriteAllBytes(pathToFile, thumbnailTexture.EncodeToJPG());
            }

            // Saving is set and drawn before the coroutine starts, so the album button is greyed
            // while the copy runs.
            albumShareState = AlbumShareState.Saving;
            ShowSharePanel();
            StartCoroutine(ShareToAlbum_IEnumerator(pathToFile));
        }

        IEnumerator ShareToAlbum_IEnumerator(string pathToFile)
        {
            // Waits one frame so the Saving state is on screen before CopyFileToDeviceAlbum runs
            // and returns its result.
            yield return 0;

            bool success = DeviceCamera.instance.CopyFileToDeviceAlbum(pathToFile);
            albumShareState = success ? AlbumShareState.Shared : AlbumShareState.ShareFailed;
            ShowSharePanel();
        }

        /// <summary>
        /// Plays the saved video only on iOS with camera authorization. In the editor, without
        /// authorization, with no file or on other platforms it does nothing beyond an optional
        /// error log.
        /// </summary>
        void PlayLastRecording()
        {
            if ((!DeviceCamera.instance.IsAuthorized) || Application.isEditor)
            {
                return;
            }

            string pathToFile = Path.Combine(Application.persistentDataPath, VideoFilename);
            if (!System.IO.File.Exists(pathToFile))
            {
                Debug.LogError("WatchScareStateEnter(): cannot play video, video file path is invalid: " + pathToFile);
                return;
            }

            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                IOSVideoPlayerBinding.instance.ShouldPauseUnity(true);
                IOSVideoPlayerBinding.instance.PlayVideo(Application.persistentDataPath, VideoFilename);
            }
        }

        void RetryClicked()
        {
            // Clears the thumbnail, destroying it outside the editor, before Progression takes
            // over.
            SetCustomSnapshotTexture(null, false);
            Progression.instance.RetryButton();
        }

        void BackToMainMenuClicked()
        {
            SetCustomSnapshotTexture(null, false);
            Progression.instance.BackToMainMenu();
        }
	}
}
