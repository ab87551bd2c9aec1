/*
 * Exposes any object's ToString text as both display name and tooltip, giving an empty string for
 * null data or a null ToString result.
 */
using UnityEngine;

namespace DALVERO.Core.UI
{
	public struct DisplayName_FromParameter : ITooltip, IDisplayName
	{
		public object data;

		public DisplayName_FromParameter(object data_)
		{
			this.data = data_;
		}

		public string DisplayName
		{
			get { return data != null ? (data.ToString() ?? string.Empty) : string.Empty; }
		}

		public string Tooltip
		{
			get { return DisplayName; }
		}
	}
}
