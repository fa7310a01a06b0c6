/*
 * A trigger volume that advances the tutorial one step when an object tagged Player enters, as
 * long as the current step is below beforeStep. It then goes inactive: for good when isOneTime is
 * set, otherwise for two seconds, so a single pass cannot fire several steps.
 */
using UnityEngine;
public class TutorialCheckpoint : MonoBehaviour
{
    public bool isOneTime;
    public bool isNextStep;
    public bool isRespawnPoint;
    public int beforeStep = 100;
    public bool isActive = true;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && isActive)
        {      
            isActive = false;
            if (TutorialController.instance && TutorialController.instance.step < beforeStep)
            {                
                TutorialController.instance.NextStep();
            }

            if (!isOneTime)
            {
                Invoke("EnableActive", 2);
            }
        }
    }

    private void EnableActive()
    {
        isActive = true;
    }
}
