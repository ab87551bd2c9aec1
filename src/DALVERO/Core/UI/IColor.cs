/*
 * Gives any implementer a readable and writable Unity Color property.
 */
using DALVERO.SharedCore;
using DALVERO.SharedCore.Logging;
using UnityEngine;

namespace DALVERO.Core.UI
{
	public interface IColor
	{
		Color color { get; set; }
	}
}
