/*
 * Holds references to one task row's UI elements. TaskController.UpdateState fills them, and
 * TaskController.GetReward reads the progress fill.
 */
using UnityEngine;
using UnityEngine.UI;


public class TaskUIController : MonoBehaviour {

    public Text desc;
    public Text progressText;
    public Image progress;
    public Image[] imgReward;
    public Text reward;
    public GameObject getedReward;
    public GameObject getReward;
    public GameObject rewardNoReady;
}
