// Stand-in for Easy Motion UI's EMBaseMotion: the base of a named UI motion.
using UnityEngine;

/// <summary>A UI motion identified by its name.</summary>
public class EMBaseMotion : MonoBehaviour
{
	public string motionName;
}
