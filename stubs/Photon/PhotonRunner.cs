// Part of the Photon PUN classic stand-in: the hidden object that plays the server's replies (callbacks and
// events) on a later frame, as PUN does when it services its connection.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A reply posted in (or after) frame N is played in the Update of frame N + 1, so no callback or event runs
/// inside the call that caused it.
/// </summary>
internal class PhotonRunner : MonoBehaviour
{
    static PhotonRunner runner;
    static readonly List<KeyValuePair<int, Action>> posted = new List<KeyValuePair<int, Action>>();

    public static void Post(Action reply)
    {
        if (runner == null)
        {
            GameObject go = new GameObject("PhotonRunner");
            DontDestroyOnLoad(go);
            runner = go.AddComponent<PhotonRunner>();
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
