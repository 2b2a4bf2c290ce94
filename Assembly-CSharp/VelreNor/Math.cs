using UnityEngine;

namespace VelreNor
{
	/// <summary>
	/// Math the engine's types lack.
	/// </summary>
	public static class Math
	{
		#region Public Methods.

		/// <summary>
		/// Lerps x, y, width and height each, without clamping t.
		/// </summary>
		public static Rect RectLerpUnclamped(Rect start, Rect end, float time)
		{
			return new Rect(Mathf.LerpUnclamped(start.x, end.x, time), Mathf.LerpUnclamped(start.y, end.y, time), Mathf.LerpUnclamped(start.width, end.width, time), Mathf.LerpUnclamped(start.height, end.height, time));
		}

		#endregion
	}
}
