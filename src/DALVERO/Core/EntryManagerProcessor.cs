using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DALVERO.SharedCore;
using UnityEngine;
using log4net;

namespace DALVERO.Core
{
	/// <summary>
	/// Every loaded entry lives in one id-keyed dictionary. Entries are initialized by lookups, not
	/// at load time.
	/// </summary>
	[System.Serializable]
	public class EntryManagerProcessor : IManagedEntryService
	{
		private const string MainBuildResourceName = "ManagedEntryCollection";

		public bool IsLoaded
		{
			get => isLoaded;
		}
		private static readonly ILog logger = LogManager.GetLogger( System.Reflection.MethodBase.GetCurrentMethod().DeclaringType );

		[SerializeField]
		bool isLoaded;

		/// <summary>
		/// A cache of all entries in the project, keyed by id.
		/// </summary>
		Dictionary<int, ManagedEntry> masterLookup;

		#region ManagedEntryService Implementations (Add* and dispose)
		void IManagedEntryService.Add(ManagedEntry managedEntry)
		{
			Add(managedEntry);
		}

		void IManagedEntryService.AddRange<T>(IList<T> managedEntries)
		{
			AddRange(managedEntries);
		}
		#endregion

		/// <summary>
		/// Loads a resource list as an asynchronous operation. IsLoaded will be
		/// set at the end of this enumerator.
		/// </summary>
		/// <returns>A coroutine token to be handled by Unity.</returns>
		public IEnumerator LoadOverTime()
		{
			// This method is not an iterator, so the already-loaded check throws at call time
			// rather than when the coroutine first runs.
			if( IsLoaded )
				throw new System.InvalidOperationException("EntryManagerProcessor is already loaded.");

			return LoadOverTime_HelperCoroutine();
		}

		/// <summary>
		/// Loads a resource list synchronously. IsLoaded will be set
		/// at the end of this call.
		/// </summary>
		public void LoadInstant()
		{
			if( IsLoaded )
				throw new System.InvalidOperationException("EntryManagerProcessor is already loaded.");

			LoadInstant_Helper();
		}

		private IEnumerator LoadOverTime_HelperCoroutine()
		{
			if( logger.IsDebugEnabled )
				logger.Debug( "EntryManagerProcessor.LoadOverTime " + MainBuildResourceName );
			ResourceRequest resourceRequest = Resources.LoadAsync( MainBuildResourceName, typeof(ResourceList) );

			if( logger.IsDebugEnabled )
				logger.Debug( "Finished EntryManagerProcessor.LoadOverTime " + MainBuildResourceName );

			while( !resourceRequest.isDone )
				yield return null;

			LoadResourceList((ResourceList)resourceRequest.asset);
		}
		private void LoadInstant_Helper()
		{
			if( logger.IsDebugEnabled )
				logger.Debug( "EntryManagerProcessor.LoadInstant " + MainBuildResourceName );
			var resourceList = Resources.Load<ResourceList>(MainBuildResourceName);
			if( logger.IsDebugEnabled )
				logger.Debug( "Finished EntryManagerProcessor.LoadInstant " + MainBuildResourceName + " successfully." );

			LoadResourceList(resourceList);
		}

		void LoadResourceList(ResourceList resourceList)
		{
			// A missing list still marks the processor loaded. masterLookup stays null until an
			// entry is added, so lookups warn and return empty or null, or throw when required.
			if (resourceList == null)
			{
				if( logger.IsErrorEnabled )
					logger.Error("EntryManager: No ResourceList to load. EntryManager will have no data.");
				isLoaded = true;
				return;
			}

			// Entries added before this load are kept; a loaded entry with the same id replaces one.
			if (masterLookup == null)
				masterLookup = new Dictionary<int, ManagedEntry>(EquatableComparer<int>.Default);

			for (int i = 0; i < resourceList.resources.Count; i++)
			{
				UnityWrapper wrapper = resourceList.resources[i];

				// Ignore resource paths that return null
				if (wrapper != null)
					wrapper.StoreInEntryManager(this);
			}

			isLoaded = true;
		}

		#region Loader retrieval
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
			where T : ManagedEntry
		{
			return (T)Get(mer, true, typeof(T));
		}

