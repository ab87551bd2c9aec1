/*
 * Adapts any object to the display-name, tooltip, image and count interfaces by choosing one
 * delegate per property in the constructor. For each property an explicit override wins, then the
 * object's own interface implementation, then a fallback. The getters only invoke the chosen
 * delegate, so interface-backed values are read from the wrapped object on every access rather
 * than copied once.
 */
using UnityEngine;

namespace DALVERO.Core.UI
{

	public struct GenericData_FromParameter : ITooltip, IDisplayImage, IDisplayName, ICountable
	{
		/// <summary>
		/// These delegates are set only by the constructor; a default-constructed struct leaves
		/// them null, so it must be built through the constructor before its getters are used.
		/// </summary>
		private System.Func<string> _displayNameFunc;
		private System.Func<Sprite> _displayImageFunc;
		private System.Func<string> _tooltipFunc;
		private System.Func<int> _countFunc;

		public GenericData_FromParameter(object data_, System.Func<string> displayNameOverride_ = null, System.Func<string> tooltipOverride_ = null, System.Func<Sprite> displayImageOverride_ = null, System.Func<int> countOverride_ = null)
		{
			// With null data every override is ignored: name and tooltip become empty, the image
			// null and the count 0.
			if (data_ != null)
			{
				if (displayNameOverride_ != null)
				    _displayNameFunc = displayNameOverride_;
				else if (data_ is IDisplayName)
				    _displayNameFunc = () => ((IDisplayName)data_).DisplayName;
				else 
				    _displayNameFunc = () => data_.ToString();

				if (tooltipOverride_ != null)
				    _tooltipFunc = tooltipOverride_;
				else if (data_ is ITooltip)
				    _tooltipFunc = () => ((ITooltip)data_).Tooltip;
				else
				    _tooltipFunc = () => data_.ToString();

				if (displayImageOverride_ != null)
				    _displayImageFunc = displayImageOverride_;
				else if (data_ is IDisplayImage)
				    _displayImageFunc = () => ((IDisplayImage)data_).DisplayImage;
				else
				    _displayImageFunc = () => null;

				// An object that is not ICountable counts as one item, while null data counts as
				// zero.
				if (countOverride_ != null)
				    _countFunc = countOverride_;
				else if (data_ is ICountable)
				    _countFunc = () => ((ICountable)data_).Count;
				else
				    _countFunc = () => 1;
			}
			else
			{
				_displayNameFunc = () => string.Empty;
				_tooltipFunc = () => string.Empty;
				_displayImageFunc = () => null;
				_countFunc = () => 0;
			}
		}

	    public string DisplayName
	    {
		get { return _displayNameFunc(); }
	    }

	    public Sprite DisplayImage
	    {
		get { return _displayImageFunc(); }
	    }

	    public string Tooltip
	    {
		get { return _tooltipFunc(); }
	    }

	    public int Count
	    {
		get { return _countFunc(); }
	    }
	}
}
