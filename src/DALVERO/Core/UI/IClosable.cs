/*
 * Exposes a settable close callback for UI that can be closed.
 */
using System;
using UnityEngine;

namespace DALVERO.Core.UI
{
	public interface IClosable
	{
		Action Event_Close { get; set; }
	}
}
