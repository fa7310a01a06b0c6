/*
 * Trigger checkpoint for the daily modes. In Football mode only a Ball entering it finishes the
 * mode. In the other modes, an object whose root is tagged Player either finishes the mode at a
 * finish checkpoint or records a non-fall checkpoint as the respawn point. Fall checkpoints do
 * nothing here.
 */
using UnityEngine;

public class DailyMode_Checkpoint : MonoBehaviour
{
    private string tagCurr = "Player";

    public bool isFinish;
    public bool isFall;
    public bool isPassed;

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    void OnTriggerEnter(Collider other)
    {
        // In Football mode the player's own car entering is ignored.
        if (DailyModeController.instance.dailyModeCurr.dailyModeData.mode == DailyModeType.Football)
        {
            if (other.gameObject.GetComponent<Ball>())
            {
                Finish();
            }
        }
        else
        {
            if (other.transform.root.tag == "Player")
            {
                if (isFinish)
                {
                    Finish();
                }
                else if (!isFall)
                {
                    isPassed = true;
                    DailyMode_LevelController.instance.checkpoint = transform;
                }
            }
        }
    }

    /// <summary>
    /// Marks the checkpoint passed, makes it the respawn checkpoint and finishes the mode with
    /// FinishType.Finish.
    /// </summary>
    private void Finish()
    {
        isPassed = true;
        DailyMode_LevelController.instance.checkpoint = transform;

        DailyModeController.instance.Finish(FinishType.Finish);
    }
}
