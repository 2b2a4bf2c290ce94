/*
 * Runs a callback after waiting a number of frames and then a number of seconds, optionally
 * repeating. CreateTimer builds a closure holding all the counting logic, wraps it in a Timer and
 * registers it with TimerManager. TimerManager's per-frame loop calls Update, which runs that
 * closure. When both waits are done the closure raises onFinish, then either restarts for another
 * loop or unregisters the timer. Public methods let callers pause, shift, finish early or cancel a
 * registered timer.
 */
using System;
using UnityEngine;

namespace VelreNor
{
	public sealed class Timer
	{
		#region Nested Data Types.

		public enum State
		{
			Playing, Paused
		}

		public enum UpdateMode
		{
			Update, FixedUpdate, LateUpdate
		}

		#endregion

		#region Public Events.

		public event Action onFinish;

		#endregion

		#region Public Properties.

		public bool useTimeScale { get { return _useTimeScale; } }
		public int currentFrame { get { return _currentFrame; } }
		public int framesDuration { get { return _framesDuration; } }
		public int remainingLoops { get { return _remainingLoops; } }
		public float currentTime { get { return _currentTime; } }
		public float timeDuration { get { return _timeDuration; } }
		public State state { get { return _state; } }
		public UpdateMode updateMode { get { return _updateMode; } }
		public string tag { get; set; }
		public GameObject gameObject { get; set; }

		#endregion

		#region Private & Protected Variables.

		bool _useTimeScale;

		/// <summary>
		/// _currentFrame climbs to the frame target first; only after that does _currentTime start
		/// accumulating.
		/// </summary>
		int _currentFrame;
		int _framesDuration;
		int _remainingLoops;

		float _currentTime;
		float _timeDuration;

		State _state;
		UpdateMode _updateMode;

		/// <summary>
		/// Hold the closures built in CreateTimer, which are the only place the counting and
		/// finishing logic lives.
		/// </summary>
		Action _onAnticipate;
		Action _onUpdate;

		#endregion

		#region Private & Protected Methods.

		/// <summary>
		/// Private so every timer comes from CreateTimer, which also registers it with
		/// TimerManager.
		/// </summary>
		private Timer(int framesDuration, float timeDuration, int loops, bool useTimeScale, UpdateMode updateMode, Action onFinish, Action onUpdate, Action onAnticipate)
		{
			this.onFinish += onFinish;

			_timeDuration = timeDuration;
			_framesDuration = framesDuration;
			// loops counts extra runs after the first; a negative value repeats forever.
			_remainingLoops = loops;
			_useTimeScale = useTimeScale;
			_updateMode = updateMode;
			_onUpdate = onUpdate;
			_onAnticipate = onAnticipate;

			_currentFrame = 0;
			_currentTime = 0.0f;
			_state = State.Playing;
			tag = "";
			gameObject = null;
		}

		#endregion

		#region Public Methods.

