using UnityEngine;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Runs a single-player race map: spawns the chosen car at resp, times the run, respawns the car,
/// and saves the records and the run's reward and exp.
/// </summary>
public class LevelController : MonoBehaviour
{
    public static LevelController instance;

    public Transform resp;                     //Старт и респавн
    public Transform parent_Checkpoints;       //Все CheckPoint карты
    public GameObject tutorialCheckpoints;     //TutorialCheckpoint в картах обучения
    public Camera cam;

    [HideInInspector]
    public Vector3 lastCheckPoint;
    [HideInInspector]
    public int countCrash;
    [HideInInspector]
    public bool isFinishQuest;
    [HideInInspector]
    public float time;
    [HideInInspector]
    public bool isTime;
    [HideInInspector]
    public int reward, exp;
    [HideInInspector]
    public HealthController hpObj;

    GameObject carPrefab, car;
    int dist;
    bool isSaved;

    /// <summary>
    /// The car is spawned here, before any Start, because the road generators and the HUD read it
    /// from their first frame.
    /// </summary>
    void Awake()
    {
        instance = this;
        lastCheckPoint = resp.position;

        carPrefab = CarsList.instance.cars[ObscuredPrefs.GetInt("currenCar", 0)];
        // The tutorial's first map is driven with the tutorial's own car.
        if (TutorialController.instance && TutorialController.instance.isTutorial && SceneManager.GetActiveScene().name == TutorialController.instance.levelName_1)
        {
            SetTutorialCar();
        }
        SpawnCar(resp.position);

        // Ids follow the order under parent_Checkpoints from 1, one replay slot each.
        if (parent_Checkpoints)
        {
            for (int i = 0; i < parent_Checkpoints.childCount; i++)
            {
                if (parent_Checkpoints.GetChild(i).GetComponent<CheckPoint>())
                    parent_Checkpoints.GetChild(i).GetComponent<CheckPoint>().SetID(i + 1);
            }
        }
    }

    void Start()
    {
        LocationInfo location = LocationsController.instance ? LocationsController.instance.locationCurr : null;
        if (location != null)
        {
            LocationsController.instance.locationChecker.StartGame();
        }

        // With a quest the timer waits for the start window's Continue (UI_Quest).
        if (location != null && location.locationData.quest_Type != QuestType.None)
        {
            UI_Controller.instance.OpenQuestWindow(location.locationData, false, true);
        }
        else
        {
            isTime = true;
        }

        if (ReplayController.instance)
        {
            ReplayController.instance.Setup();
        }
        // HealthController sets its instance in Start, so its setup waits for every Start.
        Invoke("SetupHealth", 0.5f);
        // So does CameraController; this still runs before the camera's first LateUpdate moves it.
        Invoke("SetCamera", 0f);
    }

    /// <summary>
    /// The follow camera keeps the offset to the car it has in the scene, and follows each new car.
    /// </summary>
    void SetCamera()
    {
        if (CameraController.instance)
        {
            CameraController.instance.Set();
        }
    }

    void SetupHealth()
    {
        if (HealthController.instance && LocationsController.instance && LocationsController.instance.locationCurr != null)
        {
            HealthController.instance.Setup();
        }
    }

    void Update()
    {
        if (isTime)
        {
            time += Time.deltaTime;
        }
        MeasureDist();
    }

    /// <summary>
    /// The run's distance is the furthest the car got from resp.
    /// </summary>
    void MeasureDist()
    {
        if (car && (int)Vector3.Distance(car.transform.position, resp.position) > dist)
        {
            dist = (int)Vector3.Distance(car.transform.position, resp.position);
        }
    }

    void SetTutorialCar()
    {
        CarSettings cs = CarsList.instance.GetCarSettings(TutorialController.instance.carName);
        if (cs)
        {
            carPrefab = cs.gameObject;
        }
    }

    /// <summary>
    /// A new car replaces the old one, so fuel, upgrades and trick stats start afresh.
    /// </summary>
    void SpawnCar(Vector3 position)
    {
        if (car)
        {
            Destroy(car);
        }
        car = Instantiate(carPrefab, position, resp.rotation);
        SetCamera();
    }

    void ArmCheckpoints()
    {
        foreach (CheckPoint checkPoint in FindObjectsOfType<CheckPoint>())
        {
            checkPoint.active = true;
        }
    }

    /// <summary>
    /// Every end of a run: stops the timer, keeps the records and shows the result.
    /// </summary>
    public void CheckRecord()
    {
        isTime = false;
        MeasureDist();
        SaveRecords();

        UI_Controller.instance.curResult.text = dist + " m.";
        UI_Controller.instance.curRecord.text = ObscuredPrefs.GetInt("record" + SceneManager.GetActiveScene().name) + " m.";
        UI_Controller.instance.reward.text = reward.ToString();
        UI_Controller.instance.rewardExp.text = exp.ToString();
    }

