// Stand-in for the Amplitude Unity SDK (global Amplitude class): one instance, a device id made on first
// use; logEvent prints the event and its properties that it would send. No network.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Amplitude
{
	static Amplitude instance;

	public bool logging;
	readonly string deviceId = Guid.NewGuid().ToString();

	public static Amplitude Instance
	{
		get
		{
			if (instance == null)
				instance = new Amplitude();
			return instance;
		}
	}

	public void init(string apiKey)
	{
		Debug.Log("[Amplitude] init " + apiKey);
	}

	public void trackSessionEvents(bool enabled)
	{
		Debug.Log("[Amplitude] track session events: " + enabled);
	}

	public string getDeviceId()
	{
		return deviceId;
	}

	public void logEvent(string evt)
	{
		logEvent(evt, null);
	}

	public void logEvent(string evt, IDictionary<string, object> properties)
	{
		string props = properties == null ? "" : " {" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + "}";
		Debug.Log("[Amplitude] event " + evt + props);
	}
}
