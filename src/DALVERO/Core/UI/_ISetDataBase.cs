/*
 * Data-setting contracts: an untyped base, a typed single-argument form that extends it, and
 * contravariant forms taking two to five arguments. There is also a tooltip whose text can be set.
 */
using UnityEngine;

namespace DALVERO.Core.UI
{
	public interface _ISetDataBase
	{
		void SetData(object data_);
	}

	#region ISetData
	public interface ISetData<in T> : _ISetDataBase
	{
		void SetData(T data_);
	}

	/// <summary>
	/// Unlike the one-argument form, these multi-argument forms do not inherit _ISetDataBase.
	/// </summary>
	public interface ISetData<in T1, in T2>
	{
		void SetData(T1 data1_, T2 data2_);
	}

	public interface ISetData<in T1, in T2, in T3>
	{
		void SetData(T1 data1_, T2 data2_, T3 data3_);
	}

	public interface ISetData<in T1, in T2, in T3, in T4>
	{
		void SetData(T1 data1_, T2 data2_, T3 data3_, T4 data4_);
	}

	public interface ISetData<in T1, in T2, in T3, in T4, in T5>
	{
		void SetData(T1 data1_, T2 data2_, T3 data3_, T4 data4_, T5 data5_);
	}
	#endregion ISetData

	public interface ISetTooltip : ITooltip
	{
		new string Tooltip { get; set; }
	}
}
