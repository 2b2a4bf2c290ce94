/*
 * Animates a value over a duration by handing eased progress to an update callback every step,
 * with optional ping-pong playback and looping. CreateTween builds a closure that advances
 * currentTime, maps it to 0..1, runs it through the ease function and passes the result to
 * onUpdateValue. The Tween wraps that closure and TweenManager drives it. The static Action
 * helpers turn the eased value into an interpolated Color, float, Quaternion, Rect or vector for a
 * typed callback. Public methods pause, shift, finish early or cancel a tween.
 */
using UnityEngine;
using System;

namespace VelreNor
{
	public sealed class Tween
	{
		#region Nested Data Types.

		public enum Mode
		{
			/// <summary>
			/// Normal restarts from zero each loop. PingPong counts time forward and then backward.
			/// PingPongReversed restarts time at zero on each leg and instead flips the progress on
			/// the way back.
			/// </summary>
			Normal, PingPong, PingPongReversed
		}
		public enum State
		{
			Playing, Paused
		}
		public enum UpdateMode
		{
			/// <summary>
			/// Manual tweens are stored but not stepped by TweenManager; they move only when Update
			/// is called.
			/// </summary>
			Update, FixedUpdate, LateUpdate, Manual
		}
		/// <summary>
		/// Receives the eased progress, which an ease function may push outside 0..1.
		/// </summary>
		public delegate void UpdateAction(float unclampedTime);

		#endregion

		#region Public Events.

		public event Action onFinish;
		public event UpdateAction onUpdateValue;

		#endregion

		#region Public Properties.

		/// <summary>
		/// True during the return leg of either ping-pong mode.
		/// </summary>
		public bool isPingPongGoingBack { get { return _isPingPongGoingBack; } }
		public bool useTimeScale { get { return _useTimeScale; } }
		public int remainingLoops { get { return _remainingLoops; } }
		public float currentTime { get { return _currentTime; } }
		public float duration { get { return _duration; } }
		public Mode mode { get { return _mode; } }
		public State state { get { return _state; } }
		public UpdateMode updateMode { get { return _updateMode; } }
		public string tag { get; set; }
		public GameObject gameObject { get; set; }

		#endregion

		#region Private & Protected Variables.

		bool _isPingPongGoingBack;
		bool _useTimeScale;

		int _remainingLoops;

		float _currentTime;
		float _duration;

		Mode _mode;
		State _state;
		UpdateMode _updateMode;

		Action _onAnticipate;
		Action _onUpdate;

		#endregion

		#region Private & Protected Methods.

		/// <summary>
		/// Private so every tween comes from CreateTween, which also registers it.
		/// </summary>
		private Tween(float duration, Mode mode, int loops, bool useTimeScale, UpdateMode updateMode, UpdateAction onUpdateValue, Action onFinish, Action onUpdate, Action onAnticipate)
		{
			this.onFinish += onFinish;
			this.onUpdateValue += onUpdateValue;

			_duration = duration;
			_mode = mode;
			_remainingLoops = loops;
			_useTimeScale = useTimeScale;
			_updateMode = updateMode;
			_onUpdate = onUpdate;
			_onAnticipate = onAnticipate;

			_currentTime = 0.0f;
			_state = State.Playing;
			tag = "";
			gameObject = null;
		}

		#endregion

		#region Public Methods.

