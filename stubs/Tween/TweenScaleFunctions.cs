// Stand-in for DigitalRuby Tween's DigitalRuby.Tween.TweenScaleFunctions: easing curves (progress 0..1 in and out).
using System;

namespace DigitalRuby.Tween
{
	/// <summary>Easing curves.</summary>
	public static class TweenScaleFunctions
	{
		/// <summary>Progress unchanged.</summary>
		public static readonly Func<float, float> Linear = t => t;
	}
}
