/*
 * Describes pending operations that are also IEnumerator, so a Unity coroutine can yield on them.
 * Each one reports whether it is done and whether it succeeded. Generic variants add up to five
 * covariant typed result values.
 */
using UnityEngine;
using System.Collections;

namespace DALVERO.Core
{
	public interface IAsynchronousResult : IEnumerator
	{
		bool IsDone { get; }
		bool IsSuccess { get; }
	}

	/// <summary>
	/// The single-value form exposes its result as both Value1 and Value.
	/// </summary>
	public interface IAsynchronousResult<out T1> : IEnumerator, IAsynchronousResult
	{
		T1 Value1 { get; }
		T1 Value { get; }
	}

	public interface IAsynchronousResult<out T1, out T2> : IEnumerator, IAsynchronousResult
	{
		T1 Value1 { get; }
		T2 Value2 { get; }
	}

	public interface IAsynchronousResult<out T1, out T2, out T3> : IEnumerator, IAsynchronousResult
	{
		T1 Value1 { get; }
		T2 Value2 { get; }
		T3 Value3 { get; }
	}

	public interface IAsynchronousResult<out T1, out T2, out T3, out T4> : IEnumerator, IAsynchronousResult
	{
		T1 Value1 { get; }
		T2 Value2 { get; }
		T3 Value3 { get; }
		T4 Value4 { get; }
	}

	public interface IAsynchronousResult<out T1, out T2, out T3, out T4, out T5> : IEnumerator, IAsynchronousResult
	{
		T1 Value1 { get; }
		T2 Value2 { get; }
		T3 Value3 { get; }
		T4 Value4 { get; }
		T5 Value5 { get; }
	}
}
