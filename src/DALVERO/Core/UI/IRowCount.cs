/*
 * Small contracts for a read-only item count and for settable row and column counts.
 */
using DALVERO.SharedCore;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace DALVERO.Core.UI
{
	public interface ICountable
	{
		int Count { get; }
	}

	public interface IRowCount
	{
		int RowCount { get; set; }
	}

	public interface IColumnCount
	{
		int ColumnCount { get; set; }
	}
}
