/*
 * Offers an immediate or awaitable despawn, an in-progress flag and a despawn callback.
 */
using System;
using UnityEngine;

namespace DALVERO.Core.UI
{
	public interface IDespawnable
	{
		Action Event_OnDespawn { get; set; }

		void Despawn();

		IAsynchronousResult AsyncDespawn();
		bool IsAsyncDespawning { get; }
	}
}
