// Part of the DigitalRuby Tween stand-in: the hidden kept object whose Update runs every tween.
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRuby.Tween
{
	/// <summary>
	/// Runs the tweens each frame on a kept "TweenRunner" object, made again if it was destroyed.
	/// Tweens of a destroyed GameObject are dropped without callbacks.
	/// </summary>
	internal class TweenRunner : MonoBehaviour
	{
		private static TweenRunner runner;

		private readonly List<Vector3Tween> tweens = new List<Vector3Tween>();

		internal static void Add(Vector3Tween tween)
		{
			if (runner == null)
			{
				GameObject go = new GameObject();
				go.name = "TweenRunner";
				DontDestroyOnLoad(go);
				runner = go.AddComponent<TweenRunner>();
			}
			runner.tweens.RemoveAll(t => t.gameObject == tween.gameObject && Equals(t.key, tween.key));
			runner.tweens.Add(tween);
		}

		private void Update()
		{
			foreach (Vector3Tween tween in tweens.ToArray())
			{
				if (!tweens.Contains(tween))
					continue;
				if (tween.gameObject == null)
				{
					tweens.Remove(tween);
					continue;
				}
				if (tween.Step(Time.deltaTime))
					tweens.Remove(tween);
			}
		}
	}
}
