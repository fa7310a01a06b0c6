/*
 * Trigger placed along a level. While active, it calls Finish on a HealthController found on the
 * entering object or its root. When the Player-tagged collider enters, the checkpoint deactivates
 * and acts by kind. An end area finishes the level with analytics, a crash-free counter, the fuel
 * end and finish texts, and, for the final one, the win, quest, best-time and medals windows. A
 * fall area ends the run as a crash unless the tutorial respawns the car. Any other checkpoint
 * records its position as the respawn point.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class CheckPoint : MonoBehaviour {
    /// <summary>
    /// EndArea is checked before Fall, so a checkpoint with both flags acts as an end area.
    /// </summary>
    public bool EndArea, Fall, isFinish;
    public int id;
    /// <summary>
    /// Gates both the HealthController call and the player branch; it is cleared on the player's
    /// first pass.
    /// </summary>
    public bool active = true;

    
    void OnTriggerEnter(Collider other)
    {
        if (active)
        {
            if (other.gameObject.GetComponent<HealthController>())
            {
                other.gameObject.GetComponent<HealthController>().Finish();
            }

            // Reaches a HealthController on the root when the trigger hits one of its child
            // colliders.
            if (other.transform && other.transform.root && other.transform.root.gameObject.GetComponent<HealthController>())
            {
                other.transform.root.gameObject.GetComponent<HealthController>().Finish();
            }
        }

        if (other.tag == "Player" && active)
        {
            
            // The player brings the HP quest's load; a pushed object has to reach the checkpoint itself.
            if (LevelController.instance.hpObj)
            {
                LevelController.instance.hpObj.Finish();
            }

            if (ReplayController.instance)
            {
                // Lets the replay system record which checkpoint was reached.
                ReplayController.instance.SetCheckpoint(id);
            }

            // Cleared before the branches run, so the player can set this checkpoint off only
            // once.
            active = false;
            if (EndArea)
            {
                
                CameraController.instance.finish = true;
                if (AnalyticEvents.instance)
                {
                    AnalyticEvents.instance.Single_Location("finish", SceneManager.GetActiveScene().name);
                }
                if (UI_Controller.instance)
                {
                    UI_Controller.instance.whyEnd[0].text = SmartLocalization.Localisation.instance.GetText("crash");
                    UI_Controller.instance.whyEnd[1].text = SmartLocalization.Localisation.instance.GetText("crash");
                }

                // At the end area, the respawn point becomes the level's resp position.
                LevelController.instance.lastCheckPoint = LevelController.instance.resp.position;

                // With no crashes this run, a per-scene counter stored under the scene name plus
                // "EndTaskprogress" is raised by one and saved.
                if (LevelController.instance.countCrash == 0)
                {
                    Debug.Log("EndNoCrash");
                    int value = ObscuredPrefs.GetInt(SceneManager.GetActiveScene().name + "EndTaskprogress", 0);
                    ObscuredPrefs.SetInt(SceneManager.GetActiveScene().name + "EndTaskprogress", value+1);
                    ObscuredPrefs.Save();
                }
                UI_Controller.instance.EndFuel(true);

                if (GoogleAnalyticsV4.instance)
                {
                    GoogleAnalyticsV4.instance.LogEvent("game", "endLevel", "" + SceneManager.GetActiveScene().name, 1);
                }
                // These replace the crash texts set above, so the finish texts are the ones shown.
                UI_Controller.instance.whyEnd[0].text = SmartLocalization.Localisation.instance.GetText("finish");
                UI_Controller.instance.whyEnd[1].text = SmartLocalization.Localisation.instance.GetText("finish");

                if (LocationsController.instance && LocationsController.instance.locationCurr != null)
                {
                    LocationsController.instance.locationChecker.FinishGame();
                }

                // The final checkpoint also stops replay recording and swaps the result panel for
                // the win panel, with a 3.5 second finish window timer.
                if (isFinish)
                {
                    if (ReplayController.instance)
                    {
                        ReplayController.instance.SetRecord(false);
                    }
                    UI_Controller.instance.win_finish.SetActive(true);
                    UI_Controller.instance.result.SetActive(false);
                    UI_Controller.instance.showFinishWin = true;
                    UI_Controller.instance.timerFinishWindow = 3.5f;
                    if (CameraController.instance.finishParticles)
                        CameraController.instance.finishParticles.SetActive(true);

                    if (LocationsController.instance && LocationsController.instance.locationCurr != null && LocationsController.instance.locationCurr.locationData.quest_Type != QuestType.None)
                    {
                        // The quest window is told whether the level's quest was completed, and
                        // the completion mark is shown only then.
                        UI_Controller.instance.OpenQuestWindow(LocationsController.instance.locationCurr.locationData, LevelController.instance.isFinishQuest, false);
                        if (LevelController.instance.isFinishQuest)
                        {
                            UI_Controller.instance.go_QuestFinished.SetActive(true);
                        }
                    }

                    // The best-time car is offered only on a current track whose level sets a limit and
                    // a car, the rounded time beats it, and the car is not owned yet.
                    if (LocationsController.instance && LocationsController.instance.locationCurr != null && LocationsController.instance.locationCurr.locationData.bestTime > 0 && LocationsController.instance.locationCurr.locationData.bestTime_Reward_Car != string.Empty
                        && Mathf.RoundToInt(LevelController.instance.time) < LocationsController.instance.locationCurr.locationData.bestTime
                        && !PlayerInfoOffline.cars.Contains(LocationsController.instance.locationCurr.locationData.bestTime_Reward_Car))
                    {  
                        UI_Controller.instance.OpenBestTimeWindow(LocationsController.instance.locationCurr.locationData);
                        // Stores a flag under the reward car's name once the window has been
                        // offered.
                        ObscuredPrefs.SetBool(LocationsController.instance.locationCurr.locationData.bestTime_Reward_Car, true);
                    }

                    //medals
                    if (AllData.Instance.IsHasMedalFinished())
                    {
                        UI_Controller.instance.OpenMedalsWindow();
                    }
                }

            }
            else
            if (Fall)
            {
                // Where the tutorial brings a crashed car back, its death panel replaces the result.
                if (TutorialController.instance && TutorialController.instance.isCanRespawnInTutorPoint())
                {
                    // A tutorial death step runs, and the fuel end and crash texts are not shown.
                    TutorialController.instance.StepDead();
                }
                else if (UI_Controller.instance)
                {
                    UI_Controller.instance.EndFuel(false);
                    UI_Controller.instance.whyEnd[0].text = SmartLocalization.Localisation.instance.GetText("crash");
                    UI_Controller.instance.whyEnd[1].text = SmartLocalization.Localisation.instance.GetText("crash");
                }
                if (AnalyticEvents.instance)
                {
                    AnalyticEvents.instance.Single_Location("crash", SceneManager.GetActiveScene().name);
                }
            }
            else
            {
                // A plain checkpoint makes its own position the respawn point.
                LevelController.instance.lastCheckPoint = transform.position;
            }
        }
    }
    void SetActiveTrue()
    {
        active = true;
    }
    public void SetID(int id_)
    {
        id = id_;
    }
}
