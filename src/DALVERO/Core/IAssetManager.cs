/*
 * Contract for getting Unity assets by AssetManagerRef and registering new ones. Lookups can be
 * typed, batched, or use a runtime Type, with a require flag on some overloads. Add can take an
 * explicit reference or none.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DALVERO.SharedCore;

namespace DALVERO.Core
{
	public interface IAssetManager
	{
		T Get<T>(AssetManagerRef amr) where T : UnityEngine.Object;
		T Get<T>(AssetManagerRef amr, bool require) where T : UnityEngine.Object;
		IEnumerable<T> Get<T>(IEnumerable<AssetManagerRef> amr) where T : UnityEngine.Object;
		UnityEngine.Object Get(AssetManagerRef amr, bool require, Type type);

		void Add(UnityEngine.Object asset);
		void Add(AssetManagerRef amr, UnityEngine.Object asset);
	}
}
