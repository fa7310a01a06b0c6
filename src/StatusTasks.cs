using UnityEngine;

public class StatusTasks : MonoBehaviour {

    public GameObject canGetReward;
    private int enableCount;

	// Use this for initialization
	void OnEnable () {
        // Each enable refreshes the task state and the reward badge, provided a TaskController
        // exists.
        enableCount++;
            if (TaskController.instance!=null && enableCount > 0)
            {
                TaskController.instance.UpdateState();
                canGetReward.SetActive(TaskController.instance.canGetReward);
            }
        
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
