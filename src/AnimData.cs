/*
 * An empty MonoBehaviour whose Start and Update do nothing, so attaching it adds no behaviour.
 */
using UnityEngine;

public class AnimData : MonoBehaviour {

    void Start() {

    }

    void Update() {

    }
}
