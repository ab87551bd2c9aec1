/*
 * Holds a settable callback that takes an object to inspect.
 */
using System;

namespace DALVERO.Core.UI
{
	public interface IInspectData
	{
		Action<object> Event_InspectData { get; set; }
	}
}
