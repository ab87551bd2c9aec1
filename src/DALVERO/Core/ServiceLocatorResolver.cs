using System;
using System.Collections.Generic;
using System.Linq;
using DALVERO.SharedCore;
using UnityEngine;
using log4net;

namespace DALVERO.Core
{
	/// <summary>
	/// Resolves types using a dictionary of type/ServiceEntry bindings defined in editor.
	/// </summary>
	[Serializable]
	public class ServiceLocatorResolver
	{
		private static readonly ILog logger = LogManager.GetLogger( System.Reflection.MethodBase.GetCurrentMethod().DeclaringType );

		/// <summary>
		/// Generic type cache, holds the resolved value for type T.
		/// </summary>
		private class ServiceCache<T>
			where T : UnityEngine.Object
		{
			/// <summary>
			/// There is one slot per T, shared by every resolver instance. Unity's null check
			/// treats a destroyed cached value as empty, so it is resolved again.
			/// </summary>
			public static T cachedValue = null;
		}

		/// <summary>
		/// The date-driven configuration settings for what class to use for an interface.
		/// </summary>
		[SerializeField]
		private Dictionary<Type, ServiceEntry> typeConfigurations = new Dictionary<Type, ServiceEntry>();

		/// <summary>
		/// This is built on the first MonoBehaviour resolution and reused afterwards. Its type name
		/// is overwritten on every use.
		/// </summary>
		[SerializeField]
		private MonoBehaviourServiceEntry monoConfiguration = null;

		/// <summary>
		/// A simple memoization dictionary.
		///
		/// Serializable so that we can support resolving in edit mode
		/// </summary>
		[SerializeField]
		private Dictionary<Type, UnityEngine.Object> resolveTypeMemoization = new Dictionary<Type, UnityEngine.Object>();

		public ServiceLocatorResolver(EntryManagerProcessor processor)
		{
			List<ServiceEntry> serviceEntries = processor.GetAll<ServiceEntry>();
			// Sorting by id fixes the order in which entries are added. A second entry with the
			// same main type makes Dictionary.Add throw.
			serviceEntries.Sort( (ServiceEntry a, ServiceEntry b) => { return a.id.CompareTo(b.id); } );

			for( int i = 0; i < serviceEntries.Count; ++i )
			{
				ServiceEntry serviceEntry = serviceEntries[i];

				// An entry limited to a build is kept only when that build is the one running. An
				// unresolvable build reference is logged and the entry is skipped.
				if( serviceEntry.limitToSpecificBuild.IsValid )
				{
					var buildSetting = processor.Get<BuildSetting>(serviceEntry.limitToSpecificBuild);

					if( buildSetting == null )
					{
						if( logger.IsErrorEnabled )
						 logger.Error( "ServiceLocator: Invalid build configuration setting for ServiceEntry " + serviceEntry.internalName + "." );
						continue;
					}

					if( buildSetting.id != GeneratedBuildData.instance.build.id )
						continue; // Do not add this entry service
				}

				Type mainType = serviceEntry.GetMainType();

				// An entry whose main type can't be found is dropped without a message.
				if( mainType != null )
					typeConfigurations.Add( mainType, serviceEntry );
			}
		}

		/// <summary>
		/// Resolves a specific type to an object using data-driven configuration settings.
		///
		/// This method is memoized, meaning that it calls Resolve(T) when there is a memoization miss,
		/// and simply returns the same object when there is a memoization hit.
		/// </summary>
		/// <typeparam name="T">
		/// The specific type to resolve to.
		/// </typeparam>
		/// <returns>
		/// An instantiation of the type T.
		/// </returns>
		public T Resolve<T>()
			where T : UnityEngine.Object
		{
			// Keep track of cached versions of assets, since they may not necessarily be persistant on load.
			if( ServiceLocatorResolver.ServiceCache<T>.cachedValue == null )
				ServiceLocatorResolver.ServiceCache<T>.cachedValue = Resolve(typeof(T)) as T;

			// The value came from the non-generic Resolve, so the same object also sits in the
			// per-instance memo dictionary.
			return ServiceCache<T>.cachedValue;
		}

		/// <summary>
		/// Resolves a specific type to an object using data-driven configuration settings. This overload
		/// is not explicitly generic, and will not memoize the result.
		/// </summary>
		/// <param name="type">
		/// The type to resolve.
		/// </param>
		/// <returns>
		/// An object configured to work in place of the given type. Should always return an assignable type.
		/// </returns>
		public UnityEngine.Object Resolve(Type type, MonoBehaviourLifestyleStorage lifestyleStorage = null)
		{
			UnityEngine.Object outInstance;
			resolveTypeMemoization.TryGetValue( type, out outInstance );

			// Unity's == treats a destroyed object as null, so a destroyed memoized instance
			// counts as a miss.
			if( outInstance == null )
			{
				if (ServiceLocator.shuttingDown )
				{
					// While shutting down, a memoized instance that Unity has destroyed is
					// returned as it is rather than creating a new one. Only a type never resolved
					// throws.
					if (!object.ReferenceEquals(outInstance, null))
						return outInstance;

					var msg = "Attempting to resolve a new instance of " + type.FullName + " while shutting down.";
					throw new System.InvalidOperationException (msg);
				}

				outInstance = CreateInstance(type, lifestyleStorage);
				// This replaces any destroyed instance stored for this type.
				resolveTypeMemoization[type] = outInstance;
			}
			return outInstance;
		}

		/// <summary>
		/// Creates a configured instance of a type.
		///
		/// Used internally for memoized resolve.
		/// </summary>
		/// <param name="type">
		/// A type to be resolved into a configured instance.
		/// </param>
		/// <returns>
		/// A configured instance of an object that inherits from the type parameter.
		/// </returns>
		private UnityEngine.Object CreateInstance(Type type, MonoBehaviourLifestyleStorage lifestyleStorage)
		{
			// An explicit ServiceEntry binding wins. A MonoBehaviour subclass falls back to the
			// default lifestyle, and any other type throws ResolutionException.
			UnityEngine.Object instance = null;

			if( typeConfigurations.ContainsKey(type) )
			{
				instance = typeConfigurations[type].CreateInstance();
			}
			else if( type.IsSubclassOf(typeof(MonoBehaviour)) )
			{
				if( monoConfiguration == null )
				{
					monoConfiguration = new MonoBehaviourServiceEntry();
					monoConfiguration.lifestyle = ServiceOptions.instance.defaultMonoBehaviourLifestyle;

					// When ServiceOptions names no valid lifestyle, the built-in one is used.
					if( !monoConfiguration.lifestyle.IsValid )
						monoConfiguration.OverrideLifestyle(MonoBehaviourLifestyleEntry.CreateBuiltin());
				}

				monoConfiguration.internalName = "Built-in MonoBehaviourServiceEntry";
				monoConfiguration.fullyQualifiedTypeName = type.FullName;
				instance = monoConfiguration.CreateInstance( lifestyleStorage );
			}

			if( instance == null )
				throw new ResolutionException( "Could not resolve any configured types that correspond to type " + type.FullName + ". Only MonoBehaviours are resolved using defaults." );

			// This rejects a binding whose created object is not assignable to the requested type.
			if( !type.IsInstanceOfType( instance ) )
				throw new ResolutionException("Resolved configuration to type that does not match " + type.FullName + ".");

			return instance;
		}
	}
}
