using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace DALVERO.Core.UI
{
	public interface IToggleableScrollbar
	{
		/// <summary>
		/// Show hide scrollbar & visibility
		/// </summary>
		void ShowScrollbar(bool show);

		/// <summary>
		/// Automatically decide whether the scrollbar should be shown or hidden on validate
		/// </summary>
		bool AutoToggleScrollbar { get; set; }
	}
}
