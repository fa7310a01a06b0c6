/*
 * Runs the two-level tutorial as a numbered step machine that survives scene loads. NextStep is
 * the only place step is incremented, and it applies each step's effects: UI panels, slow motion,
 * scene loads and releasing the car. Checkpoints, UI_Tutorial and scene-load callbacks decide when
 * NextStep is called. Update applies the continuous effects: the level-one timer, a stabilising
 * component on the car, velocity damping at step 10, and easing Time.timeScale. Steps below 4 run
 * on levelName_1 and steps 4 and up on levelName_2. StepDead and ResetTutorial roll step back to a
 * restart point.
 */
using UnityEngine;
using SmartLocalization;
using UnityStandardAssets.Water;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

public class TutorialController : MonoBehaviour
{
    public static TutorialController instance;
    public bool isTest;
    public bool isTutorial;
    public bool isInit;
    public bool isTutorialSkip;

    /// <summary>
    /// -1 means the tutorial has not started; the first NextStep moves it to 0, which loads
    /// levelName_1.
    /// </summary>
    public int step = -1;
    public string carName;    
    public string levelName_1 = "level_1";
    public string levelName_2 = "level_2";

    public bool isSlowMo;
    public VacuumBreather.ControlledObject ControlledObject;
    public float speedRotationInSlowMo = 500;
    public float timeScaleInSlowMo = 0.25f;
    public float speedResetAngularVelocity = 20;
    public float slowMoVal = 0.001f;
    public float slowMoSpeedTransition = 3.0f;

    public Vector3 forceVector;
    public float force = 1f;
    public float decrease = 5;

    private Scene scene;
    /// <summary>
    /// Set by StepDead and never cleared in this class; while true, step 9 does not advance on its
    /// own.
    /// </summary>
    private bool isDead;

