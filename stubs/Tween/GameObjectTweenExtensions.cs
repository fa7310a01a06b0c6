// Stand-in for DigitalRuby Tween's DigitalRuby.Tween.GameObjectTweenExtensions: starts tweens tied to a GameObject.
using System;
using UnityEngine;

namespace DigitalRuby.Tween
{
	/// <summary>GameObject.Tween(...) extensions.</summary>
	public static class GameObjectTweenExtensions
	{
		/// <summary>
		/// Starts moving a Vector3 from start to end over duration seconds, calling progress every frame and
		/// completion at the end. A running tween of the same object and key is stopped and replaced.
		/// </summary>
		public static Vector3Tween Tween(this GameObject obj, object key, Vector3 start, Vector3 end, float duration,
			Func<float, float> scaleFunc, Action<ITween<Vector3>> progress, Action<ITween<Vector3>> completion = null)
		{
			Vector3Tween tween = new Vector3Tween(obj, key, start, end, duration, scaleFunc, progress, completion);
			TweenRunner.Add(tween);
			return tween;
		}
	}
}