    /// <summary>
    /// Best distance on this map and on all maps, and the best of each trick in one run.
    /// </summary>
    void SaveRecords()
    {
        SetBest("record" + SceneManager.GetActiveScene().name, dist);
        SetBest("record", dist);
        if (TrickDetect.instance && TrickDetect.instance.isInit)
        {
            SetBest("trick_TwoWheels", (int)TrickDetect.instance.trick_TwoWheels.statResult);
            SetBest("trick_Air", (int)TrickDetect.instance.trick_Air.statResult);
            SetBest("trick_CollisionNum", (int)TrickDetect.instance.trick_CollisionNum.statResult);
            SetBest("trick_Crates", (int)TrickDetect.instance.trick_Crates.statResult);
            SetBest("trick_Flips", (int)TrickDetect.instance.trick_Flips.statResult);
        }
        ObscuredPrefs.Save();
    }

    void SetBest(string key, int value)
    {
        if (value > ObscuredPrefs.GetInt(key, 0))
        {
            ObscuredPrefs.SetInt(key, value);
        }
    }

    /// <summary>
    /// Called on restart and on leaving, so one run can reach it more than once: the reward, exp and
    /// distance are credited only the first time.
    /// </summary>
    public void SaveResult()
    {
        MeasureDist();
        SaveRecords();
        if (!isSaved)
        {
            isSaved = true;
            PlayerInfo.SetCurrency(Currency.MoneySingle, true, reward);
            PlayerInfo.SetCurrency(Currency.ExpSingle, true, exp);
            ObscuredPrefs.SetInt("sumDist", ObscuredPrefs.GetInt("sumDist", 0) + dist);
            ObscuredPrefs.Save();
        }
    }

    /// <summary>
    /// The doubled reward is paid once the rewarded ad has finished.
    /// </summary>
    public void x2Reward()
    {
        AdsManager.instance.AdsFinished += x2Rewarded;
        AdsManager.instance.RewardedAds();
    }

    void x2Rewarded()
    {
        AdsManager.instance.AdsFinished -= x2Rewarded;
        reward *= 2;
        exp *= 2;
        UI_Controller.instance.reward.text = reward.ToString();
        UI_Controller.instance.rewardExp.text = exp.ToString();
    }

    /// <summary>
    /// A new run from resp: counters, timer, quests and checkpoints start over (in a tutorial map,
    /// its steps too).
    /// </summary>
    public void RestartGame()
    {
        reward = 0;
        exp = 0;
        dist = 0;
        time = 0;
        countCrash = 0;
        isSaved = false;
        isFinishQuest = false;
        isTime = true;
        lastCheckPoint = resp.position;
        ArmCheckpoints();
        SpawnCar(resp.position);

        if (LocationsController.instance && LocationsController.instance.locationCurr != null)
        {
            LocationsController.instance.locationChecker.timerGame = 0;
            LocationsController.instance.locationChecker.StartGame();
        }
        if (KeyController.instance)
            KeyController.instance.Setup();
        if (FlipController.instance)
            FlipController.instance.Setup();
        if (TutorialController.instance && TutorialController.instance.isCanTutor())
            TutorialController.instance.ResetTutorial();
        SetupHealth();
        if (ReplayController.instance)
            ReplayController.instance.SetupPlayback();
    }

    /// <summary>
    /// Continues the run from the last checkpoint. Only a crash offers it (a finish hides it), so
    /// crashes are counted here.
    /// </summary>
    public void LastCP()
    {
        countCrash++;
        isTime = true;
        ArmCheckpoints();
        SpawnCar(lastCheckPoint);
    }

    /// <summary>
    /// After a death in the tutorial: back to the furthest passed respawn point where the tutorial
    /// allows it, else to the last checkpoint, in the tutorial's car if asked. The checkpoints are
    /// armed again, so a next fall counts too.
    /// </summary>
    public void GoToLastCheckpointTutorial(bool spawnTutorialCar)
    {
        countCrash++;
        ArmCheckpoints();
        Vector3 position = lastCheckPoint;
        if (tutorialCheckpoints && TutorialController.instance.isCanRespawnInTutorPoint())
        {
            for (int i = 0; i < tutorialCheckpoints.transform.childCount; i++)
            {
                TutorialCheckpoint point = tutorialCheckpoints.transform.GetChild(i).GetComponent<TutorialCheckpoint>();
                if (point.isRespawnPoint && !point.isActive)
                    position = point.transform.position;
            }
        }
        if (spawnTutorialCar)
        {
            SetTutorialCar();
        }
        SpawnCar(position);
    }
}
