/*
 * A serializable managed entry holding the default sizes, colours, styles, sprites and animation
 * for code-generated dialogs such as Dialog_MessageBox. The static instance is fetched lazily from
 * EntryManager with a predicate that accepts any entry, then cached until a subclass sets it. The
 * sprite and animator getters resolve their asset references on every read, and the
 * validity-checked ones return null for an invalid reference.
 */
namespace DALVERO.Core.UI {
	using UnityEngine;
	using DALVERO.SharedCore;
	using DALVERO.SharedCore.Attributes;

	[System.Serializable]
	[GenerateUnityWrapper(false)]
	public class UIGenerationSettings : ManagedEntry {

		protected static UIGenerationSettings _instance = null;
		/// <summary>
		/// Alias of instance.
		/// </summary>
		public static UIGenerationSettings Default { get { return UIGenerationSettings.instance; } }
		public static UIGenerationSettings instance {
			get {
				if(_instance == null) {
					// The predicate accepts every entry, so whichever UIGenerationSettings the
					// manager returns becomes the default; if it returns null, the next read looks
					// it up again.
					_instance = EntryManager.instance.Get<UIGenerationSettings>(dat => true);
				}
				return _instance;
			}
			protected set {
				_instance = value;
			}
		}

		[SerializeField]
		protected UIFontStyle _defaultFontStyle;

		[SerializeField]
		protected UIButtonStyle _defaultButtonStyle;

		[SerializeField]
		protected UIButtonStyle _defaultDropdownMenuButtonStyle;

		[SerializeField]
		protected UIFontStyle _defaultButtonFontStyle;

		/// <summary>
		/// When true, the message box places a full-screen image tinted InputEaterColor behind the
		/// dialog that blocks clicks.
		/// </summary>
		[SerializeField]
		protected bool _useBackgroundInputEater = true;
		public bool UseBackgroundInputeater { get { return _useBackgroundInputEater; } }
		[SerializeField]
		protected Color _inputEaterColor = new Color(0, 0, 0, 0.25f);
		public Color InputEaterColor { get { return _inputEaterColor; } }

		/// <summary>
		/// Zero until configured; the message box uses only its x, because it recomputes the height
		/// from the text.
		/// </summary>
		[SerializeField]
		protected Vector2 _defaultDialogSize = Vector2.zero;

		[SerializeField]
		protected Vector2 _defaultMargin = Vector2.zero;

		[SerializeField]
		protected Color _defaultTextColor = Color.white;

		[SerializeField]
		protected Color _defaultBackgroundColor = Color.white;

		[SerializeField]
		protected Vector2 _defaultButtonSize = Vector2.zero;

		[SerializeField]
		protected Color _defaultButtonColor = Color.white;

		/// <summary>
		/// Limited to RuntimeAnimatorController assets; if the reference is invalid, the getter
		/// returns null and the message box adds no Animator.
		/// </summary>
		[SerializeField]
		[RequireType(typeof(RuntimeAnimatorController))]
		protected AssetManagerRef _defaultDialogAnimatorController = default(AssetManagerRef);

		/// <summary>
		/// State name the message box plays on layer 0 from time 0 when it starts.
		/// </summary>
		[SerializeField]
		protected string _defaultDialogAniamtionName = string.Empty;


		[SerializeField]
		[RequireType(typeof(Sprite))]
		protected AssetManagerRef _emptySprite = default(AssetManagerRef);
		[SerializeField]
		[RequireType(typeof(Sprite))]
		protected AssetManagerRef _defaultDialogTexture = default(AssetManagerRef);
		[SerializeField]
		[RequireType(typeof(Sprite))]
		protected AssetManagerRef _defaultButtonTexture = default(AssetManagerRef);

		/// <summary>
		/// DefaultDialogButtonStyle returns _defaultButtonStyle; no separate dialog button field
		/// exists.
		/// </summary>
		public UIButtonStyle DefaultDialogButtonStyle { get { return _defaultButtonStyle; } }
		public UIButtonStyle DefaultDropdownMenuButtonStyle { get { return _defaultDropdownMenuButtonStyle; } }

		public Sprite DefaultDialogTexture { get { return !_defaultDialogTexture.IsValid ? null : _defaultDialogTexture.As<Sprite>(); } }
		public Sprite DefaultButtonTexture { get { return !_defaultButtonTexture.IsValid ? null : _defaultButtonTexture.As<Sprite>(); } }

		public UIFontStyle DefaultFontStyle { get { return _defaultFontStyle; } }
		public UIFontStyle DefaultButtonFont { get { return _defaultButtonFontStyle; } }

		public Vector2 DefaultDialogSize { get { return _defaultDialogSize; } }
		public Vector2 DefaultButtonSize { get { return _defaultButtonSize; } }
		public Vector2 DefaultMargin { get { return _defaultMargin; } }

		public Color DefaultTextColor { get { return _defaultTextColor; } }
		public Color DefaultBackgroundColor { get { return _defaultBackgroundColor; } }
		public Color DefaultButtonColor { get { return _defaultButtonColor; } }

		public Sprite EmptySprite { get { return _emptySprite.As<Sprite>(); } }

		public RuntimeAnimatorController DefaultDialogAnimatorController { get { return !_defaultDialogAnimatorController.IsValid ? null : _defaultDialogAnimatorController.As<RuntimeAnimatorController>(); } }

		public string DefaultDialogAnimationName { get { return _defaultDialogAniamtionName; } }
	}

}
