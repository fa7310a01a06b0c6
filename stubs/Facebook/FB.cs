// Stand-in for the Facebook SDK for Unity (Facebook.Unity): FB.Init/ActivateApp succeed at once and
// LogAppEvent prints the app event it would send. No network.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public static class AppEventName
	{
		public const string CompletedTutorial = "fb_mobile_tutorial_completion";
	}

	public static class AppEventParameterName
	{
		public const string ContentID = "fb_content_id";
		public const string Success = "fb_success";
	}

	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		static FB()
		{
			EngineHost.Resetting += () => IsInitialized = false;
		}

		public static void Init(InitDelegate onInitComplete = null)
		{
			// Unlike the Facebook SDK, which finishes initializing later, this stub marks itself
			// initialized and runs onInitComplete before Init returns.
			IsInitialized = true;
			Debug.Log("[Facebook] init");
			if (onInitComplete != null)
				onInitComplete();
		}

		public static void ActivateApp()
		{
			Debug.Log("[Facebook] activate app");
		}

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			string sum = valueToSum.HasValue ? " value " + valueToSum.Value : "";
			string props = parameters == null ? "" : " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
			Debug.Log("[Facebook] app event " + logEvent + sum + props);
		}
	}
}
