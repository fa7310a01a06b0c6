/*
 * Runs the daily tasks. Once per calendar day it picks five of the ten task definitions, rolls a
 * goal and reward for every definition, and stores them in ObscuredPrefs. Keys are task{slot} for
 * the definition index, {name}progress, {name}goal and {name}reward per definition, and
 * getedRewardTask{slot} for claims. UpdateState redraws the five UI rows from those keys and sets
 * canGetReward, which StatusTasks reads. GetReward pays a finished slot once and redraws.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

public class TaskController : MonoBehaviour {
    private int[] typeTask;

    public TaskUIController[] taskItem;

    /// <summary>
    /// At least ten definitions are needed, because SetTask assigns indices 0 to 9.
    /// </summary>
    public Task_[] taskList;
    private float[] progressTask;
    private float[] goalTask;

    public Animator avatarTask;

    public static TaskController instance;
    public bool canGetReward;

    // Use this for initialization
    void Start () {
        instance = this;
        // The date is compared as a day count since 1970. The default of 50 is long past, so the
        // first run always generates tasks.
        int day = (int)DateTime.Now.Date.Subtract(new DateTime(1970, 1, 1)).TotalDays;
        if (day != ObscuredPrefs.GetInt("taskDay",50))
        {
            SetTask();
            ObscuredPrefs.SetInt("taskDay", day);
            // The day is stored only after SetTask has written the new tasks.
            ObscuredPrefs.Save();
        }
		UpdateState();
    }

    public void GetReward(int i)
    {

        // Completion is read from the row's fill amount, so UpdateState must have run before a
        // claim.
        if (taskItem[i].progress.fillAmount >= 1)
        {

            // The slot is marked claimed before the reward is added.
            ObscuredPrefs.SetBool("getedRewardTask" + i, true);
            int iTask = ObscuredPrefs.GetInt("task" + i, 0); // номер задания
            int reward = ObscuredPrefs.GetInt(taskList[iTask].name + "reward", 0); // награда

            // взять награду
            ObscuredInt money = ObscuredPrefs.GetInt("money", 0);
            ObscuredInt exp = ObscuredPrefs.GetInt("exp", 0);

            // A typeReward of 0 pays money; any other value pays exp.
            if (taskList[iTask].typeReward == 0)
            {
                ObscuredPrefs.SetInt("money", money+reward);
            }
            else
            {
                ObscuredPrefs.SetInt("exp", exp + reward);
            }
            ObscuredPrefs.Save();

            // The garage's cached values and texts are refreshed from storage so they match the
            // new balance.
            UI_Garage_controller.instance.money = ObscuredPrefs.GetInt("money", 0);
            UI_Garage_controller.instance.exp = ObscuredPrefs.GetInt("exp", 0);
            UI_Garage_controller.instance.moneyText.text = "" + ObscuredPrefs.GetInt("money", 0);
            UI_Garage_controller.instance.expText.text = "" + ObscuredPrefs.GetInt("exp", 0);
            UpdateState();
        }

    }

    public void UpdateState()
    {
        bool hasUnclaimedReward = false;
        for (int i = 0; i < 5; i++)
        {
            taskItem[i].desc.text = SmartLocalization.Localisation.instance.GetText(taskList[ObscuredPrefs.GetInt("task" + i, 0)].Desc);
            taskItem[i].progressText.text = ObscuredPrefs.GetInt(taskList[ObscuredPrefs.GetInt("task" + i)].name + "progress", 0) + "/" + ObscuredPrefs.GetInt(taskList[ObscuredPrefs.GetInt("task" + i)].name + "goal", 0);
            // Fill is progress/goal, for example 30/60 = 0.5. A missing goal key gives float
            // division by zero: 0/0 is NaN, which is never >= 1, while a positive progress over 0
            // is infinity and counts as finished.
            taskItem[i].progress.fillAmount = (float)(ObscuredPrefs.GetInt(taskList[ObscuredPrefs.GetInt("task"+i)].name + "progress", 0)) /
                                             (float)(ObscuredPrefs.GetInt(taskList[ObscuredPrefs.GetInt("task" + i)].name + "goal", 0));

            if (taskItem[i].progress.fillAmount >= 1)
            {
                taskItem[i].rewardNoReady.SetActive(false);
                // A claimed slot hides its claim button. An unclaimed finished slot marks the
                // flag.
                if (ObscuredPrefs.GetBool("getedRewardTask" + i, false))
                    taskItem[i].getReward.SetActive(false);
                else
                {
                    hasUnclaimedReward = true;
                    canGetReward = true;
                }


            }
            else
            {
                taskItem[i].rewardNoReady.SetActive(true);

            }

                    

            taskItem[i].reward.text = ObscuredPrefs.GetInt(taskList[ObscuredPrefs.GetInt("task" + i)].name + "reward", 0) + "";

            taskItem[i].imgReward[0].gameObject.SetActive(false);
            taskItem[i].imgReward[1].gameObject.SetActive(false);

            // typeReward indexes imgReward, so it must be 0 or 1.
            taskItem[i].imgReward[taskList[ObscuredPrefs.GetInt("task" + i, 0)].typeReward].gameObject.SetActive(true);

        }
        // The avatar and the badge show only while some finished task is unclaimed.
        avatarTask.enabled = hasUnclaimedReward;
        canGetReward = hasUnclaimedReward;
    }

    void SetTask()
    {
        for(int i=0; i < taskList.Length; i++)
        {
            // Progress is reset for every definition, not only the five chosen ones.
            ObscuredPrefs.SetInt(taskList[i].name+"progress",0);
            // The upper bound is excluded, so the defaults give goals 50 to 99. The reward is
            // goal*baseReward, for example 70*100 = 7000.
            int goal= UnityEngine.Random.Range(taskList[i].minGoal, taskList[i].maxGoal);
            ObscuredPrefs.SetInt(taskList[i].name + "goal", goal);
            ObscuredPrefs.SetInt(taskList[i].name + "reward",goal*taskList[i].baseReward);
        }

        // Drawing from this list and removing each pick gives five different definitions.
        List<int> nums = new List<int>() {0,1, 2, 3,4,5,6,7,8,9 };

        for(int i = 0; i <5; i++)
        {
            int index = UnityEngine.Random.Range(0, nums.Count);

            ObscuredPrefs.SetInt("task" + i, nums[index]);
            ObscuredPrefs.SetBool("getedRewardTask" + i, false);

            Debug.Log(i + " " + nums[index]);

            nums.RemoveAt(index);
        }
        ObscuredPrefs.Save();
    }

   
}

/// <summary>
/// Serializable, so the definitions can be edited in the Inspector as elements of taskList.
/// </summary>
[System.Serializable]
public class Task_
{
    public string name;
    public string Desc="Описание задания";
    public int minGoal=50;
    public int maxGoal=100;
    /// <summary>
    /// With the default of 1, a task pays exp.
    /// </summary>
    public int typeReward=1;
    public int baseReward=100;
}
