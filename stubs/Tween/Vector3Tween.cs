// Stand-in for DigitalRuby Tween's DigitalRuby.Tween.Vector3Tween: a Vector3 moved from start to end over a duration.
using System;
using UnityEngine;

namespace DigitalRuby.Tween
{
	/// <summary>Moves a Vector3 from start to end; advanced by the tween runner each frame.</summary>
	public class Vector3Tween : ITween<Vector3>
	{
		internal readonly GameObject gameObject;
		internal readonly object key;
		private readonly Vector3 start;
		private readonly Vector3 end;
		private readonly float duration;
		private readonly Func<float, float> scaleFunc;
		private readonly Action<ITween<Vector3>> progress;
		private readonly Action<ITween<Vector3>> completion;
		private float elapsed;

		public Vector3 CurrentValue { get; private set; }

		internal Vector3Tween(GameObject gameObject, object key, Vector3 start, Vector3 end, float duration,
			Func<float, float> scaleFunc, Action<ITween<Vector3>> progress, Action<ITween<Vector3>> completion)
		{
			this.gameObject = gameObject;
			this.key = key;
			this.start = start;
			this.end = end;
			this.duration = duration;
			this.scaleFunc = scaleFunc;
			this.progress = progress;
			this.completion = completion;
			CurrentValue = start;
		}

		/// <summary>Advances by deltaTime, calls progress, and at the end completion; true once finished.</summary>
		internal bool Step(float deltaTime)
		{
			elapsed += deltaTime;
			float t = duration <= 0 ? 1f : Math.Min(1f, elapsed / duration);
			float scaled = scaleFunc == null ? t : scaleFunc(t);
			CurrentValue = start + (end - start) * scaled;
			if (progress != null)
				progress(this);
			if (t < 1f)
				return false;
			if (completion != null)
				completion(this);
			return true;
		}
	}
}
