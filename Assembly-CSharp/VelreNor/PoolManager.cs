using System.Collections.Generic;
using UnityEngine;

namespace VelreNor
{
	/// <summary>
	/// Keeps pools of copies of prefabs, so spawning reuses a copy put away before; put-away copies
	/// wait, inactive, under this object.
	/// </summary>
	public sealed class PoolManager : PersistentSingleton<PoolManager>
	{
		#region Nested Data Types.

		/// <summary>
		/// None sends nothing; SendMessage sends "OnSpawn" after a copy is activated and "OnDespawn"
		/// before it is put away.
		/// </summary>
		public enum MessageType
		{
			None, SendMessage
		}

		public struct PoolData
		{
			public readonly GameObject prefab;
			public readonly int initialSize;
			public readonly int growSize;
			public readonly MessageType messageType;

			/// <summary>
			/// initialSize copies are made at Create, and growSize more each time the pool runs empty.
			/// </summary>
			public PoolData(GameObject prefab, int initialSize, int growSize, MessageType messageType)
			{
				this.prefab = prefab;
				this.initialSize = initialSize;
				this.growSize = growSize;
				this.messageType = messageType;
			}
		}

		private sealed class Pool
		{
			public PoolData data;
			public List<GameObject> stored = new List<GameObject>();
		}

		#endregion

		#region Private & Protected Variables.

		Dictionary<GameObject, Pool> _dictPoolByPrefab;
		Dictionary<GameObject, Pool> _dictPoolByCopy;

		#endregion

		#region Private & Protected Methods.

		private void Fill(Pool pool, int count)
		{
			for (int i = 0; i < count; ++i)
			{
				GameObject copy = Instantiate(pool.data.prefab);
				copy.SetActive(false);
				copy.transform.SetParent(transform, false);
				_dictPoolByCopy.Add(copy, pool);
				pool.stored.Add(copy);
			}
		}
		/// <summary>
		/// A prefab without a pool gets one that sends the messages.
		/// </summary>
		private static GameObject Take(GameObject prefab)
		{
			if (!instance._dictPoolByPrefab.ContainsKey(prefab))
			{
				Create(new PoolData(prefab, 1, 1, MessageType.SendMessage));
			}
			Pool pool = instance._dictPoolByPrefab[prefab];
			if (pool.stored.Count == 0)
			{
				instance.Fill(pool, Mathf.Max(pool.data.growSize, 1));
			}
			GameObject copy = pool.stored[pool.stored.Count - 1];
			pool.stored.RemoveAt(pool.stored.Count - 1);
			return copy;
		}
		private static T Activate<T>(T prefab, GameObject copy) where T : Component
		{
			copy.SetActive(true);
			if (instance._dictPoolByCopy[copy].data.messageType == MessageType.SendMessage)
			{
				copy.SendMessage("OnSpawn");
			}
			return copy.GetComponent(prefab.GetType()) as T;
		}

		#endregion

		#region Public Methods.

		/// <summary>
		/// A prefab that has a pool already keeps it.
		/// </summary>
		public static void Create(PoolData poolData)
		{
			if (!instance._dictPoolByPrefab.ContainsKey(poolData.prefab))
			{
				Pool pool = new Pool { data = poolData };
				instance._dictPoolByPrefab.Add(poolData.prefab, pool);
				instance.Fill(pool, poolData.initialSize);
			}
		}
		public static T Spawn<T>(T prefab) where T : Component
		{
			return Spawn(prefab, prefab.transform.position, prefab.transform.rotation);
		}
		public static T Spawn<T>(T prefab, Vector3 position) where T : Component
		{
			return Spawn(prefab, position, prefab.transform.rotation);
		}
		/// <summary>
		/// Returns the copy's component of the prefab's type.
		/// </summary>
		public static T Spawn<T>(T prefab, Vector3 position, Quaternion rotation) where T : Component
		{
			GameObject copy = Take(prefab.gameObject);
			copy.transform.SetParent(null, false);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return Activate(prefab, copy);
		}
		/// <summary>
		/// The copy goes under parent, at the prefab's world place when worldPositionStays, else at
		/// the prefab's local place.
		/// </summary>
		public static T Spawn<T>(T prefab, Transform parent, bool worldPositionStays) where T : Component
		{
			GameObject copy = Take(prefab.gameObject);
			copy.transform.SetParent(parent, false);
			if (worldPositionStays)
			{
				copy.transform.position = prefab.transform.position;
				copy.transform.rotation = prefab.transform.rotation;
			}
			else
			{
				copy.transform.localPosition = prefab.transform.localPosition;
				copy.transform.localRotation = prefab.transform.localRotation;
			}
			return Activate(prefab, copy);
		}
		public static void Despawn(Component component)
		{
			Despawn(component.gameObject);
		}
		/// <summary>
		/// Deactivates the copy and takes it out of where it was placed. A copy already put away is
		/// left as it is; an object that no pool made is only deactivated.
		/// </summary>
		public static void Despawn(GameObject copy)
		{
			Pool pool;
			if (!instance._dictPoolByCopy.TryGetValue(copy, out pool))
			{
				copy.SetActive(false);
			}
			else if (!pool.stored.Contains(copy))
			{
				if (pool.data.messageType == MessageType.SendMessage)
				{
					copy.SendMessage("OnDespawn");
				}
				copy.SetActive(false);
				copy.transform.SetParent(instance.transform, false);
				pool.stored.Add(copy);
			}
		}

		#endregion

		#region Unity Messages.
#pragma warning disable 0109, 0108
		protected override void Initialize()
		{
			_dictPoolByPrefab = new Dictionary<GameObject, Pool>();
			_dictPoolByCopy = new Dictionary<GameObject, Pool>();
		}
#pragma warning restore 0109, 0108
		#endregion
	}
}
