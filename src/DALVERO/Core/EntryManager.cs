using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DALVERO.SharedCore;
using log4net;

namespace DALVERO.Core
{
	/// <summary>
	/// An error in sending a ManagedEntry to the EntryManager for caching.
	/// </summary>
	public class BadEntryAddException : System.Exception
	{
		/// <summary>
		/// An optional reference to an object that is the cause
		/// of the non-compliant entry.
		/// </summary>
		public Object DebugContext;

		public BadEntryAddException(string message, Object debugContext = null) : base(message)
		{
			this.DebugContext = debugContext;
		}
	}

	/// <summary>
	/// This scene singleton exposes the loaded processor. Every lookup forwards to it and throws
	/// InvalidOperationException until Bootstrap has supplied one.
	/// </summary>
	[System.Serializable]
	[AddComponentMenu("")]
	public class EntryManager : MonoBehaviour, IManagedEntryService
	{
		/// <summary>
		/// An object to hold all the ManagedEntryCollections for the current build process.
		/// </summary>
		[SerializeField]
		EntryManagerProcessor processor;

		/// <summary>
		/// This is set on application quit and never cleared in this class. After it is set, the
		/// getter no longer bootstraps.
		/// </summary>
		private static bool shuttingDown;

		private static EntryManager _instance = null;
		public static IManagedEntryService instance
		{
			get
			{
				if( _instance == null )
				{
					if( shuttingDown )
					{
						// A manager that existed but was destroyed during quit is returned as it
						// is. Only a manager that was never created throws.
						if (object.ReferenceEquals(_instance, null))
							throw new System.InvalidOperationException("Attempting to create new instance of ServiceLocator while shutting down.");
					}
					else
					{
						// The getter returns whatever _instance holds afterwards, which stays null
						// unless bootstrapping called Bootstrap.
						ServiceLocator.BootstrapInitialSingletons();
					}
				}
				return _instance;
			}
		}

		public static bool IsInitialized
		{
			get
			{
				// This uses Unity's null check, so a destroyed manager reads as not initialized.
				return _instance != null;
			}
		}

		public static void Bootstrap( EntryManager manager, EntryManagerProcessor processor )
		{
			// The processor is attached before the manager is published, so the published manager
			// already has it.
			manager.processor = processor;
			_instance = manager;
		}

		public EntryManagerProcessor Processor
		{
			get => processor;
		}

		private void OnApplicationQuit()
		{
			shuttingDown = true;
		}

		#region ManagedEntry Lookup Functions
		/// <summary>
		/// Gets an Entry of type T from build data.
		///
		/// Throws a ManagedEntryNotFoundException if this entry does not exist. This
		/// occcurs for referenced entries.
		/// </summary>
		/// <param name="mer">
		/// The ManagedEntryRef to retrieve the entry for.
		/// </param>
		/// <typeparam name="T">
		/// The type of managed entry that is expected.
		/// </typeparam>
		public T Get<T>(ManagedEntryRef mer)
			where T:ManagedEntry
		{
			if ( processor == null )
					throw new System.InvalidOperationException("You must give the EntryManager a EntryManagerProcessor before using it.");
			return processor.Get<T>(mer);
		}

		public IEnumerable<T> Get<T>(IEnumerable<ManagedEntryRef> mer)
			where T:ManagedEntry
		{
			// This is deferred: nothing runs, including the processor check, until the caller
			// enumerates. Missing or invalid refs yield null because required is false.
			var itor = mer.GetEnumerator();
			while ( itor.MoveNext() )
				yield return Get<T>(itor.Current, false);
		}

		public T Get<T>( System.Func<T,bool> searchFunc )
			where T : ManagedEntry
		{
			if ( processor == null )
					throw new System.InvalidOperationException("You must give the EntryManager a EntryManagerProcessor before using it.");
			return processor.Get<T>(searchFunc);
		}

		public T Get<T>(ManagedEntryRef mer, bool required = true)
			where T : ManagedEntry
		{
			if ( processor == null )
					throw new System.InvalidOperationException("You must give the EntryManager a EntryManagerProcessor before using it.");
			return processor.Get<T>(mer, required);
		}

		public ManagedEntry Get(ManagedEntryRef mer, bool required, System.Type type)
		{
			if ( processor == null )
					throw new System.InvalidOperationException("You must give the EntryManager a EntryManagerProcessor before using it.");
			return processor.Get(mer, required, type);
		}

		/// <summary>
		/// Returns a list of ManagedEntries in upaded project data.
		///
		/// The array returned will include values that are references in other assets.
		/// </summary>
		public List<T> GetAll<T>()
			where T : ManagedEntry
		{
			if ( processor == null )
					throw new System.InvalidOperationException("You must give the EntryManager a EntryManagerProcessor before using it.");
			return processor.GetAll<T>();
		}

		public List<T> GetAll<T>( System.Func<T, bool> searchFunc )
			where T : ManagedEntry
		{
			if ( processor == null )
					throw new System.InvalidOperationException("You must give the EntryManager a EntryManagerProcessor before using it.");
			return processor.GetAll<T>(searchFunc);
		}

		public List<ManagedEntry> GetAll(System.Type type)
		{
			if ( processor == null )
					throw new System.InvalidOperationException("You must give the EntryManager a EntryManagerProcessor before using it.");
			return processor.GetAll(type);
		}

		public void Add(ManagedEntry managedEntry)
		{
			if ( processor == null )
					throw new System.InvalidOperationException("You must give the EntryManager a EntryManagerProcessor before using it.");
			processor.Add(managedEntry);
		}

		public void AddRange<T>(IList<T> managedEntriesOfSameType)
			where T : ManagedEntry
		{
			if ( processor == null )
					throw new System.InvalidOperationException("You must give the EntryManager a EntryManagerProcessor before using it.");
			processor.AddRange(managedEntriesOfSameType);
		}
		#endregion
	}
}
