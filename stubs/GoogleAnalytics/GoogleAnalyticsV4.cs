// Stand-in for Google Analytics for Unity (GoogleAnalyticsV4): the scene's tracker object sets the static
// instance in Awake; LogEvent prints the event it would send. No network.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public static GoogleAnalyticsV4 instance;

	void Awake()
	{
		instance = this;
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Debug.Log("[GoogleAnalytics] event " + eventCategory + "/" + eventAction + "/" + eventLabel + " = " + value);
	}
}