		public static Tween CreateTween(float duration, Ease.TimeFunction easeFunction, UpdateAction onUpdateValue, Action onFinish = null)
		{
			return CreateTween(duration, easeFunction, Mode.Normal, 0, true, UpdateMode.Update, onUpdateValue, onFinish);
		}
		public static Tween CreateTween(float duration, Ease.TimeFunction easeFunction, Mode mode, UpdateAction onUpdateValue, Action onFinish = null)
		{
			return CreateTween(duration, easeFunction, mode, 0, true, UpdateMode.Update, onUpdateValue, onFinish);
		}
		public static Tween CreateTween(float duration, Ease.TimeFunction easeFunction, Mode mode, int loops, UpdateAction onUpdateValue, Action onFinish = null)
		{
			return CreateTween(duration, easeFunction, mode, loops, true, UpdateMode.Update, onUpdateValue, onFinish);
		}
		public static Tween CreateTween(float duration, Ease.TimeFunction easeFunction, Mode mode, int loops, bool useTimeScale, UpdateAction onUpdateValue, Action onFinish = null)
		{
			return CreateTween(duration, easeFunction, mode, loops, useTimeScale, UpdateMode.Update, onUpdateValue, onFinish);
		}
		public static Tween CreateTween(float duration, Ease.TimeFunction easeFunction, Mode mode, int loops, bool useTimeScale, UpdateMode updateMode, UpdateAction onUpdateValue, Action onFinish = null)
		{
			Tween _tween = null;
			Action _onUpdate = () =>
			{
				// The Manual check lets a manually driven tween advance even while Paused; each
				// call still adds one frame's delta time.
				if (_tween.state == State.Playing || updateMode == UpdateMode.Manual)
				{
					// Only PingPong counts time downward on the return leg; PingPongReversed
					// always counts up.
					if (mode == Mode.PingPong && _tween.isPingPongGoingBack)
					{
						_tween._currentTime -= useTimeScale ? Time.deltaTime : Time.unscaledDeltaTime;
					}
					else
					{
						_tween._currentTime += useTimeScale ? Time.deltaTime : Time.unscaledDeltaTime;
					}

					if (mode == Mode.PingPongReversed && _tween.isPingPongGoingBack)
					{
						// Example with duration 2 and currentTime 0.5 on the return leg: progress
						// is 1 - 0.25 = 0.75, the same point PingPong reaches at currentTime 1.5
						// counting down.
						_tween.onUpdateValue(easeFunction(1.0f - Mathf.Clamp01(_tween.currentTime / duration)));
					}
					else
					{
						// Clamp01 keeps the ease input within 0..1 even when currentTime
						// overshoots duration or falls below zero.
						_tween.onUpdateValue(easeFunction(Mathf.Clamp01(_tween.currentTime / duration)));
					}

					// A leg ends at zero when PingPong is heading back and at duration otherwise.
					// onFinish fires at the end of every leg, so twice per ping-pong loop.
					if (mode == Mode.PingPong && _tween.isPingPongGoingBack ? _tween.currentTime <= 0.0f : _tween.currentTime >= duration)
					{
						if (_tween.onFinish != null)
						{
							_tween.onFinish();
						}

						// Trace with PingPong and loops 1: the forward leg ends with 1 remaining
						// and turns back; the back leg ends, clears the flag and drops remaining
						// to 0; the next forward leg ends with none left and the tween is removed.
						// With loops 0 a ping-pong tween is removed after its first forward leg.
						if (loops < 0 || _tween.remainingLoops > 0)
						{
							if (mode == Mode.Normal)
							{
								_tween._remainingLoops -= 1;
							}
							else
							{
								if (_tween.isPingPongGoingBack)
								{
									_tween._isPingPongGoingBack = false;
									_tween._remainingLoops -= 1;
								}
								else
								{
									_tween._isPingPongGoingBack = true;
								}
							}

							// PingPong keeps currentTime, so the next leg starts where this one
							// stopped, including any overshoot past duration or below zero.
							if (mode != Mode.PingPong)
							{
								_tween._currentTime = 0.0f;
							}
						}
						else
						{
							TweenManager.Remove(_tween);
						}
					}
				}
			};
			// Jumps to the final value for the current direction, raises onFinish once and
			// unregisters regardless of loops; PingPong always lands on progress 0.
			Action _onAnticipate = () =>
			{
				if (mode == Mode.PingPongReversed && _tween.isPingPongGoingBack)
				{
					_tween.onUpdateValue(easeFunction(0.0f));
				}
				else
				{
					_tween.onUpdateValue(easeFunction(mode == Mode.PingPong ? 0 : 1));
				}

				if (_tween.onFinish != null)
				{
					_tween.onFinish();
				}

				TweenManager.Remove(_tween);
			};

			// Registered only after construction, in the list chosen by its fixed updateMode.
			_tween = new Tween(duration, mode, loops, useTimeScale, updateMode, onUpdateValue, onFinish, _onUpdate, _onAnticipate);
			TweenManager.Add(_tween);

			return _tween;
		}

		/// <summary>
		/// Each helper captures start and end and returns a callback that interpolates by the eased
		/// progress. The Unclamped variants let overshooting eases move past start or end.
		/// </summary>
		public static UpdateAction ColorAction(Color start, Color end, Action<Color> callback)
		{
			return (float time) =>
			{
				if (callback != null)
				{
					callback(Color.LerpUnclamped(start, end, time));
				}
			};
		}
		public static UpdateAction FloatAction(float start, float end, Action<float> callback)
		{
			return (float time) =>
			{
				if (callback != null)
				{
					callback(Mathf.LerpUnclamped(start, end, time));
				}
			};
		}
		public static UpdateAction QuaternionAction(Quaternion start, Quaternion end, Action<Quaternion> callback)
		{
			return (float time) =>
			{
				if (callback != null)
				{
					callback(Quaternion.LerpUnclamped(start, end, time));
				}
			};
		}
		public static UpdateAction RectAction(Rect start, Rect end, Action<Rect> callback)
		{
			return (float time) =>
			{
				if (callback != null)
				{
					callback(Math.RectLerpUnclamped(start, end, time));
				}
			};
		}
		public static UpdateAction Vector2Action(Vector2 start, Vector2 end, Action<Vector2> callback)
		{
			return (float time) =>
			{
				if (callback != null)
				{
					callback(Vector2.LerpUnclamped(start, end, time));
				}
			};
		}
		public static UpdateAction Vector3Action(Vector3 start, Vector3 end, Action<Vector3> callback)
		{
			return (float time) =>
			{
				if (callback != null)
				{
					callback(Vector3.LerpUnclamped(start, end, time));
				}
			};
		}
		public static UpdateAction Vector4Action(Vector4 start, Vector4 end, Action<Vector4> callback)
		{
			return (float time) =>
			{
				if (callback != null)
				{
					callback(Vector4.LerpUnclamped(start, end, time));
				}
			};
		}

		public void Anticipate()
		{
			if (_onAnticipate != null)
			{
				_onAnticipate();
			}
		}
		/// <summary>
		/// Finishes through Anticipate once currentTime reaches duration.
		/// </summary>
		public void Anticipate(float seconds)
		{
			_currentTime += Mathf.Abs(seconds);
			if (_currentTime >= _duration)
			{
				Anticipate();
			}
		}
		public void Cancel()
		{
			TweenManager.Remove(this);
		}
		/// <summary>
		/// Unlike Timer.Delay, this clamps at zero.
		/// </summary>
		public void Delay(float seconds)
		{
			_currentTime = Mathf.Max(_currentTime - Mathf.Abs(seconds), 0.0f);
		}
		public void Pause()
		{
			_state = State.Paused;
		}
		/// <summary>
		/// Keeps the ping-pong direction and the remaining loops.
		/// </summary>
		public void Reset()
		{
			_currentTime = 0.0f;
		}
		public void Resume()
		{
			_state = State.Playing;
		}
		/// <summary>
		/// Public so the owner of a Manual tween can step it; TweenManager calls it for the other
		/// modes.
		/// </summary>
		public void Update()
		{
			if (_onUpdate != null)
			{
				_onUpdate();
			}
		}

		#endregion
	}
}
