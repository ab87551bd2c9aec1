/*
 * Registry contract for ManagedEntry objects. Entries are looked up by reference, by a batch of
 * references, by predicate or by runtime Type. It can list all entries of a type and add one entry
 * or many.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace DALVERO.SharedCore
{
	public interface IManagedEntryService
	{
		T Get<T>(ManagedEntryRef mer) where T : ManagedEntry;
		IEnumerable<T> Get<T>(IEnumerable<ManagedEntryRef> mer) where T : ManagedEntry;

		T Get<T>(ManagedEntryRef mer, bool required) where T : ManagedEntry;
		/// <summary>
		/// The predicate search returns a single entry, unlike the GetAll overload, which returns a
		/// list.
		/// </summary>
		T Get<T>(Func<T, bool> searchFunc) where T : ManagedEntry;
		ManagedEntry Get(ManagedEntryRef mer, bool required, Type type);

		List<T> GetAll<T>() where T : ManagedEntry;
		List<T> GetAll<T>(Func<T, bool> searchFunc) where T : ManagedEntry;
		List<ManagedEntry> GetAll(Type type);

		void Add(ManagedEntry managedEntry);
		void AddRange<T>(IList<T> managedEntries) where T : ManagedEntry;
	}
}
