using UnityEngine;

namespace VelreNor
{
	/// <summary>
	/// Easing curves that map a 0..1 progress to a 0..1 value, 0 to 0 and 1 to 1.
	/// </summary>
	public static class Ease
	{
		#region Nested Data Types.

		public delegate float TimeFunction(float time);

		public enum Type
		{
			Linear, Cubic, Quintic
		}

		public enum Mode
		{
			In, Out, InOut
		}

		#endregion

		#region Public Methods.

		/// <summary>
		/// Cubic and Quintic are the powers 3 and 5; Linear is the identity in every mode.
		/// </summary>
		public static TimeFunction GetTimeFunction(Type type, Mode mode)
		{
			if (type == Type.Linear)
			{
				return time => time;
			}
			float power = type == Type.Cubic ? 3.0f : 5.0f;
			switch (mode)
			{
				case Mode.In:
					return time => Mathf.Pow(time, power);
				case Mode.Out:
					return time => 1.0f - Mathf.Pow(1.0f - time, power);
				default:
					return time => time < 0.5f ? Mathf.Pow(2.0f * time, power) / 2.0f : 1.0f - Mathf.Pow(2.0f - 2.0f * time, power) / 2.0f;
			}
		}

		#endregion
	}
}
