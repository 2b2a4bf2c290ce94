using UnityEngine;

namespace VelreNor
{
	/// <summary>
	/// A behaviour of which the loaded scene holds one copy; it goes with its scene.
	/// </summary>
	public abstract class TemporarySingleton<T> : MonoBehaviour where T : TemporarySingleton<T>
	{
		#region Public Properties.

		public static T instance { get { return _instance; } }

		#endregion

		#region Private & Protected Variables.

		static T _instance;

		#endregion

		#region Unity Messages.

		protected virtual void Awake()
		{
			_instance = (T)this;
		}

		#endregion
	}
}
