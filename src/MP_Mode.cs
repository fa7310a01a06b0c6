/*
 * Runs a two-player online race over Photon, from waiting for an opponent through a countdown, the
 * race and the results, with a bot standing in when nobody joins. The master client owns the wait
 * and countdown timers in Update and broadcasts timer ticks and the start signal as events. Every
 * client, the sender included, receives each event in OnEventHandler and moves through
 * setGameState from there. Finishes, time-outs and rematch requests also go out as events, so each
 * client builds its result screen and pays its own reward from the same messages.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using SmartLocalization;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;

/// <summary>
/// The race phases in order: the master waits for an opponent, a countdown runs, the race runs, and
/// the results follow. setGameState switches on the first three.
/// </summary>
public enum GameState : int
{
    WaitPlayer,
    WaitTimer,
    Race,
    Result
}

public class MP_Mode : MonoBehaviour
{

    public static MP_Mode instance;

    // отступ по Z для респавна
    public float posZ;

    // состояние гонки
    public GameState gameState;

    // евенты
    private const byte eventCode_playerState = 1;
    /// <summary>
    /// Event codes are shared across the network, so every client must use the same byte for the
    /// same message.
    /// </summary>
    private const byte eventCode_gameState = 2;
    private const byte eventCode_timer = 3;
    private const byte eventCode_playerAction = 4;
    private const byte eventCode_restart = 5;
    private const byte eventCode_finish = 6;
    /// <summary>
    /// Receivers All delivers an event back to its sender as well. The sender's own OnEventHandler
    /// therefore reacts to it, for example to its own finish or start signal.
    /// </summary>
    private RaiseEventOptions eventOptions;
    /// <summary>
    /// Reaches only the other clients. It is used for the rematch request so that the requester
    /// does not show its own prompt.
    /// </summary>
    private RaiseEventOptions eventOptions_other;

    // таймеры
    public float sec;
    /// <summary>
    /// Set only on the master through setGameState(WaitTimer). Update counts it down only on the
    /// master.
    /// </summary>
    public bool isTimer_Wait;
    /// <summary>
    /// Length of the pre-race countdown in seconds. Each WaitTimer entry and each expiry reset
    /// timer_Wait to this value.
    /// </summary>
    [HideInInspector] public float timerMax_Wait = 25f;
    public float timer_Wait;
    /// <summary>
    /// Armed when the master enters WaitPlayer. If it runs out before a "Ready" arrives, the master
    /// switches to bot mode.
    /// </summary>
    public bool isTimer_WaitPlayer;
    /// <summary>
    /// Awake overwrites this with 30, so the initializer and any Inspector value have no effect at
    /// runtime.
    /// </summary>
    public float timerMax_WaitPlayer = 5f;
    public float timer_WaitPlayer;

    //время гонки
    public float stat_timer;
    /// <summary>
    /// Set to 300 in Awake. When stat_timer reaches it during a race, a time-expired finish is
    /// broadcast.
    /// </summary>
    public float timerMax_EndRace;

    //не используется
    [HideInInspector]public bool single;

    //чекпоинты бота
    public CheckPoint[] enemyCheckpoints;

    //матчмекинг бот
    public bool isBotMode;

    //реванш
    public bool isRevansh;
    bool isTest;

    //завершена гонка соперника
    public bool enemyIsFinish;
    //завершена гонка игрока
    public bool meIsFinish;

    //хочет рестарт соперник
    public bool enemyisRestart;

    //сумма вознаграждения за гонку
    public int myReward=100;

    /// <summary>
    /// Sets the static instance before initEvents so the event handler can rely on it. Subscribes
    /// to sceneLoaded here, and OnDestroy removes that subscription again.
    /// </summary>
    void Awake()
    {
        Debug.LogError("MP_Mode Awake");

        posZ = 5.88f;
        timerMax_EndRace = 300f;
        timerMax_WaitPlayer = 30f;

        SceneManager.sceneLoaded += OnSceneLoaded;

        instance = this;
        initEvents();
    }

    /// <summary>
    /// Defers initLoad by 0.1 s instead of calling it inside Start. The winch button stays hidden
    /// until setGameState(Race) shows it again.
    /// </summary>
    void Start()
    {
        Debug.LogError("MP_Mode Start");

        UI_Controller.instance.buttonWinch.SetActive(false);
        Invoke("initLoad", 0.1f);
    }

    /// <summary>
    /// Both events are static, so without these removals a destroyed instance would keep receiving
    /// scene and network callbacks.
    /// </summary>
    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        PhotonNetwork.OnEventCall -= this.OnEventHandler;
    }

    /// <summary>
    /// Clears the opponent flags on every scene load. initLoad is re-run only when this object is
    /// still alive but the static instance has become null, as Unity treats destroyed objects as
    /// false.
    /// </summary>
    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Debug.LogError("OnSceneLoaded");

        enemyIsFinish = false;
        enemyisRestart = false;
        if (this && !instance)
        {
            Invoke("initLoad", 1f);
        } 
    }

    /// <summary>
    /// The master alone drives the countdown and the opponent-wait timer. The race clock below runs
    /// on every client that is in the Race state.
    /// </summary>
    void Update()
    {
        if (PhotonNetwork.isMasterClient)
        {
            if (isTimer_Wait)
            {
                // timer_Wait drops every frame while sec collects time, so a tick goes out roughly
                // once a second. For example, with 25 s left, after about one second the clients
                // receive RoundToInt(24.0) = 24.
                if (timer_Wait > 0f)
                {
                    timer_Wait -= Time.deltaTime;
                    if (sec < 1f)
                    {
                        sec += Time.deltaTime;
                    }
                    else
                    {
                        sec = 0f;
                        sendTimer(Mathf.RoundToInt(timer_Wait));
                        MP_UI.instance.viewTimer(Mathf.RoundToInt(timer_Wait));

                    }
                }
                else
                {
                    // When the countdown expires with an opponent present, state code 2 reaches
                    // every client, the master included, and each one enters Race through toRace.
                    // A lone master enters Race directly. The -1 is passed to viewTimer on every
                    // client, and checkStartRace runs one second later as a fallback.
                    timer_Wait = timerMax_Wait;
                    isTimer_Wait = false;
                    if (PhotonNetwork.room.PlayerCount > 1)
                    {
                        sendGameState(2);
                    }
                    else
                    {
                        setGameState(GameState.Race);
                    }
                    sendTimer(-1);
                    MP_UI.instance.viewTimer(-1);

                    Invoke("checkStartRace", 1f);
                }
            }
          
            // If no "Ready" has stopped this timer after 30 s, the master turns on the bot, starts
            // the countdown, and closes and hides the room so no one else can join mid-match.
            if (isTimer_WaitPlayer)
            {
                if (timer_WaitPlayer > 0f)
                {
                    timer_WaitPlayer -= Time.deltaTime;                   

                }
                else
                { 
                    timer_WaitPlayer = timerMax_WaitPlayer;
                    isTimer_WaitPlayer = false;

                    setBot();

                    setGameState(GameState.WaitTimer);

                    PhotonNetwork.room.IsOpen = false;
                    PhotonNetwork.room.IsVisible = false;
                }
            }
        }

        // Each client that is racing counts its own time. At 300 s it broadcasts a time-expired
        // finish and zeroes the clock so the same finish is not sent again every frame.
        if (gameState == GameState.Race)
        {            
            stat_timer += Time.deltaTime;
            if (stat_timer >= timerMax_EndRace)
            {
                sendFinish(false, true);
                stat_timer = 0;
                return;
            }         
        }
    }    

    /// <summary>
    /// Fallback start: if the state is still WaitTimer one second after the countdown ended, it
    /// repeats the start broadcast. CancelInvoke drops any further queued calls.
    /// </summary>
    void checkStartRace()
    {
        if (gameState == GameState.WaitTimer)
        {
            CancelInvoke("checkStartRace");
            isTimer_Wait = false;
            if (PhotonNetwork.room.PlayerCount > 1)
            {
                sendGameState(2);
            }
            else
            {
                setGameState(GameState.Race);
            }
            sendTimer(-1);
            MP_UI.instance.viewTimer(-1);
        }       
    }

    /// <summary>
    /// Neither option set caches events, so a client that joins later does not receive earlier
    /// messages.
    /// </summary>
    private void initEvents()
    {
        eventOptions = new RaiseEventOptions();
        eventOptions.CachingOption = EventCaching.DoNotCache;
        eventOptions.Receivers = ReceiverGroup.All;
        eventOptions.TargetActors = null;
        eventOptions.InterestGroup = 0;

        eventOptions_other = new RaiseEventOptions();
        eventOptions_other.CachingOption = EventCaching.DoNotCache;
        eventOptions_other.Receivers = ReceiverGroup.Others;
        eventOptions_other.TargetActors = null;
        eventOptions_other.InterestGroup = 0;

        PhotonNetwork.OnEventCall += this.OnEventHandler;
    }

    
    /// <summary>
    /// A non-master announces "Ready" reliably to everyone, and the master enters WaitPlayer.
    /// Because the sender also receives its own "Ready", both clients run the Ready branch, go to
    /// WaitTimer and spawn their car.
    /// </summary>
    void initLoad()
    {       
        CancelInvoke("initLoad");
        Debug.LogError("initLoad " + PhotonNetwork.isMasterClient);
        if (!PhotonNetwork.isMasterClient)
        {
            PhotonNetwork.RaiseEvent(eventCode_playerState, "Ready", true, eventOptions); 
        }
        else
        {
            setGameState(GameState.WaitPlayer);
        }      
    }

    /// <summary>
    /// Registered on a static Photon event, so it can fire after this component is destroyed. The
    /// guard stops it from touching a dead object.
    /// </summary>
    private void OnEventHandler(byte eventCode, object content, int senderId)
    {
        if (!this || !gameObject)
        {
            return;
        }

        switch (eventCode)
        {
            case eventCode_playerState:
                {                    
                    // Content that is not a string becomes null, and no case matches.
                    switch (content as string)
                    {

                        // Receiving "Ready" turns off the bot checkpoints and the opponent wait,
                        // since a real opponent is present, moves to WaitTimer and spawns the
                        // local car.
                        case "Ready":
                            {
                                // Disables every bot checkpoint.
                                for (int i = 0; i < enemyCheckpoints.Length; i++)
                                {
                                    enemyCheckpoints[i].active = false;
                                }
                                isTimer_WaitPlayer = false;
                               
                                setGameState(GameState.WaitTimer);

                                LevelController.instance.RespCar();
                            }
                            break;
                    }

                    break;
                }

            case eventCode_gameState:
                {
                    // Ignores any payload that is not a boxed int.
                    if (!(content is int))
                    {
                        break;
                    }
                    int stateCode = (int)content;
                    switch (stateCode)
                    {
                        case 2:
                            // The 0.1 s delay is applied identically on every receiver, the master
                            // included, because the signal was sent to All.
                            Invoke("toRace", 0.1f);                            
                            break;
                    }

                    break;
                }

            case eventCode_timer:
                {
                    if (content is int)
                    {
                        MP_UI.instance.viewTimer((int)content);
                    }
                    break;
                }

            case eventCode_restart:
                {
                    // "restart" comes from the other client as a rematch request, "no" is handled
                    // as a refusal, and "yes" goes to everyone and restarts the race on both
                    // sides.
                    string data = content as string;
                    if(data== "restart")
                    {
                        enemyisRestart = true;
                        MP_UI.instance.go_Restart.SetActive(true);
                    }

                    if (data == "no")
                    {
                        MP_UI.instance.go_Restart.SetActive(false);
                        MP_UI.instance.go_Restart_NO.SetActive(true);

                    }

                    if (data == "yes")
                    {
                        // On "yes", each client destroys its own networked car, resets the level
                        // and respawns. In bot mode it re-adds the bot. It then returns to
                        // WaitTimer, where only the master starts the countdown.
                        isRevansh = true;

                        MP_UI.instance.go_Restart.SetActive(false);
                        MP_UI.instance.go_Restart_NO.SetActive(false);
                        MP_UI.instance.go_Result.SetActive(false);

                        if (LevelController.instance.carGO)
                        {
                            PhotonNetwork.Destroy(LevelController.instance.carGO.GetComponent<PhotonView>());
                        }
                        LevelController.instance.ResetRace();

                        LevelController.instance.RespCar();
                        if(isBotMode)
                        {
                            LevelController.instance.setBot(false);
                        }

                        setGameState(GameState.WaitTimer);
                    }

                    break;
                }

            case eventCode_finish:
                {
                    // The payload is [who, whole seconds]. "who" is "timeExpired", "bot" or
                    // "player" in bot mode, or a Photon player ID otherwise. Malformed payloads
                    // are dropped.
                    string[] data = content as string[];

                    int finishTime;
                    if (data == null || data.Length < 2 || data[0] == null || !int.TryParse(data[1], out finishTime))
                    {
                        break;
                    }

                    // Outside bot mode, a finish naming some ID other than the sender's is
                    // ignored, so each client can only report its own finish.
                    if (!isBotMode && data[0] != "timeExpired" && data[0] != senderId.ToString())
                    {
                        break;
                    }

                    // Shows the result panel for a real finish, or the time-expired panel instead.
                    UI_Controller.instance.go_result.SetActive(data[0] != "timeExpired");
                    UI_Controller.instance.go_timeExpired.SetActive(data[0] == "timeExpired");

                    if (data[0] == "timeExpired")
                    {
                        UI_Controller.instance.go_mp.SetActive(true);

                        if (LevelController.instance.carGO)
                        {
                            LevelController.instance.carGO.GetComponent<MP_Sync>().isFinish = true;
                        }

                        if (LevelController.instance.carGO_bot)
                        {
                            LevelController.instance.carGO_bot.GetComponent<MP_Sync>().isFinish = true;
                        }

                        // Nobody finished, so no place is written.
                        break;
                    }

                    // In bot mode the only non-player finisher is "bot". Online, any ID other than
                    // the local player's counts as the opponent.
                    bool isEnemy = false;
                    if (isBotMode)
                    {
                        isEnemy = data[0] != "player";
                    }
                    else
                    {
                        isEnemy = data[0] != PhotonNetwork.player.ID.ToString();
                    }

                    if (isEnemy)
                    {
                        enemyIsFinish = true;

                        if (isBotMode)
                        {
                            LevelController.instance.carGO_bot.GetComponent<MP_Sync>().isFinish = true;
                        }

                        // Whoever finishes first takes place 1 and the other takes place 2,
                        // depending on whether the local player's finish was already recorded.
                        if (!meIsFinish)
                        {
                            MP_UI.instance.txt_placeName_1.text = Localisation.instance.GetText("enemy");
                            MP_UI.instance.txt_placeTime_1.text = getTimeText(int.Parse(data[1]));
                            
                            

                        }
                        else
                        {
                            MP_UI.instance.txt_placeName_2.text = Localisation.instance.GetText("enemy");
                            MP_UI.instance.txt_placeTime_2.text = getTimeText(int.Parse(data[1]));

                           
                    }
                    }
                    else
                    {
                        // The local finish pays out. First place sets myReward to 300, which adds
                        // 300 × 5 = 1500 money and 300 exp, matching the labels. Second place sets
                        // it to 100, which adds 500 money and 100 exp.
                        meIsFinish = true;
                        UI_Controller.instance.go_mp.SetActive(true);

                        if (!enemyIsFinish)
                        {
                            MP_UI.instance.txt_placeName_1.text = Localisation.instance.GetText("you");                            
                            MP_UI.instance.txt_placeTime_1.text = getTimeText(int.Parse(data[1]));

                            UI_Controller.instance.MyReward[0].text = "1500";
                            UI_Controller.instance.MyReward[1].text = "300";

                            UI_Controller.instance.EnemyReward[0].text = "500";
                            UI_Controller.instance.EnemyReward[1].text = "100";

                            myReward = 300;
                            
                        }
                        else
                        {
                            MP_UI.instance.txt_placeName_2.text = Localisation.instance.GetText("you");                            
                            MP_UI.instance.txt_placeTime_2.text = getTimeText(int.Parse(data[1]));

                            UI_Controller.instance.MyReward[0].text = "500";
                            UI_Controller.instance.MyReward[1].text = "100";

                            UI_Controller.instance.EnemyReward[0].text = "1500";
                            UI_Controller.instance.EnemyReward[1].text = "300";

                            myReward = 100;
                           
                        }

                        // Reads, adds and saves the totals in one pass, so the reward is written
                        // to storage before the handler returns.
                        int money = ObscuredPrefs.GetInt("money", 0);
                        int exp = ObscuredPrefs.GetInt("exp", 0);
                        ObscuredPrefs.SetInt("money", money + myReward*5);
                        ObscuredPrefs.SetInt("exp", exp + myReward);
                        ObscuredPrefs.Save();                        
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Invoke target used for the delayed start signal, since Invoke cannot pass an argument.
    /// </summary>
    void toRace()
    {
        setGameState(GameState.Race);        
    }

    /// <summary>
    /// Each call first resets the UI to HUD shown and wait panel hidden, then lets the chosen state
    /// override that. A state with no case keeps that default.
    /// </summary>
    public void setGameState(GameState state)
    {
        Debug.LogError("setGameState " + state);

        gameState = state;

        MP_UI.instance.go_WaitPlayer.SetActive(false);
        MP_UI.instance.go_HUD.SetActive(true);

        switch (gameState)
        {
            case GameState.WaitPlayer:

                Debug.Log("WaitPlayer");
                MP_UI.instance.go_WaitPlayer.SetActive(true);
                MP_UI.instance.go_HUD.SetActive(false);

                // Restarts the full opponent wait from timerMax_WaitPlayer every time WaitPlayer
                // is entered.
                timer_WaitPlayer = timerMax_WaitPlayer;
                isTimer_WaitPlayer = true;

                break;

            case GameState.WaitTimer:
                MP_UI.instance.go_HUD.SetActive(false);
                // Only the master arms the countdown. Other clients see the time through the timer
                // events.
                if (PhotonNetwork.isMasterClient)
                {
                    Debug.Log("WaitTimer");
                    timer_Wait = timerMax_Wait;                  

                    isTimer_Wait = true;
                    MP_UI.instance.viewTimer(Mathf.RoundToInt(timerMax_Wait));
                }
                break;

            case GameState.Race:
                {
                   
                    // Hands control of the car to the player and shows the winch button that Start
                    // hid.
                    LevelController.instance.car.enabled = true;
                    UI_Controller.instance.buttonWinch.SetActive(true);

                    break;
                }
        }
    }

    /// <summary>
    /// Switches to bot mode and enables every bot checkpoint, which is the reverse of what the
    /// "Ready" branch does.
    /// </summary>
    public void setBot()
    {
        Debug.LogError("setBot");

        isBotMode = true;
        for(int i=0; i<enemyCheckpoints.Length; i++)
        {
            enemyCheckpoints[i].active = true;
        }
        LevelController.instance.setBot(false);

    }

    public void viewMessage(string msg)
    {
    }

    public void updateTimer(int time)
    {      
    }

    /// <summary>
    /// Sent unreliably to all. A lost tick is replaced by the next one a second later.
    /// </summary>
    public void sendTimer(int timer)
    {
        PhotonNetwork.RaiseEvent(eventCode_timer, timer, false, eventOptions);
    }

    public void sendGameState(int state)
    {
        PhotonNetwork.RaiseEvent(eventCode_gameState, state, false, eventOptions);
    }

    /// <summary>
    /// Packs the action and the position rounded to whole units into three ints. Z is dropped. For
    /// example, (3.6, -1.2, 7) becomes [action, 4, -1].
    /// </summary>
    public void sendPlayerAction(int action, Vector3 pos)
    {
        int[] data = new int[3];
        data[0] = action;
        data[1] = Mathf.RoundToInt(pos.x);
        data[2] = Mathf.RoundToInt(pos.y);

        PhotonNetwork.RaiseEvent(eventCode_playerAction, data, false, eventOptions);
    }

    /// <summary>
    /// Action 1 spawns no explosion. Any other action spawns the explosion prefab at pos and
    /// destroys it after 2 s.
    /// </summary>
    public void setBang(int action, Vector3 pos, bool isView)
    {
        if (isView)
        {
            MP_UI.instance.viewAction(action);
        }
        if (action != 1)
        {
            GameObject go = Instantiate(UI_Controller.instance.exp, pos, default(Quaternion));
            Destroy(go, 2.0f);
        }
    }

    /// <summary>
    /// Disconnects from Photon before loading the menu scene.
    /// </summary>
    public void click_Exit()
    {
        PhotonNetwork.Disconnect();
        SceneManager.LoadScene("menu");
    }

    /// <summary>
    /// A rematch is only possible once the opponent has finished. In bot mode "yes" goes straight
    /// to everyone. Online, the first click sends a request to the other client, and a click after
    /// receiving its request confirms with "yes" for both.
    /// </summary>
    public void click_Restart()
    {
        if (!enemyIsFinish)
        {
            Debug.Log("соперник еще не закончил гонку!");
            return;
        }

        if (isBotMode)
        {
            PhotonNetwork.RaiseEvent(eventCode_restart, "yes", false, eventOptions);
            return;
        }

        if (!enemyisRestart)
        {         
            PhotonNetwork.RaiseEvent(eventCode_restart, "restart", false, eventOptions_other);
        }
        else
        {
            PhotonNetwork.RaiseEvent(eventCode_restart, "yes", false, eventOptions);
        }
    }

    /// <summary>
    /// Starts a new match only if a ticket is left, with 3 as the default when none is stored. For
    /// example, 3 is stored as 2 before the room is left and the flag on MP_Connect is set.
    /// </summary>
    public void click_NextRace()
    {       
        if (ObscuredPrefs.GetInt("tickets", 3) > 0)
        {
            int tickets = ObscuredPrefs.GetInt("tickets", 3);
            ObscuredPrefs.SetInt("tickets", tickets -= 1);
            ObscuredPrefs.Save();

            MP_Connect.instance.isGoToNewRace = true;

            MP_UI.instance.go_connect.SetActive(true);

            PhotonNetwork.LeaveRoom(true);
        }
        else
        {
            MP_UI.instance.go_DontHaveTicket.SetActive(true);
        }        
    }

    /// <summary>
    /// Milliseconds since the Unix epoch in UTC, read at the moment of each access.
    /// </summary>
    public static long timeCurrent
    {
        get
        {
            TimeSpan span = (DateTime.UtcNow - Jan1St1970);
            return (long)span.TotalMilliseconds;
        }
    }

    /// <summary>
    /// Epoch reference for timeCurrent, marked as UTC so the subtraction does not mix time zones.
    /// </summary>
    public static System.DateTime Jan1St1970 = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

    /// <summary>
    /// The input is in whole seconds. Multiplying by 1000 and dividing back leaves it unchanged,
    /// and a negative value returns "-". For example, 75 gives min 1 and sec%60 15, so "00:01:15".
    /// 3725 gives hour 1, minInHour 2 and sec%60 5, so "01:02:05". With isDay, 90061 gives day 1,
    /// and hour 25 is reduced to 1, giving "1:01:01:01".
    /// </summary>
    public static string getTimeText(long sec_, bool isDay = false)
    {
        sec_ *=1000;
        if (sec_ < 0)
        {
            return "-";
        }
        string result = string.Empty;

        long sec = sec_ / 1000;
        long min = sec / 60;
        long hour = min / 60;
        long day = hour / 24;

        long minInHour = min % 60;

        if (isDay)
        {
            hour -= (day * 24);

            if (day < 1)
            {
                if (min >= 60)
                {
                    if (sec % 60 < 10)
                    {
                        if (minInHour % 60 < 10)
                        {
                            if (hour < 10)
                            {
                                result = "0" + hour + ":0" + minInHour + ":0" + sec % 60;
                            }
                            else
                            {
                                result = hour + ":0" + minInHour + ":0" + sec % 60;
                            }

                        }
                        else
                        {
                            if (hour < 10)
                            {
                                result = "0" + hour + ":" + minInHour + ":0" + sec % 60;
                            }
                            else
                            {
                                result = hour + ":" + minInHour + ":0" + sec % 60;
                            }

                        }
                    }
                    else
                    {
                        result = hour + ":" + minInHour + ":" + sec % 60;
                    }
                }
                else if (sec >= 60)
                {
                    if (sec % 60 < 10)
                    {
                        if (minInHour % 60 < 10)
                        {
                            result = "00:0" + minInHour + ":0" + sec % 60;
                        }
                        else
                        {
                            result = "00:" + minInHour + ":0" + sec % 60;
                        }
                    }
                    else
                    {
                        if (minInHour % 60 < 10)
                        {
                            result = "00:0" + minInHour + ":" + sec % 60;
                        }
                        else
                        {
                            result = "00:" + minInHour + ":" + sec % 60;
                        }
                    }
                }
                else
                {
                    if (sec % 60 < 10)
                    {
                        result = "00:00:0" + sec % 60;
                    }
                    else
                    {
                        result = "00:00:" + sec % 60;
                    }
                }

            }
            else
            {
                if (min >= 60)
                {
                    if (sec % 60 < 10)
                    {
                        if (minInHour % 60 < 10)
                        {
                            if (hour < 10)
                            {
                                result = day + ":0" + hour + ":0" + minInHour + ":0" + sec % 60;
                            }
                            else
                            {
                                result = day + ":" + hour + ":0" + minInHour + ":0" + sec % 60;
                            }

                        }
                        else
                        {
                            if (hour < 10)
                            {
                                result = day + ":0" + hour + ":" + minInHour + ":0" + sec % 60;
                            }
                            else
                            {
                                result = day + ":" + hour + ":" + minInHour + ":0" + sec % 60;
                            }
                        }
                    }
                    else
                    {
                        result = day + ":" + hour + ":" + minInHour + ":" + sec % 60;
                    }
                }
                else if (sec >= 60)
                {
                    if (sec % 60 < 10)
                    {
                        if (minInHour % 60 < 10)
                        {
                            result = day + ":00:0" + minInHour + ":0" + sec % 60;
                        }
                        else
                        {
                            result = day + ":00:" + minInHour + ":0" + sec % 60;
                        }
                    }
                    else
                    {
                        if (minInHour % 60 < 10)
                        {
                            result = day + ":00:0" + minInHour + ":" + sec % 60;
                        }
                        else
                        {
                            result = day + ":00:" + minInHour + ":" + sec % 60;
                        }
                    }
                }
                else
                {
                    if (sec % 60 < 10)
                    {
                        result = "00:00:00:0" + sec % 60;
                    }
                    else
                    {
                        result = "00:00:00:" + sec % 60;
                    }
                }
            }
        }
        else
        {
            if (min >= 60)
            {
                if (sec % 60 < 10)
                {
                    if (minInHour % 60 < 10)
                    {
                        if (hour < 10)
                        {
                            result = "0" + hour + ":0" + minInHour + ":0" + sec % 60;
                        }
                        else
                        {
                            result = hour + ":0" + minInHour + ":0" + sec % 60;
                        }
                    }
                    else
                    {
                        if (hour < 10)
                        {
                            result = "0" + hour + ":" + minInHour + ":0" + sec % 60;
                        }
                        else
                        {
                            result = hour + ":" + minInHour + ":0" + sec % 60;
                        }

                    }
                }
                else
                {
                    result = hour + ":" + minInHour + ":" + sec % 60;
                }
            }
            else if (sec >= 60)
            {
                if (sec % 60 < 10)
                {
                    if (minInHour % 60 < 10)
                    {
                        result = "00:0" + minInHour + ":0" + sec % 60;
                    }
                    else
                    {
                        result = "00:" + minInHour + ":0" + sec % 60;
                    }
                }
                else
                {
                    if (minInHour % 60 < 10)
                    {
                        result = "00:0" + minInHour + ":" + sec % 60;
                    }
                    else
                    {
                        result = "00:" + minInHour + ":" + sec % 60;
                    }
                }
            }
            else
            {
                if (sec % 60 < 10)
                {
                    result = "00:00:0" + sec % 60;
                }
                else
                {
                    result = "00:00:" + sec % 60;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Builds the finish payload that OnEventHandler parses. A time-out takes priority, then bot
    /// mode uses "bot" or "player", otherwise the local player ID is sent, always paired with
    /// stat_timer rounded to whole seconds. It is sent to all, so the sender records its own finish
    /// too.
    /// </summary>
    public void sendFinish(bool isBot=false, bool timeExpired=false)
    {
        string[] param = new string[2];

        if (timeExpired)
        {
            param = new string[] { "timeExpired", Mathf.RoundToInt(stat_timer).ToString() };
        }
        else
            if (isBotMode)
        {
            if (isBot)
            {
                param = new string[] { "bot", Mathf.RoundToInt(stat_timer).ToString() };
            }
            else
            {
                param = new string[] { "player", Mathf.RoundToInt(stat_timer).ToString() };
            }
        }
        else
        {
            param = new string[] { PhotonNetwork.player.ID.ToString(),  Mathf.RoundToInt(stat_timer).ToString() };
        }

        PhotonNetwork.RaiseEvent(eventCode_finish, param, false, eventOptions);
    }

}
