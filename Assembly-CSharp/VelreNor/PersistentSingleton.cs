using UnityEngine;

namespace VelreNor
{
	/// <summary>
	/// A behaviour of which one copy lives across scene loads: the one in the loaded scene, or one
	/// made on first use.
	/// </summary>
	public abstract class PersistentSingleton<T> : MonoBehaviour where T : PersistentSingleton<T>
	{
		#region Public Properties.

		/// <summary>
		/// The live copy; when there is none, the one found in the loaded scene, which may not have
		/// woken yet, else a new GameObject named after T.
		/// </summary>
		public static T instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<T>();
					if (_instance == null)
					{
						_instance = new GameObject(typeof(T).Name).AddComponent<T>();
					}
				}
				return _instance;
			}
		}

		#endregion

		#region Private & Protected Variables.

		static T _instance;

		#endregion

		#region Private & Protected Methods.

		/// <summary>
		/// Runs once, when the live copy wakes.
		/// </summary>
		protected virtual void Initialize()
		{
		}

		#endregion

		#region Unity Messages.

		/// <summary>
		/// A second copy that wakes while another lives removes itself.
		/// </summary>
		private void Awake()
		{
			if (instance != this)
			{
				Destroy(gameObject);
				return;
			}
			DontDestroyOnLoad(gameObject);
			Initialize();
		}

		#endregion
	}
}
