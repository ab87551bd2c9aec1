using System;
using System.Collections.Generic;
using System.Linq;
using DALVERO.SharedCore;
using UnityEngine;

namespace DALVERO.Core
{
	/// <summary>
	/// Finds assets by name: first those added to it, then the project's Resources. A prefab asked for by one of its
	/// components gives that component.
	/// </summary>
	[Serializable]
	[AddComponentMenu("")]
	public class AssetManager : MonoBehaviour, IAssetManager
	{
		private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		private readonly Dictionary<string, UnityEngine.Object> assets = new Dictionary<string, UnityEngine.Object>();

		public static AssetManager instance
		{
			get { return ServiceLocator.instance.Resolve<AssetManager>(); }
		}

		public T Get<T>(AssetManagerRef amr) where T : UnityEngine.Object
		{
			return (T)Get(amr, false, typeof(T));
		}

		public T Get<T>(AssetManagerRef amr, bool require) where T : UnityEngine.Object
		{
			return (T)Get(amr, require, typeof(T));
		}

		public IEnumerable<T> Get<T>(IEnumerable<AssetManagerRef> amr) where T : UnityEngine.Object
		{
			return amr.Select(assetRef => Get<T>(assetRef)).ToList();
		}

		/// <summary>
		/// Null when the ref names no asset of that type, or throws KeyNotFoundException when the asset is required.
		/// </summary>
		public UnityEngine.Object Get(AssetManagerRef amr, bool require, Type type)
		{
			UnityEngine.Object asset = null;
			if (amr.IsValid && (!assets.TryGetValue(amr.Name, out asset) || asset == null))
				asset = Resources.Load(amr.Name);

			var resource = asset as AssetManagerResource;
			if (resource != null)
				asset = resource.obj;
			var prefab = asset as GameObject;
			if (prefab != null && typeof(Component).IsAssignableFrom(type))
				asset = prefab.GetComponent(type);

			if (asset == null || !type.IsInstanceOfType(asset))
			{
				if (require)
					throw new KeyNotFoundException("A required asset " + amr + " of type " + type.FullName + " could not be found.");
				if (logger.IsWarnEnabled)
					logger.Warn("AssetManager: Could not find asset " + amr + " of type " + type.FullName);
				return null;
			}
			return asset;
		}

		public void Add(UnityEngine.Object asset)
		{
			Add(new AssetManagerRef(asset.name), asset);
		}

		public void Add(AssetManagerRef amr, UnityEngine.Object asset)
		{
			assets[amr.Name] = asset;
		}
	}
}
