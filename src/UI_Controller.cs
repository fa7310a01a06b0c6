/*
 * Drives the in-level interface of a driving game: it exposes itself through a static instance,
 * updates the distance, fuel and speed readouts every frame, and opens the result, quest, medal,
 * roulette and loading windows. When fuel stays below zero, Update waits out a short delay and
 * calls EndFuel, which records progress and calls EndGame to stop the car and show the result
 * screen. Buttons on that screen call Restart, LastCP, Menu or MenuOrRoulete, which regenerate the
 * level or save and load the "menu" scene. The private endGame flag is set by EndFuel and cleared
 * by Restart and LastCPRewarded; while it is set, Update leaves the HUD alone.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

public class UI_Controller : MonoBehaviour
{
    //Основные данные
    public Text fuel;                          //bak:                         Бак
    public Text dist, hudRec;                  //Medal: расстояни, рекорд

    //Интерфейс
    public GameObject buttonWinch;
    public GameObject buttonWinchClose;
    public GameObject HUD;                     //Полоса топлинва и расстояние
    public GameObject result;
    public GameObject win_GoCheckPoint;
    public GameObject win_Roulette;
    public GameObject win_Loading;
    public GameObject win_finish;
    public GameObject win_Quest;
    public GameObject win_BestTime;
    public GameObject win_Medals;
    public Text HUD_speed;			           //Спидометр
    public Image HUD_fuel;		               //Топливо

    /// <summary>
    /// Set in Awake, so the last UI_Controller to wake is the one other scripts reach; the quest
    /// and medal methods below also write their totals through it.
    /// </summary>
    public static UI_Controller instance;
    public RectTransform ArrowSpeed;                     //Стрелка скорости
    public RectTransform ArrowFuel;                      //Стрелка топлива
    public Text sumDist;                       //Макс расстояние
    public Text curResult;
    public Text curRecord;
    public Text reward;                        //Записывает счет по ходу игры
    public Text rewardExp;                     //Записывает счет по ходу игры
    public GameObject btnX2;
    public GameObject btnCheck;
    public GameObject Loading;
    public GameObject lowFuel;
    public EMOpenCloseMotion[] winAnim;
    public GameObject exp;

    public Text[] whyEnd;
    public Text[] MyReward;
    public Text[] EnemyReward;

    public GameObject go_mp, go_result;
    
    public GameObject go_timeExpired;
    public GameObject go_pauseBtnRestart;
    public GameObject rewardedBlock;
    public GameObject textDoubled;
    public CanvasGroup dirt;
    /// <summary>
    /// Counts down in Update only while block is true. BeginAds always sets it to 3 before setting
    /// block, and Update hides rewardedBlock when it reaches zero.
    /// </summary>
    private float timerBlock = 4;
    private bool block;
    public GameObject btn_ExitSlowMo;

    public GameObject go_hp;
    public Image img_hp;
    public GameObject go_keys;
    public Text txt_keys;
    public GameObject go_flips;
    public Text txt_flips;
    public GameObject go_QuestFinished;
    public Text txt_Time;
    //medals
    public Image img_MedalBestProgress;

    /// <summary>
    /// Mirrors the last value passed to Pause; nothing in this class reads it.
    /// </summary>
    public bool isPause;
    public Image btnRot, btnGas;
    void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// Set to true in Start only when the active scene is named "level_4".
    /// </summary>
    bool is4;
    // Use this for initialization
    void Start()
    {
        // Each singleton is checked before use, so a level can run without achievements or
        // analytics present.
        if (AchievementSet.instance)
        {
            AchievementSet.instance.AvtoBegin();
        }
        if (AnalyticEvents.instance)
        {
            AnalyticEvents.instance.Single_Location("begin", SceneManager.GetActiveScene().name);
        }

        // The key joins "record" with the scene name, so scene "level_2" reads "recordlevel_2". A
        // key that was never saved reads 0 and shows "0 m.".
        hudRec.text = ObscuredPrefs.GetInt("record" + SceneManager.GetActiveScene().name).ToString() + " m.";

        if (SceneManager.GetActiveScene().name == "level_4")
        {
            is4 = true;
        }
        if (go_pauseBtnRestart)
        {
            go_pauseBtnRestart.SetActive(true);
        }
    }
    /// <summary>
    /// Shows the quest window and passes both flags to UI_Quest.Setup. With isFinished true, the
    /// quest's money and exp are added to the LevelController totals and the reward texts are
    /// refreshed, so each such call adds them again.
    /// </summary>
    public void OpenQuestWindow(LocationData location, bool isFinished = false, bool isStart = false)
    {
        win_Quest.SetActive(true);
        win_Quest.GetComponent<UI_Quest>().Setup(location, isFinished, isStart);
        // если закончен
        if (isFinished)
        {
            LevelController.instance.reward += location.quest_Money;
            LevelController.instance.exp += location.quest_Exp;
            instance.reward.text = LevelController.instance.reward.ToString();
            instance.rewardExp.text = LevelController.instance.exp.ToString();
        }
    }
    /// <summary>
    /// GetMedalRewardAll returns an array whose index 1 is added to reward and index 0 to exp.
    /// Every call adds the totals again, so the window should be opened once per run.
    /// </summary>
    public void OpenMedalsWindow()
    {
        win_Medals.SetActive(true);
        int[] medalReward = AllData.Instance.GetMedalRewardAll();
        LevelController.instance.reward += medalReward[1];
        LevelController.instance.exp += medalReward[0];
        instance.reward.text = LevelController.instance.reward.ToString();
        instance.rewardExp.text = LevelController.instance.exp.ToString();
    }


    public void OpenBestTimeWindow(LocationData location)
    {
        win_BestTime.SetActive(true);
        // The window is filled with the settings of the car named by the location's
        // bestTime_Reward_Car.
        win_BestTime.GetComponent<UI_BestTime>().Setup(CarsList.instance.GetCarSettings(location.bestTime_Reward_Car));

    }
    /// <summary>
    /// Hides the slow-motion exit button and advances the tutorial by one step.
    /// </summary>
    public void Click_ExitSlowMo()
    {
        btn_ExitSlowMo.SetActive(false);
        TutorialController.instance.NextStep();
    }
    /// <summary>
    /// Shows rewardedBlock for three seconds. When the countdown in Update ends, it hides the block
    /// and starts replay playback from the current checkpoint.
    /// </summary>
    public void BeginAds()
    {
        block = true;
        timerBlock = 3;
        rewardedBlock.SetActive(true);
    }

    /// <summary>
    /// Called by Update once the finish timer runs out. Deactivating and then reactivating result
    /// makes Unity run OnDisable and OnEnable on its components again.
    /// </summary>
    public void CloseFinishWindow()
    {
        if(AdsManager.instance)
        {
            AdsManager.instance.ShowAds();
        }
        if (CameraController.instance.finishParticles)
        {
            CameraController.instance.finishParticles.SetActive(false);
        }
        result.SetActive(false);
        win_finish.SetActive(false);
        result.SetActive(true);
    }
    /// <summary>
    /// Acts only when the rewarded video reports loaded. It then hides the button, shows the
    /// "doubled" text and lets LevelController double the reward.
    /// </summary>
    public void x2(){
        if (AdmobAdsController.instance.rewardBasedVideo.IsLoaded())
        {
            textDoubled.SetActive(true);
            btnX2.SetActive(false);
            LevelController.instance.x2Reward();
        }
    }
    /// <summary>
    /// Pausing slows time to 0.001 instead of 0 and reloads the volume sliders from prefs. It also
    /// highlights the current control scheme: with type 1, btnRot is gray and btnGas white,
    /// otherwise the reverse. Unpausing sets timeScale back to 1.
    /// </summary>
    public void Pause(bool pause)
    {
        isPause = pause;
        if (pause)
        {
            if(MobileInputController.instance.type == 1)
            {
                btnRot.color = Color.gray;
                btnGas.color = Color.white;
            }
            else
            {
                btnRot.color = Color.white;
                btnGas.color = Color.gray;
            }
            Time.timeScale = 0.001f;
            SetupSliders();
        }
        else
        {
            Time.timeScale = 1f;
        }
    }
    /// <summary>
    /// Stores the chosen control type, lets MobileInputController apply it, then colors the two
    /// buttons with the same rule that Pause uses.
    /// </summary>
    public void SetType(int type)
    {
        MobileInputController.instance.type = type;
        MobileInputController.instance.SetType();
        if (MobileInputController.instance.type == 1)
        {
            btnRot.color = Color.gray;
            btnGas.color = Color.white;
        }
        else
        {
            btnRot.color = Color.white;
            btnGas.color = Color.gray;
        }
    }
    /// <summary>
    /// Opens each winAnim entry with its own motionName or closes it. In the close branch isOpen is
    /// false, so Close always receives true.
    /// </summary>
    public void OpenAnimResult(bool isOpen)
    {
        foreach (EMOpenCloseMotion item in winAnim)
        {
            if (isOpen)
            {
                item.Open(item.motionName);
            }
            else
            {
                item.Close(!isOpen);
            }
        }
    }
    /// <summary>
    /// Runs the shared menu exit steps, clears the current area and track info, then loads the menu
    /// scene.
    /// </summary>
    public void MenuWithTryNextLevel()
    {
        MenuStart();
        // nextLocation is null without a current area and track, and is not used afterwards.
        LocationData nextLocation = LocationsController.instance && LocationsController.instance.areaCurr != null && LocationsController.instance.locationCurr != null ? LocationsController.instance.areaCurr.areaData.GetNextLocation(LocationsController.instance.areaCurr.areaData, LocationsController.instance.locationCurr.locationData) : null;
        if (LocationsController.instance)
        {
            LocationsController.instance.ResetCurrInfo();
        }
        SceneManager.LoadScene("menu");
    }
    /// <summary>
    /// Shared by Menu and MenuWithTryNextLevel. It marks the tutorial done for the scene being
    /// left, saves the result and progress, shows the loading window and resets timeScale.
    /// Time.timeScale is static and survives scene loads, so without the reset a paused 0.001 would
    /// carry into the menu.
    /// </summary>
    void MenuStart()
    {
        if (TutorialController.instance)
        {
            Debug.Log("Если вышли в меню из туториала...");
            TutorialController.instance.isSlowMo = false;
            UI_Tutorial.instance.Clear();
            
            // Leaving the first tutorial scene saves step 4 and marks that tutorial done. Leaving
            // the second scene turns the tutorial off.
            if (SceneManager.GetActiveScene().name == TutorialController.instance.levelName_1)
            {
                Debug.Log("...с первой сцены, то ставим шаг 4, чтобы потом сразу перейти к трамплинам");
                TutorialController.instance.step = 4;
                PlayerPrefs.SetInt(TutorialController.instance.levelName_1 + " tutorial", 1);
            }
            if (SceneManager.GetActiveScene().name == TutorialController.instance.levelName_2)
            {
                Debug.Log("...со второй сцены, то пропускаем обучение");
                TutorialController.instance.isTutorial = false;
                TutorialController.instance.step = 0;
                PlayerPrefs.SetInt(TutorialController.instance.levelName_2 + " tutorial", 1);
            }
        }
        // Saving the result, the analytics event and the click sound all run only when a
        // LevelController exists.
        if (LevelController.instance)
        {
            LevelController.instance.SaveResult();
            if (GoogleAnalyticsV4.instance)
            {
                GoogleAnalyticsV4.instance.LogEvent("game", "result", "menu", 1);
            }
            if (AudioController.instance)
            {
                AudioController.instance.Play("click");
            }
        }
        // Finish is called only when the generator object is active and has not finished yet, so
        // it is never called twice.
        if (GenerateController.instance && GenerateController.instance.gameObject.activeSelf)
        {
            if (!GenerateController.instance.isFinish)
            {
                GenerateController.instance.Finish();
            }
        }
        if (PlayfabController.instance)
        {
            PlayfabController.instance.SaveDataToPlayfab();
        }
        win_Loading.SetActive(true);
        Time.timeScale = 1f;
    }

    public void Menu()
    {
        MenuStart();
        SceneManager.LoadScene("menu");
    }
    /// <summary>
    /// The first-lootbox flag defaults to true, so on a fresh install the roulette opens with its
    /// ad and close buttons hidden. Later the roulette opens only when an ad is ready; otherwise
    /// this goes straight to the menu.
    /// </summary>
    public void MenuOrRoulete()
    {
        if (ObscuredPrefs.GetBool("firtsLootBox", true))
        {
            win_Roulette.SetActive(true);
            UI_Roulette.instance.buttonAds.SetActive(false);
            UI_Roulette.instance.buttonClose.SetActive(false);
            if (AnalyticEvents.instance)
                AnalyticEvents.instance.Single_LootBox("show");
        }
        else
        {
            if (AdsManager.instance && AdsManager.instance.GetReadyAds())
            {
                win_Roulette.SetActive(true);
                if (AnalyticEvents.instance)
                    AnalyticEvents.instance.Single_LootBox("show");
            }
            else
            {
                MenuWithTryNextLevel();
            }
        }

    }

    //Ивент после финиша
    public void EndGame(bool finish)
    {
        // Locks the handbrake. A non-finish ending spawns an explosion at the car, which is
        // destroyed after 2 seconds, then hides the HUD and opens the result screen.
        if (AchievementSet.instance)
        {
            AchievementSet.instance.FistBlood();
        }
        RCC_CarControllerV3.instance.handbrakeInput = 1;
        if (!finish)
        {
            var explosion = Instantiate(exp, RCC_CarControllerV3.instance.gameObject.transform.position, new Quaternion());
            Destroy(explosion, 2f);
        }
            // Wrecks (finish false) spawn the explosion effect above. Only those, and only when
            // an ad is ready, get the checkpoint window.
            HUD.SetActive(false);
            result.SetActive(true);
        if (!finish && AdsManager.instance && AdsManager.instance.GetReadyAds())
        {
            btnX2.SetActive(true);
            textDoubled.SetActive(false);
            win_GoCheckPoint.SetActive(true);
            if (AdsManager.instance)
            {
                AdsManager.instance.ShowAds();
            }
        }
        else
        {
            textDoubled.SetActive(false);
            btnX2.SetActive(false);
            btnCheck.SetActive(false);
            win_GoCheckPoint.SetActive(false);
        }


        // Plays the open animation on every result window. btnX2 is then turned on again after
        // either branch above.
        OpenAnimResult(true);

        btnX2.SetActive(true);

        // Releases every on-screen control and zeroes gas and brake so a finger held down at the
        // end cannot keep driving the car.
        RCC_UIController[] touchControls = FindObjectsOfType<RCC_UIController>();
        for (int i = 0; i < touchControls.Length; i++)
        {
            touchControls[i].pressing = false;
            touchControls[i].input = 0f;
        }
        RCC_CarControllerV3.instance.gasInput = 0f;
        RCC_CarControllerV3.instance.brakeInput = 0f;
    }
    //Если нажали респавн
    public void Restart()
    {
        // Saves the result, then calls Generate or Restart on each level generator that exists.
        // Clearing endGame lets Update resume the HUD, and timeScale is reset in case the game was
        // paused.
        LevelController.instance.SaveResult();
        if (GenarationLevel.instance){
        GenarationLevel.instance.Generate();}
        if (GenerationOldLevel.instance)
        {
            GenerationOldLevel.instance.Generate();
        }
        if (GenerateController.instance)
        {
            GenerateController.instance.Restart();
        }

        endGame = false;
        Time.timeScale = 1f;

        HUD.SetActive(true);
        OpenAnimResult(false);
        result.SetActive(false);
        win_Roulette.SetActive(false);
        if (LevelController.instance)
        {
            LevelController.instance.RestartGame();
        }
    }

    //Респавн назад на чекопинт
    public void LastCP()
    {
        // Going back to a checkpoint is allowed only when ads are disabled or a rewarded video is
        // loaded; the car comes back at once, or once the rewarded ad has finished. Otherwise the
        // tap does nothing.
        if (ObscuredPrefs.GetBool("DisableAds", false))
        {
            LastCPRewarded();
        }
        else if (AdmobAdsController.instance.rewardBasedVideo.IsLoaded())
        {
            // LastCPRewarded removes itself from AdsFinished first, so one finished ad restores
            // the car once. When it is called directly on the DisableAds path, removing a handler
            // that was never added does nothing.
            AdsManager.instance.AdsFinished += LastCPRewarded;
            AdsManager.instance.RewardedAds();
        }
    }

    /// <summary>
    /// Follows the same regeneration and window steps as Restart, but does not save the result or
    /// touch timeScale, and ends with LevelController.LastCP instead of RestartGame.
    /// </summary>
    void LastCPRewarded()
    {
        AdsManager.instance.AdsFinished -= LastCPRewarded;
        if (GenarationLevel.instance){
        GenarationLevel.instance.Generate();}
        if (GenerationOldLevel.instance)
        {
            GenerationOldLevel.instance.Generate();
        }
        if (GenerateController.instance)
        {
            GenerateController.instance.Restart();
        }

        endGame = false;
            HUD.SetActive(true);
            OpenAnimResult(false);
            result.SetActive(false);
            win_Roulette.SetActive(false);
            LevelController.instance.LastCP();
    }

    /// <summary>
    /// Clears the Winch component's goWingh and can flags when a car exists, then shows the open
    /// button again and hides the close button.
    /// </summary>
    public void CloseWinch()
    {
        if (RCC_CarControllerV3.instance)
        {
            RCC_CarControllerV3.instance.GetComponent<Winch>().goWingh = false;
            RCC_CarControllerV3.instance.GetComponent<Winch>().can = false;
        }

        buttonWinch.SetActive(true);
        buttonWinchClose.SetActive(false);
    }
    /// <summary>
    /// Only sets the winch's can flag; the buttons are left as they are.
    /// </summary>
    public void Winch()
    {
        RCC_CarControllerV3.instance.GetComponent<Winch>().can = true;
    }

    //Вызывание ивента конца топлива
    bool endGame;
    /// <summary>
    /// Recomputed by Update every frame from whether fuel is below zero.
    /// </summary>
    public bool endFuel;
    /// <summary>
    /// Writes the same localized "endFuel" reason into both whyEnd texts, adds the car's fuelMax to
    /// the fuel task progress and checks for a record before calling EndGame. For example, a stored
    /// 150 plus a fuelMax of 60.7 truncates to 150 + 60 = 210.
    /// </summary>
    public void EndFuel(bool finish)
    {
        //НЕ ТРОГАТЬ

        whyEnd[0].text = SmartLocalization.Localisation.instance.GetText("endFuel");
        whyEnd[1].text = SmartLocalization.Localisation.instance.GetText("endFuel");

        int fuelTaskProgress = ObscuredPrefs.GetInt("fuelTaskprogress", 0) + (int)RCC_CarControllerV3.instance.fuelMax;
        ObscuredPrefs.SetInt("fuelTaskprogress", fuelTaskProgress);
        ObscuredPrefs.Save();

        if(AnalyticEvents.instance)
        AnalyticEvents.instance.Single_Location("endFuel", SceneManager.GetActiveScene().name);

        LevelController.instance.CheckRecord();

        EndGame(finish);
        endGame = true;
        RCC_UIController[] touchControls = FindObjectsOfType<RCC_UIController>();
        for (int i = 0; i < touchControls.Length; i++)
        {
            touchControls[i].pressing = false;
            touchControls[i].input = 0f;
        }
        RCC_CarControllerV3.instance.gasInput = 0f;
        RCC_CarControllerV3.instance.brakeInput = 0f;
    }

    //Геймплей
    public float timerFuelEnd = 2;
    /// <summary>
    /// Counts down once another script sets showFinishWin, then calls CloseFinishWindow a single
    /// time. This method does not refill it.
    /// </summary>
    public float timerFinishWindow = 3.5f;
    public bool showFinishWin;
    void Update()
    {

        if (block && timerBlock > 0)
        {
            timerBlock -= Time.deltaTime;
        }
        else if(block)
        {
            block = false;
            rewardedBlock.SetActive(false);
            // Playback starts only when the replay controller, the checkpoint controller, a
            // current checkpoint and its CheckPoint component all exist. The checkpoint's id
            // selects where playback starts.
            if (ReplayController.instance && CheckpointController.instance && CheckpointController.instance.curCheckPoint
                && CheckpointController.instance.curCheckPoint.gameObject.GetComponent<CheckPoint>())
            {
                ReplayController.instance.SetupPlayback(CheckpointController.instance.curCheckPoint.gameObject.GetComponent<CheckPoint>().id);
            }
        }

        // HUD updates skip bot cars, scenes with no car, and the time after the game has ended.
        if (RCC_CarControllerV3.instance && !RCC_CarControllerV3.instance.isBot && !endGame)
        {
            // The warning uses 20% of CarSettings.fuelMax: with a max of 100 it shows below 20 and
            // hides above 20, and a value of exactly 20 leaves it as it is.
            if (RCC_CarControllerV3.instance.fuel < CarSettings.instance.fuelMax * 0.2f & !lowFuel.activeInHierarchy)
            {
                lowFuel.SetActive(true);
            }
            if (RCC_CarControllerV3.instance.fuel > CarSettings.instance.fuelMax * 0.2f && lowFuel.activeInHierarchy)
            {
                lowFuel.SetActive(false);
            }
            // Straight-line distance from the respawn point, truncated to whole meters, not the
            // distance driven along the track.
            dist.text = ((int)Vector3.Distance(RCC_CarControllerV3.instance.gameObject.transform.position, LevelController.instance.resp.position)).ToString() + " m.";

            if (RCC_CarControllerV3.instance.fuel < 0)
            {
                endFuel = true;
            }
            else
            {
                endFuel = false;
            }

            // While the timer runs, gas and brake are forced to zero each frame. When it expires,
            // endFuel and the timer are reset before EndFuel(false) ends the run.
            if (endFuel && timerFuelEnd > 0)
            {
                timerFuelEnd -= Time.deltaTime;
                RCC_CarControllerV3.instance.gasInput = 0;
                RCC_CarControllerV3.instance.brakeInput = 0;
            }
            else if (endFuel && timerFuelEnd <= 0)
            {
                endFuel = false;
                timerFuelEnd = 2;
                EndFuel(false);
            }

            float fuelShown = 0;

            fuelShown = RCC_CarControllerV3.instance.fuel;
            if (RCC_CarControllerV3.instance.fuel < 0)
            {
                fuelShown = 0;
            }

            // Needle angle maps fuel linearly: a full tank gives -70 - 120 = -190 degrees and an
            // empty one -70, so the needle sweeps 120 degrees. fuelShown is clamped at 0 first so a
            // negative fuel value cannot push it past the empty mark.
            float fuelAngle = Mathf.LerpAngle(ArrowFuel.eulerAngles.z, -70 - 120 * (fuelShown / CarSettings.instance.fuelMax), (Time.deltaTime) * 5);
            ArrowFuel.eulerAngles = new Vector3(0f, 0f, fuelAngle);
            // The fill uses raw fuel with no easing: 30 of 60 gives 0.5 at once, while the needle
            // above moves there gradually.
            HUD_fuel.fillAmount = RCC_CarControllerV3.instance.fuel / CarSettings.instance.fuelMax;

            // Target angle is -360 - 260 * speed / 140: 0 gives -360, 70 gives -490, 140 gives
            // -620. A lerp factor of deltaTime * 5 closes about 8% of the gap per frame at 60 fps.
            float speedAngle = Mathf.LerpAngle(ArrowSpeed.eulerAngles.z, -360 - 260 * (RCC_CarControllerV3.instance.speed / 140), (Time.deltaTime) * 5);
            ArrowSpeed.eulerAngles = new Vector3(0f, 0f, speedAngle);

            // speedShown trails the real speed at a rate of deltaTime per frame, so the readout smooths
            // out jitter. CeilToInt makes any small positive speed show as at least 1.
            speedShown = Mathf.Lerp(speedShown, RCC_CarControllerV3.instance.speed, Time.deltaTime);
            HUD_speed.text = (Mathf.CeilToInt(speedShown)).ToString() + " km/h";
        }
        if (showFinishWin && timerFinishWindow >0)
        {
            timerFinishWindow -= Time.deltaTime;
        }
        else if(showFinishWin)
        {
            showFinishWin = false;
            CloseFinishWindow();
        }
    }
    float speedShown;
    public Slider sliderMusic, sliderSound;
    /// <summary>
    /// Loads the stored volumes, but a stored on/off flag of 0 forces that slider to 0 even when a
    /// non-zero volume was saved.
    /// </summary>
    public void SetupSliders()
    {

        sliderMusic.value = PlayerPrefs.GetFloat("MusicVal", 1);
        sliderSound.value = PlayerPrefs.GetFloat("SoundsVal", 1);
        if(PlayerPrefs.GetInt("Music", 1) ==0)
        {
            sliderMusic.value = 0;
        }
        if (PlayerPrefs.GetInt("Sounds", 1) == 0)
        {
            sliderSound.value = 0;
        }
    }
    /// <summary>
    /// Keeps the "Music" flag consistent with the slider (0 only at zero volume) so SetupSliders
    /// restores the same state. It then asks BGSoundControll to apply the new prefs.
    /// </summary>
    public void MusicChangeVal()
    {
        PlayerPrefs.SetFloat("MusicVal", sliderMusic.value);
        if (sliderMusic.value == 0)
        {
            PlayerPrefs.SetInt("Music", 0);
        }
        else
        {
            PlayerPrefs.SetInt("Music", 1);
        }
        PlayerPrefs.Save();
        BGSoundControll.instance.SetupVolume();
    }
    /// <summary>
    /// Same pattern as MusicChangeVal for the "SoundsVal" volume and "Sounds" flag.
    /// </summary>
    public void SoundChangeVal()
    {
        PlayerPrefs.SetFloat("SoundsVal", sliderSound.value);
        if (sliderSound.value == 0)
        {
            PlayerPrefs.SetInt("Sounds", 0);
        }
        else
        {
            PlayerPrefs.SetInt("Sounds", 1);
        }
        PlayerPrefs.Save();
        BGSoundControll.instance.SetupVolume();
    }
}