		public T Get<T>(ManagedEntryRef mer, bool required)
			where T : ManagedEntry
		{
			return (T)Get(mer, required, typeof(T));
		}

		public IEnumerable<T> Get<T>(IEnumerable<ManagedEntryRef> mer)
			where T : ManagedEntry
		{
			var itor = mer.GetEnumerator();
			while( itor.MoveNext() )
				yield return Get<T>(itor.Current);
		}

		public T Get<T>( System.Func<T,bool> searchFunc )
			where T : ManagedEntry
		{
			var all = _GetAll<T>(searchFunc, true);
			if (all.Count > 0)
				return all[0];
			return null;
		}

		/// <summary>
		/// Gets the ManagedEntry immediately.
		///
		/// This method does not use Generics.
		///
		/// Throws a InvalidArgumentException if this type is not a ManagedEntry or
		/// subclass of a ManagedEntry.
		///
		/// Throws a ManagedEntryNotFoundException if this entry does not exist. This
		/// occcurs for referenced entries.
		/// </summary>
		/// <param name="mer">
		/// The specific type to check for.
		/// </param>
		/// <param name="required">
		/// When false, null is returned on exception.
		/// </param>
		/// <param name="type">
		/// The type of managed entry that is expected.
		/// </param>
		public ManagedEntry Get(ManagedEntryRef mer, bool required, System.Type type)
		{
			// type must be ManagedEntry itself or a subclass of it.
			if (typeof(ManagedEntry) != type
					&& !type.IsSubclassOf(typeof(ManagedEntry)))
			{
				throw new System.ArgumentException("Expected a ManagedEntry type.", "type");
			}

			// An invalid ref gives null when optional and ManagedEntryNotFoundException when
			// required.
			if (!mer.IsValid)
			{
				if( required )
					throw new ManagedEntryNotFoundException( "A required managed entry of type " + type.FullName + " was requested, but was passed a null ManagedEntryRef.");
				return null;
			}

			if (masterLookup == null)
			{
				if( logger.IsWarnEnabled )
					logger.Warn("EntryManager: Attempt to look up a managed entry before any have been inserted." );
				if( required )
					throw new ManagedEntryNotFoundException( "A required managed entry " + mer.ToString() + " of type " + type.FullName + " was requested, but no managed entries were found.");
				return null;
			}

			ManagedEntry outRef;
			if (masterLookup.TryGetValue( mer.Id, out outRef ))
			{
				// A null placeholder fails this check without logging.
				if ( type.IsInstanceOfType( outRef ) )
				{
					// Initialization runs on every successful lookup.
					InitializeEntry( outRef );
					return outRef;
				}
				else if( outRef != null
							&& logger.IsWarnEnabled )
					logger.Warn( "EntryManager: ManagedEntry has wrong type " + outRef.GetType().FullName + " for " + mer + "; expected " + type.FullName );
			}
			else
			{
				if( logger.IsWarnEnabled )
					logger.Warn( "EntryManager: Could not find ManagedEntry with the specified id " + mer.ToString() + ", expecting type " + type.FullName );
				// The miss is remembered as a null placeholder, so later lookups of this id skip
				// the warning and fail quietly at the type check. Add replaces the placeholder,
				// and GetAll never returns it.
				masterLookup.Add(mer.Id, null);
			}
			if( required )
				// Throw an exception that allows us to identify which entry was not found.
				throw new ManagedEntryNotFoundException( "A required managed entry " + mer.ToString() + " of type " + type.FullName + " was requested, but it could not be found."  );
			return null;
		}

		/// <summary>
		/// Returns a list of ManagedEntries in upaded project data.
		///
		/// The array returned will include values that are references in other assets.
		/// </summary>
		public List<T> GetAll<T>()
			where T : ManagedEntry
		{
			return _GetAll<T>();
		}

		public List<T> GetAll<T>( System.Func<T, bool> searchFunc )
			where T : ManagedEntry
		{
			return _GetAll(searchFunc);
		}

