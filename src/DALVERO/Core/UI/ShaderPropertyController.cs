/*
 * Writes one serialized value into a named shader property of a UI Graphic's material, with the
 * value kind picked by mode and the timing picked by updateMode. Each Unity callback calls
 * DoUpdate only when it matches updateMode and a target is set, while Custom leaves the calls to
 * outside code. SetValue parses text into the field for the current mode, and the next DoUpdate
 * applies it. The inspector shows only the value field that matches the mode, via the private
 * predicates.
 */
using System;
using DALVERO.SharedCore;
using DALVERO.SharedCore.Attributes;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace DALVERO.Core.UI
{

	[Serializable]
	[ExecuteInEditMode]
	public class ShaderPropertyController : MonoBehaviour
	{
		public enum Mode { Int, Float, Vector2, Vector3, Texture, TextureFromImage }
		public enum UpdateMode { OnEnable, Awake, Start, Update, LateUpdate, UpdateAndLateUpdate, Custom }

		[SerializeField]
		protected Graphic target;

		[SerializeField]
		public Mode mode = Mode.Float;

		[SerializeField]
		public UpdateMode updateMode = UpdateMode.Update;

		[SerializeField]
		public string shaderProp;
		
		[SerializeField]
		protected bool _cloneTargetMaterial;

		[SerializeField]
		[FormerlySerializedAs("shaderPropValue")]
		[InspectorHide("_IsFloat")]
		public float floatValue;

		[SerializeField]
		[InspectorHide("_IsInt")]
		public int intValue;

		[SerializeField]
		[InspectorHide("_IsTexture")]
		public Texture textureValue;

		[SerializeField]
		[InspectorHide("_IsTextureFromImage")]
		public Image textureImageValue;

		[SerializeField]
		[InspectorHide("_IsVector2")]
		public Vector2 vector2Value;

		[SerializeField]
		[InspectorHide("_IsVector3")]
		public Vector3 vector3Value;

		/// <summary>
		/// Instance ID of the last texture written in TextureFromImage mode; it starts at 0, and
		/// the write is skipped while the ID stays the same.
		/// </summary>
		private int _cachedInstanceID;

		private bool _IsFloat()
		{
			return mode == Mode.Float;
		}

		private bool _IsInt()
		{
			return mode == Mode.Int;
		}

		private bool _IsTexture()
		{
			return mode == Mode.Texture;
		}

		
		private bool _IsVector2()
		{
			return mode == Mode.Vector2;
		}

		private bool _IsVector3()
		{
			return mode == Mode.Vector3;
		}

		private bool _IsTextureFromImage()
		{
			return mode == Mode.TextureFromImage;
		}

		public void SetValue(string value_)
		{
			// Texture modes have no case here, so text input leaves them unchanged.
			switch (mode)
			{
				case Mode.Float:
					// A failed parse sets floatValue to 0, because TryParse writes 0 to its out
					// argument on failure.
					float.TryParse(value_.Trim(), out floatValue);
					break;
				case Mode.Int:
					float f;
					// Int mode parses as float and truncates toward zero, so "3.9" gives 3 and
					// "-2.5" gives -2; a failed parse keeps the old value.
					if (float.TryParse(value_.Trim(), out f))
						intValue = (int) f;
					break;
				case Mode.Vector2:
					vector2Value = TransformEventController.Vector2FromString(value_);
					break;
				case Mode.Vector3:
					vector3Value = TransformEventController.Vector3FromString(value_);
					break;
			}
		}

		protected void Awake()
		{
			// Outside edit mode the target gets its own material copy, so property writes affect
			// only this graphic and not others sharing the material.
			if (!Util.IsEditing() && target != null && _cloneTargetMaterial)
			{
				target.material = UnityEngine.Object.Instantiate(target.material);
			}

			if (updateMode == UpdateMode.Awake && target != null)
				DoUpdate();
		}

		protected void Start()
		{
			if (updateMode == UpdateMode.Start && target != null)
				DoUpdate();
		}

		protected void OnEnable()
		{
			if (updateMode == UpdateMode.OnEnable && target != null)
				DoUpdate();
		}

		protected void LateUpdate()
		{
			if (updateMode == UpdateMode.LateUpdate || updateMode == UpdateMode.UpdateAndLateUpdate)
				if (target != null)
					DoUpdate();
		}

		protected void Update()
		{
			if (updateMode == UpdateMode.Update || updateMode == UpdateMode.UpdateAndLateUpdate)
				if (target != null)
					DoUpdate();
		}

		public void DoUpdate()
		{
			// The property name is converted to an ID on every call.
			int id = Shader.PropertyToID(shaderProp);
			switch (mode)
			{
				case Mode.Float:
					target.material.SetFloat(id, floatValue);
					break;
				case Mode.Int:
					// The int is written through SetFloat, so the shader receives it as a float.
					target.material.SetFloat(id, intValue);
					break;
				case Mode.Texture:
					target.material.SetTexture(id, textureValue);
					break;
				case Mode.TextureFromImage:
					// An Image without a sprite falls back to Unity's built-in white texture.
					var img = textureImageValue.sprite != null ? textureImageValue.sprite.texture : Texture2D.whiteTexture;
					var newId = img.GetInstanceID();
					if (newId != _cachedInstanceID)
					{
						target.material.SetTexture(id, img);
						_cachedInstanceID = newId;
					}
					break;
				case Mode.Vector2:
					target.material.SetVector(id, vector2Value);
					break;
				case Mode.Vector3:
					target.material.SetVector(id, vector3Value);
					break;
			}
		}
	}
}
