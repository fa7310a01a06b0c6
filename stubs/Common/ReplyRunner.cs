// Shared by the server stand-ins (PlayFab, Photon PUN): the hidden object that hands their replies to callbacks
// on a later frame, as the real SDKs do when a reply arrives from the network.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A reply posted in (or after) frame N is delivered in the Update of frame N + 1, so a callback never runs
/// inside the call that asked for it.
/// </summary>
internal class ReplyRunner : MonoBehaviour
{
    static ReplyRunner runner;
    static readonly List<KeyValuePair<int, Action>> posted = new List<KeyValuePair<int, Action>>();

    public static void Post(Action reply)
    {
        if (runner == null)
        {
            GameObject go = new GameObject("ServerReplies");
            DontDestroyOnLoad(go);
            runner = go.AddComponent<ReplyRunner>();
        }
        posted.Add(new KeyValuePair<int, Action>(Time.frameCount, reply));
    }

    /// <summary>Forgets pending replies and the runner (its object is gone after an engine reset).</summary>
    public static void Clear()
    {
        posted.Clear();
        runner = null;
    }

    void Update()
    {
        // Each reply leaves the list before it runs, so one that throws does not run twice.
        while (posted.Count > 0 && posted[0].Key < Time.frameCount)
        {
            Action reply = posted[0].Value;
            posted.RemoveAt(0);
            reply();
        }
    }
}
