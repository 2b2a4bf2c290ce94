/*
 * Holds live tweens in one list per update mode and steps the Update, FixedUpdate and LateUpdate
 * lists from the matching Unity callbacks. Tweens register and unregister themselves through Add
 * and Remove, keyed by their fixed updateMode. The Manual list is created but never stepped here,
 * so those tweens advance only when their owner calls Tween.Update. Manual tweens can still be
 * reached through ForEachTween and removed through Remove.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VelreNor
{
	public sealed class TweenManager : PersistentSingleton<TweenManager>
	{
		#region Private & Protected Variables.

		Dictionary<Tween.UpdateMode, List<Tween>> _dictListTween;

		#endregion

		#region Private & Protected Methods.

		/// <summary>
		/// Count is re-read on each pass because a tween can remove itself during its own update.
		/// </summary>
		private void FixedUpdate()
		{
			for (int i = 0; i < _dictListTween[Tween.UpdateMode.FixedUpdate].Count; ++i)
			{
				_dictListTween[Tween.UpdateMode.FixedUpdate][i].Update();
			}
		}
		private void Update()
		{
			for (int i = 0; i < _dictListTween[Tween.UpdateMode.Update].Count; ++i)
			{
				_dictListTween[Tween.UpdateMode.Update][i].Update();
			}
		}
		private void LateUpdate()
		{
			for (int i = 0; i < _dictListTween[Tween.UpdateMode.LateUpdate].Count; ++i)
			{
				_dictListTween[Tween.UpdateMode.LateUpdate][i].Update();
			}
		}

		#endregion

		#region Public Methods.
		
		/// <summary>
		/// Walks each list from the end, so a callback that cancels the current tween does not
		/// shift any tween still to be visited.
		/// </summary>
		public static void ForEachTween(Action<Tween> callback)
		{
			if (callback != null)
			{
				foreach (List<Tween> _listTweens in instance._dictListTween.Values)
				{
					for (int i = _listTweens.Count - 1; i >= 0; --i)
					{
						callback(_listTweens[i]);
					}
				}
			}
		}
		public static void ForEachTween(Action<Tween> callback, Tween.UpdateMode updateMode)
		{
			if (callback != null)
			{
				for (int i = instance._dictListTween[updateMode].Count - 1; i >= 0; --i)
				{
					callback(instance._dictListTween[updateMode][i]);
				}
			}
		}
		internal static void Add(Tween tween)
		{
			instance._dictListTween[tween.updateMode].Add(tween);
		}
		/// <summary>
		/// For a tween already removed, List.Remove just returns false and changes nothing.
		/// </summary>
		internal static void Remove(Tween tween)
		{
			instance._dictListTween[tween.updateMode].Remove(tween);
		}
		
		#endregion

		#region Unity Messages.
#pragma warning disable 0109, 0108
		/// <summary>
		/// Creates one list for each of the four Tween.UpdateMode values; the Dictionary indexer
		/// used by Add and Remove throws for any mode missing here.
		/// </summary>
		protected override void Initialize()
		{
			_dictListTween = new Dictionary<Tween.UpdateMode, List<Tween>>();
			_dictListTween.Add(Tween.UpdateMode.Update, new List<Tween>());
			_dictListTween.Add(Tween.UpdateMode.FixedUpdate, new List<Tween>());
			_dictListTween.Add(Tween.UpdateMode.LateUpdate, new List<Tween>());
			_dictListTween.Add(Tween.UpdateMode.Manual, new List<Tween>());
		}
#pragma warning restore 0109, 0108
		#endregion
	}
}
