/*
 * Keeps every live Timer in one list per update mode and advances each list from the matching
 * Unity callback. Timers add and remove themselves through the internal Add and Remove, which use
 * the timer's fixed updateMode to pick the list. Initialize builds the three lists that Add and
 * Remove index without checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VelreNor
{
	public sealed class TimerManager : PersistentSingleton<TimerManager>
	{
		#region Private & Protected Variables.

		/// <summary>
		/// Keys are the three Timer.UpdateMode values, each created in Initialize.
		/// </summary>
		Dictionary<Timer.UpdateMode, List<Timer>> _dictListTimer;

		#endregion

		#region Private & Protected Methods.

		/// <summary>
		/// Count is re-read on each pass because timers can remove themselves while being updated.
		/// </summary>
		private void FixedUpdate()
		{
			for (int i = 0; i < _dictListTimer[Timer.UpdateMode.FixedUpdate].Count; ++i)
			{
				_dictListTimer[Timer.UpdateMode.FixedUpdate][i].Update();
			}
		}
		private void Update()
		{
			for (int i = 0; i < _dictListTimer[Timer.UpdateMode.Update].Count; ++i)
			{
				_dictListTimer[Timer.UpdateMode.Update][i].Update();
			}
		}
		private void LateUpdate()
		{
			for (int i = 0; i < _dictListTimer[Timer.UpdateMode.LateUpdate].Count; ++i)
			{
				_dictListTimer[Timer.UpdateMode.LateUpdate][i].Update();
			}
		}

		#endregion

		#region Public Methods.

		/// <summary>
		/// Walks each list from the end, so a callback that cancels the current timer does not
		/// shift any timer still to be visited.
		/// </summary>
		public static void ForEachTimer(Action<Timer> callback)
		{
			if (callback != null)
			{
				foreach (List<Timer> _listTimers in instance._dictListTimer.Values)
				{
					for (int i = _listTimers.Count - 1; i >= 0; --i)
					{
						callback(_listTimers[i]);
					}
				}
			}
		}
		public static void ForEachTimer(Action<Timer> callback, Timer.UpdateMode updateMode)
		{
			if (callback != null)
			{
				for (int i = instance._dictListTimer[updateMode].Count - 1; i >= 0; --i)
				{
					callback(instance._dictListTimer[updateMode][i]);
				}
			}
		}
		internal static void Add(Timer timer)
		{
			instance._dictListTimer[timer.updateMode].Add(timer);
		}
		/// <summary>
		/// For a timer already removed, List.Remove just returns false and changes nothing.
		/// </summary>
		internal static void Remove(Timer timer)
		{
			instance._dictListTimer[timer.updateMode].Remove(timer);
		}

		#endregion

		#region Unity Messages.
#pragma warning disable 0109, 0108
		protected override void Initialize()
		{
			_dictListTimer = new Dictionary<Timer.UpdateMode, List<Timer>>();
			_dictListTimer.Add(Timer.UpdateMode.Update, new List<Timer>());
			_dictListTimer.Add(Timer.UpdateMode.FixedUpdate, new List<Timer>());
			_dictListTimer.Add(Timer.UpdateMode.LateUpdate, new List<Timer>());
		}
#pragma warning restore 0109, 0108
		#endregion
	}
}