    public float timerLevel_1;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            // Returning before DontDestroyOnLoad keeps only the first instance alive across
            // scenes.
            Destroy(this.gameObject);
            return;
        }
        else
        {
            instance = this;
        }

        DontDestroyOnLoad(this.gameObject);
        DontDestroyOnLoad(this);
    }

    // Use this for initialization
    void Start()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    public bool isCanTutor()
    {
        if (!isTutorial)
        {
            return false;
        }
        // Steps 0 to 3 only count on levelName_1 and steps 4 and up only on levelName_2. Any other
        // scene, such as the menu, halts all tutorial logic.
        if(isTutorial && step < 4 && scene.name != levelName_1)
        {
            return false;
        }
        if (isTutorial && step >= 4 && scene.name != levelName_2)
        {
            return false;
        }
        if(UI_Controller.instance && UI_Controller.instance.isPause)
        {
            return false;
        }
        return true;
    }

    public bool isCanRespawnInTutorPoint()
    {
        // Covers steps 4 through 11 inclusive, on the second level only.
        return isTutorial && scene.name == levelName_2 && step >= 4 && step <= 11;
    }

    public bool isCanTutorSpawnTutorCar()
    {
        return isTutorial && scene.name == levelName_1;
    }

    public bool isCanSpawnTutorialCar()
    {
        return isTutorial && step < 4 && scene.name == levelName_1;
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing below runs while there is no car or isCanTutor is false, and that includes the
        // time-scale easing.
        if (RCC_CarControllerV3.instance == null || !isCanTutor())
        {
            return;
        }

        if (scene.name == levelName_1 && step <= 3)
        {
            timerLevel_1 += Time.deltaTime;
        }

        // Adds a controller component to the car once, before step 11. Step 11 destroys it, and
        // the step < 11 check stops it from being added again.
        if(ControlledObject == null && step < 11)
        {
            ControlledObject = RCC_CarControllerV3.instance.gameObject.AddComponent<VacuumBreather.ControlledObject>();
            ControlledObject.Kp = 50;
            ControlledObject.Ki = 0;
            ControlledObject.Kd = 0.1f;
        }

        if (step == 10)
        { 
            // Runs every frame at step 10. With decrease 5, speed falls to a fifth each frame, so
            // the car is held almost still until step 11 restores gravity.
            RCC_CarControllerV3.instance.rigid.velocity = RCC_CarControllerV3.instance.rigid.velocity / decrease;

            if(UI_Controller.instance.btn_ExitSlowMo.activeSelf == false)
            {
                UI_Controller.instance.btn_ExitSlowMo.SetActive(true);
            }
        }

        if (isSlowMo)
        {
            // Interpolation smooths the car's motion while physics steps become rare under a tiny
            // time scale. It is switched back off once the scale returns to 1.
            if (RCC_CarControllerV3.instance.rigid.interpolation != RigidbodyInterpolation.Interpolate)
            {
                RCC_CarControllerV3.instance.rigid.interpolation = RigidbodyInterpolation.Interpolate;
            }

            // Time.deltaTime is itself scaled, so the ramp slows as it goes. At 60 fps with a
            // transition speed of 3, the first frame lowers the scale by about 0.05 and later
            // frames by less, until it is clamped to slowMoVal.
            if (Time.timeScale > slowMoVal)
            {
                Time.timeScale -= Time.deltaTime * slowMoSpeedTransition;
            }
            else
            {
                Time.timeScale = slowMoVal;
            }
        }
        else
        {
            if (Time.timeScale < 1f)
            {
                Time.timeScale += Time.deltaTime * slowMoSpeedTransition;
            }
            else
            {
                Time.timeScale = 1f;

                if (RCC_CarControllerV3.instance.rigid.interpolation != RigidbodyInterpolation.None)
                {
                    RCC_CarControllerV3.instance.rigid.interpolation = RigidbodyInterpolation.None;
                }
            }
        }
    }

    void FixedUpdate()
    {
    }

    public void InitTutorial(int initialStep = -1)
    {
        if (isInit) return;

        isInit = true;

        if (isTutorialSkip)
        {
            // Setting step 3 makes NextStep land on 4. That marks levelName_1 done and leaves for
            // the menu (or levelName_2 in test mode), without ever setting isTutorial.
            step = 3;
            NextStep();
            return;
        }
        
        step = initialStep;
        isTutorial = true;        

        Debug.Log("InitTutorial");

        if (instance.isTest)
        {
            Invoke("NextStep", 1);
        }
        else if(PlayerPrefs.GetInt(levelName_1 + " tutorial", 0) == 0)
        {
            Invoke("NextStep", 1);
        }
    }

    void OnSceneLoaded(Scene loadedScene, LoadSceneMode mode)
    {
        scene = loadedScene;        

        // Unity's overloaded checks treat a destroyed object as false, so a callback reaching a
        // destroyed controller returns here. A running tutorial also returns, since its own steps
        // drive progress.
        if (!this || 
            !gameObject ||
            !instance ||
            isTutorial)
        {
            return;
        }

        if(scene.name == levelName_1 || scene.name == levelName_2)
        {
            Debug.Log("Загрузили сцену: " + scene.name);

            if (instance.isTest)
            {
                Invoke("NextStep", 1);
            }
            else if (PlayerPrefs.GetInt(scene.name + " tutorial", 0) == 0)
            {
                Invoke("NextStep", 1);
            }
        }
    }

    public void NextStep()
    {
        // Each case below is the effect of arriving at that step; steps 5 and 12 change nothing.
        step++;

        Debug.Log("Увеличили tutorial step, теперь он: " + step);

        if (AnalyticEvents.instance)
        {
            AnalyticEvents.instance.Tutorial_Step(step);
        }

        switch (step)
        {
            case 0:
                if (UI_Garage_controller.instance)
                {
                    UI_Garage_controller.instance.winLoad.SetActive(true);
                }

                SceneManager.LoadScene(levelName_1);        
            break;

            //2. На уровне показываем управление: 
            case 1:
                // UI_Tutorial panels are numbered separately from steps: step 1 shows panel 1,
                // step 3 panel 2, step 6 panel 3, step 8 panel 4 and step 13 panel 5.
                UI_Tutorial.instance.SetStep(step);
            break;

            case 2:
                UI_Tutorial.instance.Clear();
                                
                isSlowMo = false;

                timerLevel_1 = 0;
            break;

            //3. Слоумоушн профиль передом 
            case 3:
                UI_Tutorial.instance.SetStep(2);

                slowMoVal = 0.001f;
                isSlowMo = true;
            break;

            case 4:
                if (UI_Tutorial.instance)
                {
                    UI_Tutorial.instance.Clear();
                }

                if (UI_Controller.instance)
                {
                    UI_Controller.instance.Loading.SetActive(true);
                }

                // Restored directly, because in the menu isCanTutor is false and Update would not
                // ease the scale back.
                Time.timeScale = 1;

                isSlowMo = false;

                if (instance.isTest)
                {
                    SceneManager.LoadScene(levelName_2);
                }
                else
                {
                    // Outside test mode, the first level is marked done and the player goes back
                    // to the menu. On levelName_2, UI_Tutorial.Start then advances from 4 to 5
                    // while that level's flag is unset.
                    PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + " tutorial", 1);
                    SceneManager.LoadScene("menu");
                }
            break;

            case 5:
            break;

            //6. На уровне показываем управление: сложнее
            case 6:
                UI_Tutorial.instance.SetStep(3);

                slowMoVal = 0.001f;
                isSlowMo = true;
            break;

            case 7:
                UI_Tutorial.instance.Clear();
                isSlowMo = false;
            break;

            //7. Слоумоушн профиль боком 
            case 8:
                UI_Tutorial.instance.SetStep(4);

                slowMoVal = 0.001f;
                isSlowMo = true;

                // Zeroed so the car enters this slow-motion step without carrying its current
                // spin.
                RCC_CarControllerV3.instance.rigid.angularVelocity = Vector3.zero;
            break;

            case 9:
                // A car that has not died passes straight through step 9 to 10 by recursion. After
                // StepDead, step 9 waits for another NextStep call, such as UI_Tutorial.Click.
                if (!isDead)
                {
                    NextStep();
                }
            break;

            case 10:
                UI_Tutorial.instance.Clear();

                isSlowMo = false;

                // Removing the chassis parent's joint and body, disabling RCC_Chassis and turning
                // gravity off leaves the car floating. Meanwhile Update damps it each frame and
                // shows the exit-slow-motion button.
                Destroy(RCC_CarControllerV3.instance.chassis.transform.parent.GetComponent<ConfigurableJoint>());
                Destroy(RCC_CarControllerV3.instance.chassis.transform.parent.GetComponent<Rigidbody>());
                RCC_CarControllerV3.instance.chassis.GetComponent<RCC_Chassis>().enabled = false;
                RCC_CarControllerV3.instance.rigid.useGravity = false;
            break;

            //9. Отпускаем машину на свободу
            case 11:
                RCC_CarControllerV3.instance.rigid.useGravity = true;
                RCC_CarControllerV3.instance.rigid.AddForce(forceVector * instance.force);
                Destroy(ControlledObject);
            break;

            case 12:
            break;

            //11. Завершаем толорал
            case 13:
                UI_Tutorial.instance.SetStep(5);
                FBController.instance.LogCompletedTutorialEvent("tutorial_end", true);
                Debug.Log("Tutorial End");
                if (!instance.isTest)
                {
                    // Completion is saved only outside test mode, so test runs can repeat the
                    // tutorial.
                    ObscuredPrefs.SetBool("isTutorial", false);
                    PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + " tutorial", 1);
                }

                slowMoVal = 0.001f;
                isSlowMo = true;

                isTutorial = false;
            break;

            case 14:
                UI_Tutorial.instance.Clear();
                isSlowMo = false;
                // Set directly because, with isTutorial now false, Update no longer eases the
                // scale.
                Time.timeScale = 1;
            break;
        }
    }    

    public void StepDead()
    {
        isDead = true;
        UI_Tutorial.instance.SetDead();
        Time.timeScale = 1;
        LevelController.instance.GoToLastCheckpointTutorial(isCanSpawnTutorialCar());

        // Rolls step back to the start of its section; the death panel's Click then calls
        // NextStep. Dying at step 10 gives 8 then 9; at step 7, 6 then 7; at step 5, 4 then 5; at
        // step 2, 1 then 2.
        if (step > 8)
        {
            step = 8;
        }
        else if (step >= 6)
        {
            step = 6;
        }
        else if (step >= 4)
        {
            step = 4;
        }
        else
        {
            step = 1;
        }

        UI_Controller.instance.btn_ExitSlowMo.SetActive(false);
    }

    public void ResetTutorial()
    {
        Time.timeScale = 1;
        // From step 4 or above, the following NextStep lands on 5, which does nothing. From below
        // 4 it lands on 1 and shows the first panel without reloading the scene.
        if (step >= 4)
        {
            step = 4;
        }
        else
        {
            step = 0;
        }

        // Every child checkpoint is reactivated, one-time ones included, so the section can be
        // played again.
        for (int i = 0; i < LevelController.instance.tutorialCheckpoints.transform.childCount; i++)
        {
            LevelController.instance.tutorialCheckpoints.transform.GetChild(i).GetComponent<TutorialCheckpoint>().isActive = true;
        }

        NextStep();
        UI_Controller.instance.btn_ExitSlowMo.SetActive(false);
    }
}
