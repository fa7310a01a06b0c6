/*
 * Holds open-close motions in objsAnimation; enabling it does nothing.
 */
using UnityEngine;

public class UI_ResultAnimationController : MonoBehaviour {

    public EMOpenCloseMotion[] objsAnimation;

    void OnEnable()
    {
    }
}
