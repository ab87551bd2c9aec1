using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DALVERO.SharedCore;
using System;

namespace DALVERO.Core
{
	/// <summary>
	/// This asset container holds entries. Each subclass pushes its contents into a processor
	/// through StoreInEntryManager.
	/// </summary>
	[System.Serializable]
	public abstract class UnityWrapper : ScriptableObject, IEnumerable
	{
		[HideInInspector]
		public string uuid;
		[HideInInspector]
		public string path;

		/// <summary>
		/// Returns the object wrapped by this container.
		///
		/// This function may only be used in the editor.
		/// </summary>
		/// <returns>
		/// The object wrapped by this container.
		/// </returns>
		public abstract object GetData();
		/// <summary>
		/// Should be overriden by the wrapper class. Pushes the contained object
		/// to the EntryManager.
		/// </summary>
		/// <param name="processor">
		/// The active Entry Manager processor.
		/// </param>
		public abstract void StoreInEntryManager( EntryManagerProcessor processor );

		public virtual bool SetData(object data)
		{
			// The base version always throws. Only a subclass that overrides it can set data.
			throw new System.NotImplementedException(System.Reflection.MethodBase.GetCurrentMethod().Name + "() may not be called when UNITY_EDITOR is undefined.");
		}

		public abstract IEnumerator<T> GetEnumerator<T>();

		#region IEnumerable Impelementation
		IEnumerator IEnumerable.GetEnumerator()
		{
			// The non-generic enumerator forwards to _GetEnumerator, so subclasses implement
			// enumeration there.
			return _GetEnumerator();
		}

		protected abstract IEnumerator _GetEnumerator();
		#endregion
	}

	[System.Serializable]
	public abstract class SingleUnityWrapper : UnityWrapper
	{
	}

	[System.Serializable]
	public abstract class CollectionUnityWrapper : UnityWrapper
	{
	}
}
