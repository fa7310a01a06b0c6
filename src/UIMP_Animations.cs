/*
 * MonoBehaviour whose Start and Update are empty, so it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMP_Animations : MonoBehaviour {
    private void Start() {
        
    }

    private void Update() {
        
    }
}
