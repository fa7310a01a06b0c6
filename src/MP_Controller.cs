/*
 * Runs one two-player Photon race from a singleton that survives scene loads, moving through
 * MP_State by way of SetState. Loading the map scene leads to WaitPlayer. On the master client, a
 * bot timer there spawns a bot car if nobody joins. The countdown then goes to Game, and a finish
 * or the finish timer leads to GameOver, which shows places and credits the reward. Update
 * advances the bot, countdown and finish timers from per-frame flags. The public handlers take a
 * Photon view ID and act on the local car when it equals car_my_viewID, and on the enemy car for
 * any other ID.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The states in normal race order; WaitPlayer can also be re-entered from StartTimer when the
/// other player leaves.
/// </summary>
public enum MP_State { Connect, WaitPlayer, StartTimer, Game, GameOver }

public class MP_Controller : MonoBehaviour
{
    /// <summary>
    /// Start destroys any earlier instance's GameObject and takes its place, so the newest
    /// controller wins.
    /// </summary>
    public static MP_Controller instance;

    public MP_Connect mp_Connect;
    public MP_Events mp_Events;

    public MP_State state;

    /// <summary>
    /// When set, Start goes straight to the Connect state.
    /// </summary>
    public bool isForce_StartMP = false;
    /// <summary>
    /// When set, loading the scene named "transition" restarts the connection instead of waiting
    /// for the map.
    /// </summary>
    public bool isGoToNewRace = false;
    /// <summary>
    /// When set, WaitPlayer starts the bot timer already full, so the master spawns a bot on the
    /// next Update if still alone.
    /// </summary>
    public bool isDontWaitBot = false;
    /// <summary>
    /// When set, the countdown starts at 4 instead of startTimer_max.
    /// </summary>
    public bool isDontWaitStart = false;

    /// <summary>
    /// Photon prefab name for the local car; an empty string makes SpawnMyCar use the displayName
    /// of PlayerInfo.currentCar_MP.
    /// </summary>
    public string car;
    public GameObject car_my;
    public MP_Car car_my_mp;
    /// <summary>
    /// Kept so incoming view IDs can be told apart: equal means the local car, anything else means
    /// the enemy.
    /// </summary>
    public int car_my_viewID;
    public GameObject car_enemy;
    public MP_Car car_enemy_mp;

    /// <summary>
    /// Local, non-networked car shown on the waiting screen; see SpawnMyCarForWait.
    /// </summary>
    public GameObject car_my_Wait;
    public MP_Car car_my_mp_Wait;

    /// <summary>
    /// Counts up in seconds to timerSpawnBot_max; with the default 30, a master alone in the room
    /// for about 30 seconds spawns a bot.
    /// </summary>
    public bool isTimerSpawnBot = false;
    public float timerSpawnBot_curr;
    public float timerSpawnBot_max = 30;

    public bool isStartTimer = false;
    /// <summary>
    /// Counts down in seconds from startTimer_max, or from 4, to zero, then the race starts.
    /// </summary>
    public float startTimer_curr;
    public float startTimer_max = 10;

    public bool isFinishTimer = false;
    /// <summary>
    /// Counts up after the opponent finished first; at finishTimer_max (default 20 s) the race ends
    /// for the local player too.
    /// </summary>
    public float finishTimer_curr;
    public float finishTimer_max = 20;

    /// <summary>
    /// Reset to true when Game starts and set false when the opponent finishes while the local car
    /// has not.
    /// </summary>
    public bool isWin = true;

    /// <summary>
    /// Base rewards; SetReward raises them by the driver's change_Reward and does not modify these
    /// fields.
    /// </summary>
    public int reward_Money_Loose = 500;
    public int reward_Gold_Loose = 10;
    public int reward_Money_Win = 1000;
    public int reward_Gold_Win = 50;

    public string enemy_setupCar;

    public bool isTestRich = false;

    public GameObject driver_My;
    public GameObject driver_Enemy;
    public GameObject driver_Wait;

    /// <summary>
    /// Written to each driver's Animator "AnimationID" every frame in Update.
    /// </summary>
    public int animation_My = 0;
    public int animation_Enemy = 0;

    public bool isGiveCraft = false;

    private void Awake()
    {

    }

    private void Start()
    {
        if (MP_Controller.instance != null)
        {
            Destroy(MP_Controller.instance.gameObject);
        }
        MP_Controller.instance = this;

        // Both calls keep the controller alive across scene loads, which OnSceneLoaded needs to
        // catch the map scene.
        DontDestroyOnLoad(this.gameObject);
        DontDestroyOnLoad(this);

        // This subscription is removed in OnDestroy. OnSceneLoaded and OnConnectedAndReady still
        // check whether this object was destroyed before doing anything.
        SceneManager.sceneLoaded += OnSceneLoaded;

        if (isForce_StartMP)
        {
            SetState(MP_State.Connect);
        }

        // Gives the countdown a full starting value before any StartTimer; Update also reads it
        // for the kinematic check.
        startTimer_curr = startTimer_max;
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void Update()
    {
        // Re-applied every frame, so a new value in animation_My reaches the Animator without
        // further calls.
        if (driver_My)
        {
            driver_My.GetComponent<Animator>().SetInteger("AnimationID", animation_My);
        }

        if (driver_Enemy)
        {
            driver_Enemy.GetComponent<Animator>().SetInteger("AnimationID", animation_Enemy);
        }

        
        // The flag is cleared before the player count is checked, so the bot check runs once per
        // wait, whether or not a bot is spawned.
        if (isTimerSpawnBot == true)
        {
            if (timerSpawnBot_curr < timerSpawnBot_max)
            {
                timerSpawnBot_curr += Time.deltaTime;
            }
            else
            {
                isTimerSpawnBot = false;

                // PhotonNetwork.room must be non-null here, which holds while the master is
                // waiting in a room.
                if (PhotonNetwork.room.PlayerCount == 1)
                {
                    SpawnBot();
                }    
            }
        }


        if (isStartTimer == true)
        {
            if (startTimer_curr > 0)
            {
                startTimer_curr -= Time.deltaTime;
            }
            else
            {
                // In the frame the countdown reaches zero or below, the state changes to Game; the
                // UI lines below still run in that frame.
                Debug.Log("Таймер отсчета кончился, переходим к игре");
                isStartTimer = false;

                SetState(MP_State.Game);
            }

            MP_UI.instance.txt_lobby_timer.text = string.Empty + Mathf.RoundToInt(startTimer_curr);

            // Above 4 seconds, drivers that were hidden are shown again each frame.
            if (startTimer_curr > 4)
            {
                if (driver_My && driver_My.activeSelf == false)
                {
                    driver_My.SetActive(true);
                }

                if (driver_Enemy && driver_Enemy.activeSelf == false)
                {
                    driver_Enemy.SetActive(true);
                }
            }


            // The rounded value stays 3 for many frames, from about 3.5 down to 2.5 s. The window
            // opens on each of them, and DestroyDrivers finds nothing left after the first.
            if (Mathf.RoundToInt(startTimer_curr) == 3)
            {
                MP_UI.instance.openWindow("Timer");

                DestroyDrivers();
            }


            MP_UI.instance.ViewTimer(Mathf.RoundToInt(startTimer_curr));
        }


        // Only runs after the opponent crossed the finish first. SetState comes before Finish, so
        // the result screen is built with isWin already false.
        if (isFinishTimer == true)
        {
            if (finishTimer_curr < finishTimer_max)
            {
                finishTimer_curr += Time.deltaTime;
            }
            else
            {
                isFinishTimer = false;
                SetState(MP_State.GameOver);
                car_my_mp.Finish();
            }
        }
         



        // This overwrites isKinematic every frame, so any kinematic setting made elsewhere on
        // car_my lasts only until the next Update.
        if (car_my && car_my.GetComponent<Rigidbody>())
        {
            car_my.GetComponent<Rigidbody>().isKinematic = startTimer_curr > 13f;
        }
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (this && this.gameObject)
        {
            // With isGoToNewRace set, the transition scene triggers a fresh connection, and the
            // map-name check is skipped for it.
            if (isGoToNewRace == true)
            {
                if (scene.name == "transition")
                {
                    SetState(MP_State.Connect);
                    return;
                }
            }

            // The map scene name comes from mp_Connect; the Photon readiness check runs one second
            // after the load.
            if (scene.name == mp_Connect.map)
            {
                Invoke("OnConnectedAndReady", 1);
            }
        }



        
    }

    public void OnConnectedAndReady()
    {
        if (this && this.gameObject)
        {
            // If Photon is not ready at that moment nothing happens, and nothing here retries.
            if (PhotonNetwork.connectedAndReady == true)
            {
                Debug.Log("Присоединились к фотону и загрузили карту");

                SetState(MP_State.WaitPlayer);

                // Only the joining client spawns here; in this file the master spawns its own car
                // from SpawnBot.
                if (PhotonNetwork.isMasterClient == false)
                {
                    Debug.Log("Присоединились как второй игрок, знаит сразу спавним свою машину");
                    SpawnMyCar();
                }
            }
        }
    }

    public void SpawnMyCar()
    {
        // Removes the previous networked car so a repeated call leaves one local car in the room.
        if (car_my != null)
        {
            PhotonNetwork.Destroy(car_my);
        }

        Debug.Log("SpawnMyCar");

        CarData carData = null;
        CarInfo carInfo = null;
        if (car != string.Empty)
        {
            carData = AllData.Instance.GetCar(car);
            carInfo = PlayerInfo.GetCarProgress(car, true);
            // PhotonNetwork.Instantiate creates the car by prefab name for all clients in group 0,
            // owned by this client.
            car_my = PhotonNetwork.Instantiate(car, MP_Scene.instance.respawn_my.position, MP_Scene.instance.respawn_my.rotation, 0);
            car_my.GetComponent<Rigidbody>().isKinematic = true;
        }
        else
        {
                
            carData = AllData.Instance.GetCar(PlayerInfo.currentCar_MP);
            carInfo = PlayerInfo.GetCarProgress(carData.displayName, true);
            car_my = PhotonNetwork.Instantiate(carData.displayName, MP_Scene.instance.respawn_my.position, MP_Scene.instance.respawn_my.rotation, 0);
            car_my.GetComponent<Rigidbody>().isKinematic = true;
           
        }

        if (car_my && car_my.GetComponent<Rigidbody>())
        {
            car_my.GetComponent<Rigidbody>().isKinematic = true;
        }
        Invoke("SetKinematicMy", 0.5f);

        // Upgrade levels above the configured maximum are cut down to it. For example, engine 7
        // with maxLevel 5 becomes 5, while lower values stay as they are.
        if (carInfo.engine >= AllData.Instance.upgradeEngine.maxLevel)
        {
            carInfo.engine = AllData.Instance.upgradeEngine.maxLevel;
        }
        if (carInfo.speed >= AllData.Instance.upgradeSpeed.maxLevel)
        {
            carInfo.speed = AllData.Instance.upgradeSpeed.maxLevel;
        }
        if (carInfo.nitro >= AllData.Instance.upgradeNitro.maxLevel)
        {
            carInfo.nitro = AllData.Instance.upgradeNitro.maxLevel;
        }


        // Stored so the handlers below can recognise events about this car.
        car_my_viewID = car_my.GetComponent<PhotonView>().viewID;
        car_my_mp = car_my.GetComponent<MP_Car>();
        // The car is marked as the local player and given its data and checkpoint before SetupCar,
        // nitro init and controller setup run on it.
        car_my_mp.SetupAsPlayer();
        car_my_mp.checkPoint = MP_Scene.instance.respawn_my;
        car_my_mp.carData = carData;
        car_my_mp.carInfo = carInfo;
        car_my_mp.SetupCar(string.Empty, false);
        car_my_mp.mp_Nitro.Init();


        car_my_mp.car_Controller.SetupFromMPData(car_my_mp);

        CameraController.instance.car = car_my.transform;
        CameraController.instance.Set();

        // Only the joining client reports readiness; the master's car comes from SpawnBot in this
        // file.
        if (PhotonNetwork.isMasterClient == false)
        {
            Debug.Log("Заспавнили свою машину и если мы второй игрок, то передаем первому, что мы готовы");
            mp_Events.Send_Ready();
        }

        // Car setup is sent after 0.25 s and driver setup after 0.5 s, so car data goes out before
        // driver data.
        Invoke("Invoke_Send_SetupCar", 0.25f);
        Invoke("Invoke_Send_SetupDriver", 0.5f);
    }

    /// <summary>
    /// Builds a purely local preview car with Unity's Instantiate, so it is not shared with other
    /// clients.
    /// </summary>
    public void SpawnMyCarForWait()
    {
        if (car_my_Wait != null)
        {
            Destroy(car_my_Wait);
        }

        Debug.Log("SpawnMyCar");

        CarData carData = null;
        CarInfo carInfo = null;

            carData = AllData.Instance.GetCar(PlayerInfo.currentCar_MP);
            carInfo = PlayerInfo.GetCarProgress(carData.displayName, true);


        // Resources.Load gives null for an unknown name; the method then returns early, and any
        // previous wait car has already been destroyed.
        GameObject carPrefab = Resources.Load(carData.displayName) as GameObject;
        if (carPrefab != null)
        {
            car_my_Wait = Instantiate(carPrefab, MP_Scene.instance.respawn_my.position, MP_Scene.instance.respawn_my.rotation);
        }
        
        
        if (car_my_Wait == null)
        {
            return;
        }

        // Same cap as in SpawnMyCar: any level at or above the maximum is set to the maximum.
        if (carInfo.engine >= AllData.Instance.upgradeEngine.maxLevel)
        {
            carInfo.engine = AllData.Instance.upgradeEngine.maxLevel;
        }
        if (carInfo.speed >= AllData.Instance.upgradeSpeed.maxLevel)
        {
            carInfo.speed = AllData.Instance.upgradeSpeed.maxLevel;
        }
        if (carInfo.nitro >= AllData.Instance.upgradeNitro.maxLevel)
        {
            carInfo.nitro = AllData.Instance.upgradeNitro.maxLevel;
        }


        car_my_mp_Wait = car_my_Wait.GetComponent<MP_Car>();
        car_my_mp_Wait.SetupAsPlayer();
        car_my_mp_Wait.checkPoint = MP_Scene.instance.respawn_my;
        car_my_mp_Wait.carData = carData;
        car_my_mp_Wait.carInfo = carInfo;
        car_my_mp_Wait.SetupCar(string.Empty, false);
        car_my_mp_Wait.mp_Nitro.Init();

        car_my_mp_Wait.car_Controller.SetupFromMPData(car_my_mp_Wait);

        CameraController.instance.car = car_my_Wait.transform;

        // Freezes the preview car's rigidbody 1.5 s after it appears.
        Invoke("SetKinematicMy", 1.5f);
    }

    void Invoke_Send_SetupCar()
    {
        // CancelInvoke drops every other pending call of this method. Two SpawnMyCar calls within
        // 0.25 s therefore send the setup only once.
        CancelInvoke("Invoke_Send_SetupCar");
        mp_Events.Send_SetupCar();
    }

    void Invoke_Send_SetupDriver()
    {
        CancelInvoke("Invoke_Send_SetupDriver");
        // The Photon player ID is sent as text; SetupDriver parses it back to decide whether the
        // data is for the local or the enemy driver.
        mp_Events.Send_SetupDriver(PhotonNetwork.player.ID.ToString(), PlayerInfo.GetDriverCurrent().driverName, PlayerInfo.GetAnimationCurrent().animationName, PlayerInfo.GetAvatarCurrent().avatarName,
            PlayfabController.instance.displayName, PlayerInfo.GetEmojiCurrent().emojiName);
    }


    void SetKinematicMy()
    {
        if (car_my_Wait)
        {
            car_my_Wait.GetComponent<Rigidbody>().isKinematic = true;
        }
    }

    void SetKinematicFalseMy()
    {
        if (car_my_Wait)
        {
            car_my_Wait.GetComponent<Rigidbody>().isKinematic = false;
        }
    }

    /// <summary>
    /// Reached only from the bot timer in Update, which runs on the master, while the room holds a
    /// single player.
    /// </summary>
    void SpawnBot()
    {
        Debug.Log("SpawnBot");

        string botCar = AllData.Instance.GetCarRandom().displayName;

        // The bot car is a networked object owned by this client, which later lets this client
        // report its falls.
        car_enemy = PhotonNetwork.Instantiate(botCar, MP_Scene.instance.respawn_enemy.position, MP_Scene.instance.respawn_enemy.rotation, 0);

        // Turns off the car controller component on the bot car.
        car_enemy.GetComponent<RCC_CarControllerV3>().enabled = false;


        car_enemy_mp = car_enemy.GetComponent<MP_Car>();
        car_enemy_mp.SetupAsBot(botCar);
        car_enemy_mp.checkPoint = MP_Scene.instance.respawn_enemy;

        // The master spawns its own car only here, and then starts the shared countdown.
        SpawnMyCar();
        mp_Events.Send_StartTimer();
        Invoke("SetKinematicEnemy", 0.5f);

        // The bot's driver is sent with a fixed ID rather than this player's ID, so each
        // SetupDriver call on it takes the enemy branch.
        mp_Events.Send_SetupDriver("9999999", AllData.Instance.GetDriverRandom().displayName, AllData.Instance.GetAnimationRandom().displayName, AllData.Instance.GetAvatarRandom().displayName, PlayerInfo.GetRandomUsername(),
            AllData.Instance.GetEmojiRandom().displayName);
    }

    void SetKinematicEnemy()
    {
        if (car_enemy)
        {
            car_enemy.GetComponent<Rigidbody>().isKinematic = true;
        }
    }

    /// <summary>
    /// Photon callback on a join: stops the bot timer and removes the waiting-screen car, driver
    /// and camera.
    /// </summary>
    void OnPhotonPlayerConnected(PhotonPlayer other)
    {
        Debug.Log("Другой игрок присоединился!");

        isTimerSpawnBot = false;
        DisableWaitState();
    }

    /// <summary>
    /// Only a leave before the race starts sends the game back to waiting; during Game or GameOver
    /// nothing changes.
    /// </summary>
    void OnPhotonPlayerDisconnected(PhotonPlayer other)
    {
        Debug.Log("Другой игрок отсоединился!");

        if (state == MP_State.WaitPlayer || state == MP_State.StartTimer)
        {
            SetState(MP_State.WaitPlayer);
        }
    }

    public void SetState(MP_State state_)
    {
        Debug.Log("SetState: " + state_);

        // A second StartTimer while the countdown runs is ignored so it does not reset. Every
        // other call, even for the current state, re-runs that state's setup.
        if (state == MP_State.StartTimer
            && state_ == MP_State.StartTimer
            && isStartTimer == true)
        {
            Debug.Log("SetState return");
            return;
        }

        this.state = state_;

        switch (this.state)
        {
            case MP_State.Connect:

                mp_Connect.StartMP();

                break;

            case MP_State.WaitPlayer:

                isStartTimer = false; //на случай, если мы отключились, то отключаем таймер тоже

                if (driver_My)
                {
                    driver_My.SetActive(false);
                }

                if (driver_Enemy)
                {
                    driver_Enemy.SetActive(false);
                }

                // Only the master counts toward a bot; other clients just show the wait window.
                if (PhotonNetwork.isMasterClient == true)
                {
                    if (isDontWaitBot == true)
                    {
                        timerSpawnBot_curr = timerSpawnBot_max;
                    }
                    else
                    {
                        // Each wait starts the full bot delay again.
                        timerSpawnBot_curr = 0;
                    }

                    isTimerSpawnBot = true;
                }

                MP_UI.instance.openWindow("Wait");
                break;

            case MP_State.StartTimer:

                // With 4 s the drivers are still shown briefly, and the countdown still passes the
                // 3-second timer window in Update.
                if (isDontWaitStart == true)
                {
                    startTimer_curr = 4;
                }
                else
                {
                    startTimer_curr = startTimer_max;
                }

                isStartTimer = true;

                // The master hides and closes the room once the countdown starts, so no third
                // player can join.
                if (PhotonNetwork.isMasterClient == true)
                {
                    PhotonNetwork.room.IsVisible = false;
                    PhotonNetwork.room.IsOpen = false;
                }
                

                MP_UI.instance.openWindow("Lobby");


                if (driver_My)
                {
                    driver_My.SetActive(true);
                }

                if (driver_Enemy)
                {
                    driver_Enemy.SetActive(true);
                }

                break;

            case MP_State.Game:

                // Each race starts as a win until the opponent finishes first.
                isWin = true;

                // Both car_my_mp and car_enemy_mp must already be set when the race starts.
                car_my_mp.ToGame();
                car_enemy_mp.ToGame();

                MP_UI.instance.openWindow("HUD");


                if (AnalyticEvents.instance)
                {
                    AnalyticEvents.instance.MP_LevelBeginRace();
                }
                break;

            case MP_State.GameOver:

                // Stops a running finish timer, so finishing before it ends does not trigger a
                // second GameOver.
                isFinishTimer = false;


                Debug.Log("Конец гонки!");

                if (AchievementSet.instance)
                {
                    AchievementSet.instance.FistFightMP();
                }

                if (isWin == true)
                {
                    Debug.Log("Мы выиграли!");
                    MP_UI.instance.txt_result_placeMy.text = "1";
                    MP_UI.instance.txt_result_placeEnemy.text = "2";

                    // Setting a Transform's parent places it as the last child. Moving the enemy
                    // row out and back puts it at the bottom of listPlace, below the winner.
                    MP_UI.instance.txt_result_placeEnemy.transform.parent.parent = MP_UI.instance.listPlace.parent;
                    MP_UI.instance.txt_result_placeEnemy.transform.parent.parent = MP_UI.instance.listPlace;

                    if (AnalyticEvents.instance)
                    {
                        AnalyticEvents.instance.MP_Result("1");
                    }
                }
                else
                {
                    Debug.Log("Мы проиграли!");
                    MP_UI.instance.txt_result_placeMy.text = "2";
                    MP_UI.instance.txt_result_placeEnemy.text = "1";

                    // Same move as above for the local row, so the loser is listed last.
                    MP_UI.instance.txt_result_placeMy.transform.parent.parent = MP_UI.instance.listPlace.parent;
                    MP_UI.instance.txt_result_placeMy.transform.parent.parent = MP_UI.instance.listPlace;

                    if (AnalyticEvents.instance)
                    {
                        AnalyticEvents.instance.MP_Result("2");
                    }
                }

                // The reward is credited before the result window opens; the save to Playfab
                // follows.
                SetReward();

                MP_UI.instance.openWindow("Result");

                PlayfabController.instance.SaveDataToPlayfab();
                break;
        }
    }

    public void SetAD()
    {
        // Removing before adding keeps a single subscription even if SetAD is called again before
        // the ad ends.
        AdsManager.instance.AdsFinished -= SetReward;
        AdsManager.instance.AdsFinished += SetReward;
        AdsManager.instance.RewardedAds();
    }

    /// <summary>
    /// Reward amounts are raised by the driver's change_Reward. A change_Reward of 0.5 turns 1000
    /// into 1500. The fields keep the base amounts, so a second call after a rewarded ad credits
    /// the same raised reward again.
    /// </summary>
    public void SetReward()
    {
        // Unsubscribing here makes each ad credit the reward only once.
        AdsManager.instance.AdsFinished -= SetReward;

        // For a change_Reward of 0.5, gold on a win is 50 + 25 = 75. A change_Reward of 0.25 on
        // the loss gold gives 10 + RoundToInt(2.5), which is 10 + 2 since Unity rounds halves to
        // even.
        int money_Win = reward_Money_Win + Mathf.RoundToInt(reward_Money_Win * car_my_mp.driverData.change_Reward);
        int gold_Win = reward_Gold_Win + Mathf.RoundToInt(reward_Gold_Win * car_my_mp.driverData.change_Reward);

        int money_Loose = reward_Money_Loose + Mathf.RoundToInt(reward_Money_Loose * car_my_mp.driverData.change_Reward);
        int gold_Loose = reward_Gold_Loose + Mathf.RoundToInt(reward_Gold_Loose * car_my_mp.driverData.change_Reward);




        if (isWin == true)
        {
            Debug.Log("Начисляем награду за победу!");

            MP_UI.instance.txt_result_rewardMoney.text = string.Empty + money_Win;
            MP_UI.instance.txt_result_rewardGold.text = string.Empty + gold_Win;

            PlayerInfo.SetCurrency(Currency.Money, true, money_Win);
            PlayerInfo.SetCurrency(Currency.Gold, true, gold_Win);
        }
        else
        {
            Debug.Log("Начисляем награду за поражение!");

            MP_UI.instance.txt_result_rewardMoney.text = string.Empty + money_Loose;
            MP_UI.instance.txt_result_rewardGold.text = string.Empty + gold_Loose;

            PlayerInfo.SetCurrency(Currency.Money, true, money_Loose);
            PlayerInfo.SetCurrency(Currency.Gold, true, gold_Loose);
        }

        // Sent on every call, including the first credit at GameOver, not only after an ad.
        if (AnalyticEvents.instance)
        {
            AnalyticEvents.instance.MP_x2();
        }
    }

    public void BangPlayer(int viewID, string objID = "")
    {
        // Any view ID other than the local car's goes to the enemy car.
        if (viewID == car_my_viewID)
        {
            Debug.Log("Мы взорвались");
            car_my_mp.Bang();
        }
        else
        {
            Debug.Log("Соперник взорвался");
            car_enemy_mp.Bang();
        }

        // An empty objID means no scene object is destroyed, only the car.
        if (objID != string.Empty)
        {
            MP_Scene.instance.BangObj(viewID == car_my_viewID, objID);
        }
    }

    public void PassCheckpoint(int viewID, string checkpointID)
    {
        // The checkpoint ID must resolve, as its result is used without a null check.
        MP_Checkpoint mp_Checkpoint = MP_Scene.instance.GetCheckpoint(checkpointID);

        // The local finish ends the race at once with isWin unchanged. An enemy finish first sets
        // a loss and starts the finish timer unless the local car is already done.
        if (mp_Checkpoint.isFinish == true)
        {
            if (viewID == car_my_viewID)
            {
                Debug.Log("Мы доехали до финиша");
                car_my_mp.Finish();

                SetState(MP_State.GameOver);
            }
            else
            {
                Debug.Log("Соперник доехал до финиша");
                car_enemy_mp.Finish();

                if (car_my_mp.isFinish == false)
                {
                    isWin = false;
                    isFinishTimer = true;
                    finishTimer_curr = 0;
                }
            }
        }
        else if (mp_Checkpoint.isFall == true)
        {
            // A fall is broadcast only for a car this client owns that has not finished, so each
            // car's fall is reported by one client.
            if (viewID == car_my_viewID)
            {
                if (car_my_mp.isFinish == false)
                {
                    Debug.Log("Мы упали в пропасть");
                    mp_Events.Send_Bang(car_my.GetComponent<PhotonView>().viewID.ToString());
                }
            }
            else
            {
                Debug.Log("Соперник упал в пропасть");

                // Ownership of the enemy car holds for the bot spawned by the master, so only the
                // master reports the bot's fall.
                if (car_enemy.GetComponent<PhotonView>().isMine == true && car_enemy_mp.isFinish == false)
                {
                    mp_Events.Send_Bang(car_enemy.GetComponent<PhotonView>().viewID.ToString());
                }
            }
        }
        else
        {
            if (viewID == car_my_viewID)
            {
                Debug.Log("Мы прошли чекпоинт");
            }
            else
            {
                Debug.Log("Соперник прошел чекпоинт");
            }
        }
    }

    /// <summary>
    /// Only logs which car finished; the race result is decided in PassCheckpoint.
    /// </summary>
    public void FinishPlayer(int viewID)
    {
        if (viewID == car_my_viewID)
        {
            Debug.Log("Финишировали мы");
        }
        else
        {
            Debug.Log("Финишировал соперник");
        }
    }

    /// <summary>
    /// Only switches the nitro visuals on the car matched by view ID.
    /// </summary>
    public void NitroPlayer(int viewID, bool isView)
    {
        if (viewID == car_my_viewID)
        {
            if (isView == true)
            {
                Debug.Log("Включаем у себя нитро");
                car_my_mp.mp_Nitro.ViewNitro(true);
            }
            else
            {
                Debug.Log("Выключаем у себя нитро");
                car_my_mp.mp_Nitro.ViewNitro(false);
            }
        }
        else
        {
            if (isView == true)
            {
                Debug.Log("Включаем у соперника нитро");
                car_enemy_mp.mp_Nitro.ViewNitro(true);
            }
            else
            {
                Debug.Log("Выключаем у соперника нитро");
                car_enemy_mp.mp_Nitro.ViewNitro(false);
            }
        }
    }

    /// <summary>
    /// Shows the given smile on the car matched by view ID; smileID is passed on as is.
    /// </summary>
    public void SmilePlayer(int viewID, string smileID)
    {
        if (viewID == car_my_viewID)
        {
            Debug.Log("Включаем у себя смайл " + smileID);
            car_my_mp.mp_Smiles.ViewSmile(smileID);
        }
        else
        {
            Debug.Log("Включаем у соперника смайл " + smileID);
            car_enemy_mp.mp_Smiles.ViewSmile(smileID);
        }
    }

    /// <summary>
    /// int.Parse throws on a non-numeric playerID. Any value other than this client's Photon ID is
    /// treated as the enemy.
    /// </summary>
    public void SetupDriver(string playerID, string driverID, string animationID, string avatarID, string username, string emojis, bool isDisable = true)
    {
        if (int.Parse(playerID) == PhotonNetwork.player.ID)
        {
            if (driver_My)
            {
                Destroy(driver_My);
            }

            DriverData driverData = AllData.Instance.GetDriver(driverID);
            EmojiData emojiData = AllData.Instance.GetEmoji(emojis);

            driver_My = Instantiate(driverData.prefab, MP_Scene.instance.respawn_Driver_My.position, MP_Scene.instance.respawn_Driver_My.rotation);

            // By default the new driver starts hidden; StartTimer and the countdown in Update show
            // it later.
            if (isDisable == true)
            {
                driver_My.SetActive(false);
            }

            // Without a spawned car, animation_My keeps its old value and the car gets no driver
            // or emoji setup; the UI below still updates.
            if (car_my_mp)
            {
                animation_My = AllData.Instance.GetAnimation(animationID).AnimationID;
                Debug.Log("Устанавливаем водителя " + driverID + " и анимацию " + animation_My + " для игрока " + playerID);
                driver_My.GetComponent<Animator>().SetInteger("AnimationID", animation_My);

                car_my_mp.SetupDriver(driverData);

                car_my_mp.SetupEmojis(emojiData);
            }

            MP_UI.instance.avatar_My.sprite = AllData.Instance.GetAvatar(avatarID).icon;
            MP_UI.instance.username_My.text = username;
            MP_UI.instance.SetKitEmojis(emojiData, false, true, false);
        }
        else
        {
            if (driver_Enemy)
            {
                Destroy(driver_Enemy);
            }

            DriverData driverData = AllData.Instance.GetDriver(driverID);
            EmojiData emojiData = AllData.Instance.GetEmoji(emojis);

            driver_Enemy = Instantiate(driverData.prefab, MP_Scene.instance.respawn_Driver_Enemy.position, MP_Scene.instance.respawn_Driver_Enemy.rotation);

            if (isDisable == true)
            {
                driver_Enemy.SetActive(false);
            }

            // Same rule for the enemy: the animation and car setup wait for car_enemy_mp, but the
            // avatar and name are always set.
            if (car_enemy_mp)
            {
                animation_Enemy = AllData.Instance.GetAnimation(animationID).AnimationID;
                Debug.Log("Устанавливаем водителя " + driverID + " и анимацию " + animation_Enemy + " для игрока " + playerID);
                driver_Enemy.GetComponent<Animator>().SetInteger("AnimationID", animation_Enemy);

                car_enemy_mp.SetupDriver(driverData);

                car_enemy_mp.SetupEmojis(emojiData);
            }

            MP_UI.instance.avatar_Enemy.sprite = AllData.Instance.GetAvatar(avatarID).icon;
            MP_UI.instance.username_Enemy.text = username;
            MP_UI.instance.SetKitEmojis(AllData.Instance.GetEmoji(emojis), false, false, true);
        }
    }

    /// <summary>
    /// Called from the countdown when the timer window opens; the drivers are not rebuilt
    /// afterwards in this file.
    /// </summary>
    void DestroyDrivers()
    {
        if (driver_My)
        {
            Destroy(driver_My);
        }

        if (driver_Enemy)
        {
            Destroy(driver_Enemy);
        }
    }

    /// <summary>
    /// Shows the local car and current driver on the waiting screen with the wait camera;
    /// DisableWaitState undoes it when another player joins.
    /// </summary>
    public void EnableWaitState()
    {
        SpawnMyCarForWait();

        driver_Wait = Instantiate(PlayerInfo.GetDriverCurrent().driverData.prefab, MP_Scene.instance.respawn_Driver_Wait.position, MP_Scene.instance.respawn_Driver_Wait.rotation);
        driver_Wait.GetComponent<Animator>().SetInteger("AnimationID", PlayerInfo.GetAnimationCurrent().animationData.AnimationID);

        // Only the driver root and its direct children move to layer 0; deeper descendants keep
        // their layers.
        driver_Wait.layer = 0;
        for (int i = 0; i < driver_Wait.transform.childCount; i++)
        {
            driver_Wait.transform.GetChild(i).gameObject.layer = 0;
        }

        MP_Scene.instance.go_Cam.SetActive(false);
        MP_Scene.instance.go_Cam_Lobby.SetActive(false);
        MP_Scene.instance.go_Cam_Wait.SetActive(true);
    }

    /// <summary>
    /// Reverses EnableWaitState: removes the preview car and driver and switches back to the game
    /// and lobby cameras.
    /// </summary>
    public void DisableWaitState()
    {
        Destroy(car_my_Wait);
        Destroy(driver_Wait);

        MP_Scene.instance.go_Cam.SetActive(true);
        MP_Scene.instance.go_Cam_Lobby.SetActive(true);
        MP_Scene.instance.go_Cam_Wait.SetActive(false);
    }
}