		List<T> _GetAll<T>(System.Func<T, bool> searchFunc = null, bool stopOnFirstMatch = false)
			where T : ManagedEntry
		{
			if (masterLookup == null)
			{
				if( logger.IsWarnEnabled )
					logger.Warn("EntryManager: Attempt to look up a managed entry before any have been inserted.");
				return new List<T>();
			}

			List<T> results = new List<T>(64);
			foreach( var entry in masterLookup.Values )
			{
				// Null placeholders fail this test, so they never reach the results.
				if (entry is T)
					results.Add((T)entry);
			}

			if (searchFunc != null )
			{
				// The loop walks backwards so RemoveAt never shifts an element not yet visited.
				// Every visited entry is initialized before the filter runs, including rejected
				// ones.
				for (int i = results.Count - 1; i >= 0; --i)
				{
					T entry = results[i];
					InitializeEntry(entry);

					if(!searchFunc(entry))
						results.RemoveAt(i);
					else if (stopOnFirstMatch)
					{
						// The match is copied to slot 0, which Get<T>(searchFunc) reads, and the
						// rest of the list is left as it was. The match is the first one found
						// scanning from the end.
						results[0] = entry;
						break;
					}
				}
			}
			else
			{
				// Initialize all of them
				for (int i = 0; i < results.Count; ++i)
					InitializeEntry(results[i]);
			}

			return results;
		}

		/// <summary>
		/// Returns a list of ManagedEntries in upaded project data.
		///
		/// The array returned will include values that are references in other assets.
		/// </summary>
		public List<ManagedEntry> GetAll(System.Type type)
		{
			if (typeof(ManagedEntry) != type
					&& !type.IsSubclassOf(typeof(ManagedEntry)))
			{
				throw new System.ArgumentException("Expected a ManagedEntry type.", "type");
			}

			if (masterLookup == null)
			{
				if( logger.IsWarnEnabled )
					logger.Warn("EntryManager: Attempt to look up managed entries before any have been inserted.");
				return new List<ManagedEntry>();
			}

			List<ManagedEntry> earlyResults = new List<ManagedEntry>();
			foreach( var entry in masterLookup.Values )
			{
				// IsInstanceOfType(null) is false, so null placeholders are excluded.
				if (type.IsInstanceOfType(entry))
					earlyResults.Add(entry);
			}

			for (int i = 0; i < earlyResults.Count; ++i)
				InitializeEntry(earlyResults[i]);

			return earlyResults;
		}
		#endregion

		#region ManagedEntry Management Functions
		/// <summary>
		/// Adds a ManagedEntry to the list of managed entries.
		///
		/// Behaves more consistently when called by the preprocessor. Or at least
		/// behaves like I intended from the start.
		/// </summary>
		/// <param name="managedEntry">
		/// Managed entry.
		/// </param>
		/// <param name="wrapperContext">
		/// The wrapper that is the cause for this ManagedEntry. Optional.
		/// </param>
		public void Add(ManagedEntry managedEntry, UnityWrapper wrapperContext = null)
		{
			// Null entries and entries with id 0 are ignored without error.
			if (managedEntry == null)
				return;

			if (managedEntry.id == 0)
				return;

			// Before any load, or after a load that found no resource list, the dictionary is made
			// here.
			if (masterLookup == null)
				masterLookup = new Dictionary<int, ManagedEntry>(EquatableComparer<int>.Default);

			// The last write wins. A later entry with the same id, for example one from a
			// downloaded bundle, replaces the earlier entry or a miss placeholder.
			masterLookup[managedEntry.id] = managedEntry;
		}

		/// <summary>
		/// Adds a list of a the same type of managed entry to the management entry
		/// collections.
		///
		/// Override the behavior of this method in children to do additional processing.
		/// </summary>
		public void AddRange<T>(IList<T> managedEntries, UnityWrapper wrapperContext = null)
			where T : ManagedEntry
		{
			// A null or empty list does nothing.
			if (managedEntries == null || managedEntries.Count == 0)
				return;

			for (int i = 0; i < managedEntries.Count; ++i)
				Add(managedEntries[i], wrapperContext);
		}
		#endregion

		#region Initialization
		private void InitializeEntry(ManagedEntry entry)
		{
			try
			{
				entry.RunInitialization( this );
			}
			catch (System.Exception e)
			{
				// Any failure is wrapped with the entry's name, and the original is kept as the
				// inner exception.
				throw new ManagedEntryInitializationException("Could not initialize managed entry " + entry.ToString() + ".", e);
			}
		}
		#endregion
	}
}
