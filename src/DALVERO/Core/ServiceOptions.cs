/*
 * Holds the ref to the default MonoBehaviour lifestyle entry, which ServiceLocatorResolver reads
 * when it builds its built-in MonoBehaviour configuration.
 */
using UnityEngine;
using DALVERO.SharedCore;
using DALVERO.SharedCore.Attributes;

namespace DALVERO.Core
{
	[System.Serializable]
	public class ServiceOptions : ScriptableObject
	{
		/// <summary>
		/// Storage for the old ServiceLocatorResolver.DefaultLifestyleType storage for services.
		/// </summary>
		[RequireType(typeof(MonoBehaviourLifestyleEntry))]
		public ManagedEntryRef defaultMonoBehaviourLifestyle;

		public static ServiceOptions instance
		{
			get
			{
				// Resolved through CoreData under the "System/" path on every access.
				return DALVERO.Core.CoreData<ServiceOptions>.Resolve("System/");
			}
		}
	}
}