		/// <summary>
		/// The shorter overloads default to no extra loops, scaled time and the Update loop.
		/// </summary>
		public static Timer CreateTimer(float time, Action onFinish)
		{
			return CreateTimer(0, time, 0, true, UpdateMode.Update, onFinish);
		}
		public static Timer CreateTimer(int frames, float time, Action onFinish)
		{
			return CreateTimer(frames, time, 0, true, UpdateMode.Update, onFinish);
		}
		public static Timer CreateTimer(int frames, float time, int loops, Action onFinish)
		{
			return CreateTimer(frames, time, loops, true, UpdateMode.Update, onFinish);
		}
		public static Timer CreateTimer(int frames, float time, int loops, bool useTimeScale, Action onFinish)
		{
			return CreateTimer(frames, time, loops, useTimeScale, UpdateMode.Update, onFinish);
		}
		public static Timer CreateTimer(int frames, float time, int loops, bool useTimeScale, UpdateMode updateMode, Action onFinish)
		{
			// Declared before the lambdas so they can refer to the timer; they only read it when
			// invoked, after the constructor call below has assigned it.
			Timer _timer = null;
			Action _onUpdate = () =>
			{
				if (_timer.state == State.Playing)
				{
					// Example with frames 2 and time 1: the first two updates move currentFrame
					// from 0 to 2 without touching time, and from the third update on delta time
					// accumulates until it reaches 1.
					if (_timer.currentFrame >= frames)
					{
						// Uses the captured frames, time and loops arguments rather than the
						// fields, so only the Anticipate overloads read _framesDuration and
						// _timeDuration.
						_timer._currentTime += useTimeScale ? Time.deltaTime : Time.unscaledDeltaTime;
						if (_timer.currentTime >= time)
						{
							// Raised through the event, so handlers added after creation run too.
							if (_timer.onFinish != null)
							{
								_timer.onFinish();
							}

							// With loops 2 the callback fires three times: remainingLoops goes 2
							// to 1 to 0, and the third finish removes the timer. A negative loops
							// bypasses the count, so the timer never removes itself while
							// remainingLoops keeps decreasing.
							if (loops < 0 || _timer.remainingLoops > 0)
							{
								_timer._remainingLoops -= 1;
								_timer._currentFrame = 0;
								_timer._currentTime = 0.0f;
							}
							else
							{
								TimerManager.Remove(_timer);
							}
						}
					}
					else
					{
						_timer._currentFrame += 1;
					}
				}
			};
			// Finishes at once: raises onFinish a single time and unregisters, ignoring any
			// remaining loops.
			Action _onAnticipate = () =>
			{
				if (_timer.onFinish != null)
				{
					_timer.onFinish();
				}
				TimerManager.Remove(_timer);
			};

			// The list it joins is chosen by updateMode, which never changes afterwards.
			_timer = new Timer(frames, time, loops, useTimeScale, updateMode, onFinish, _onUpdate, _onAnticipate);
			TimerManager.Add(_timer);

			return _timer;
		}

		public void Anticipate()
		{
			if (_onAnticipate != null)
			{
				_onAnticipate();
			}
		}
		/// <summary>
		/// Finishes early only if both the frame and the time targets are now reached, so a timer
		/// with a time wait is not finished by frames alone.
		/// </summary>
		public void Anticipate(int frames)
		{
			_currentFrame += Mathf.Abs(frames);
			if (_currentFrame >= _framesDuration && _currentTime >= _timeDuration)
			{
				Anticipate();
			}
		}
		public void Anticipate(float seconds)
		{
			_currentTime += Mathf.Abs(seconds);
			if (_currentFrame >= _framesDuration && _currentTime >= _timeDuration)
			{
				Anticipate();
			}
		}
		/// <summary>
		/// Unregisters without raising onFinish.
		/// </summary>
		public void Cancel()
		{
			TimerManager.Remove(this);
		}
		/// <summary>
		/// Can push the counter back below the frame target, returning the timer to its
		/// frame-counting phase, or below zero, lengthening the wait.
		/// </summary>
		public void Delay(int frames)
		{
			_currentFrame -= Mathf.Abs(frames);
		}
		/// <summary>
		/// A negative _currentTime lengthens the wait by that amount.
		/// </summary>
		public void Delay(float seconds)
		{
			_currentTime -= Mathf.Abs(seconds);
		}
		public void DelayClamped(int frames)
		{
			Delay(frames);
			_currentFrame = Mathf.Max(_currentFrame, 0);
		}
		public void DelayClamped(float seconds)
		{
			Delay(seconds);
			_currentTime = Mathf.Max(_currentTime, 0.0f);
		}
		/// <summary>
		/// A paused timer stays registered; the update closure does nothing while state is Paused.
		/// </summary>
		public void Pause()
		{
			_state = State.Paused;
		}
		/// <summary>
		/// Restarts only the current run; remaining loops are kept.
		/// </summary>
		public void Reset()
		{
			_currentFrame = 0;
			_currentTime = 0.0f;
		}
		public void Resume()
		{
			_state = State.Playing;
		}
		/// <summary>
		/// Called by TimerManager once per frame of the matching Unity loop.
		/// </summary>
		internal void Update()
		{
			if (_onUpdate != null)
			{
				_onUpdate();
			}
		}

		#endregion
	}
}
