/*
 * Keeps the daily mode state alive across scene loads: per-mode progress, the current mode, the
 * ticket count and a rotation deadline one day ahead, all read from and written back to
 * ObscuredPrefs. LoadData runs half a second after Start. It rebuilds dailyModesInfo from the
 * saved space-separated string, appends configured modes that are missing from it, and moves to
 * the next mode once the deadline has passed. StartDailyMode spends a ticket and loads the mode's
 * scene. OnSceneLoaded then shows the welcome window, PlayGame spawns the car, SetupMode runs two
 * seconds later and dispatches to the mode's singleton, and Finish dispatches the result once per
 * mode scene. Most public methods read dailyModeCurr, so they need LoadData to have run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

public class DailyModeController : MonoBehaviour
{
    public static DailyModeController instance;

    public DailyMode_Cargo dailyMode_Cargo;
    
    public DailyModeData[] dailyModes;

    public DailyModeInfo dailyModeCurr;
    public List<DailyModeInfo> dailyModesInfo = new List<DailyModeInfo>();

    public long dailyModeTimeStamp;
    public int tickets;

    [HideInInspector] public bool isFinish = false;
    [HideInInspector] public FinishType finishType;

    private void Awake()
    {
        // An existing different instance is destroyed, so the newest controller replaces the older
        // one rather than the other way round.
        if (instance != null && instance != this)
            Destroy(instance.gameObject);

        instance = this;

        // Persisting the object keeps tickets, dailyModeCurr and the sceneLoaded subscription in
        // memory while the mode scenes and the menu load.
        DontDestroyOnLoad(gameObject);
        DontDestroyOnLoad(this);
    }

    // Start is called before the first frame update
    void Start()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;

        // Until LoadData runs, dailyModeCurr is unset and methods such as GetNextDailyModeInfo or
        // StartDailyMode would dereference null.
        Invoke("LoadData", 0.5f);
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnDestroy()
    {
        // The sceneLoaded event is static, so the handler is removed here, otherwise it would
        // still be invoked on a destroyed controller.
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    public void LoadData()
    {
        // On a first run no ticket count is saved yet, so the first configured mode's ticketsAdd
        // is the starting count.
        tickets = ObscuredPrefs.GetInt("dailyMode_tickets", dailyModes[0].ticketsAdd);

        // Сброс прогресса
        bool reset = false;
        if (!ObscuredPrefs.HasKey("dailyMode_progress"))
        {
            // Builds an "Id,0,false" entry per configured mode joined by spaces, e.g. modes A and
            // B give "A,0,false B,0,false", which LoadModes parses straight back.
            string progress_ = string.Empty;
            for (int i = 0; i < dailyModes.Length; i++)
            {
                if (i > 0)
                    progress_ += " ";

                progress_ += (string.Empty + dailyModes[i].Id + "," + "0" + "," + "false");
            }

            ObscuredPrefs.SetString("dailyMode_progress", progress_);
            // Marks a first run so the rotation below keeps the first mode instead of advancing
            // past it.
            reset = true;
        }

        LoadModes(ObscuredPrefs.GetString("dailyMode_progress"));

        // Добавляем недостающие режимы, которые могли добавить
        for (int i = 0; i < dailyModes.Length; i++)
        {
            // Modes configured after the progress was saved get a fresh entry with zero progress
            // and no reward claimed, so every configured Id has an info after loading.
            if (!IsHasProgress(dailyModes[i].Id))
            {
                dailyModesInfo.Add(new DailyModeInfo(dailyModes[i], 0, false));
            }
        }

        // A saved mode that is no longer configured falls back to the first mode.
        dailyModeCurr = GetDailyModeInfo(ObscuredPrefs.GetString("dailyModeCurr", dailyModes[0].Id)) ?? GetDailyModeInfo(dailyModes[0].Id);

        // Seconds since the Unix epoch taken from the DailyRewards clock; GetTimerAsString uses
        // the same formula, so both compare against the same time source.
        long now = (long)NiobiumStudios.DailyRewards.GetInstance().now.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
        // With no saved deadline it defaults to now, so timeLeft is 0 and the rotation branch runs
        // at once on a first run.
        dailyModeTimeStamp = ObscuredPrefs.GetLong("dailyModeTimeStamp", now);
        long timeLeft = dailyModeTimeStamp - now;

        UnityEngine.Debug.Log("До смены еж.режима осталось: " + timeLeft);

        // Example: deadline 1000, now 1500 gives timeLeft -500, and the new deadline becomes 1500
        // + 86400 = 87900, one day after this load rather than after the old deadline.
        if (timeLeft <= 0)
        {
            UnityEngine.Debug.Log("Меняем еж.режим");
            dailyModeTimeStamp = now + 86400;

            UnityEngine.Debug.Log("dailyModeTimeStamp 3: " + dailyModeTimeStamp);

            ObscuredPrefs.SetLong("dailyModeTimeStamp", dailyModeTimeStamp);

            // These lines clear the mode being left; the mode rotated to keeps whatever progress
            // and claimed flag it already has stored.
            dailyModeCurr.progress = 0;
            dailyModeCurr.isReceived = false;

            // The ticket count is replaced, not increased, and takes the outgoing mode's
            // ticketsAdd.
            tickets = dailyModeCurr.dailyModeData.ticketsAdd;

            if (!reset)
                dailyModeCurr = GetNextDailyModeInfo();
        }

        ObscuredPrefs.SetInt("dailyMode_tickets", tickets);
        ObscuredPrefs.SetString("dailyModeCurr", dailyModeCurr.dailyModeData.Id);

        // Rewriting the string also stores the appended modes and drops entries LoadModes skipped.
        ObscuredPrefs.SetString("dailyMode_progress", GetProgressAsString());
        ObscuredPrefs.Save();

        UnityEngine.Debug.Log("Текущий режим: " + dailyModeCurr.dailyModeData.Id);
    }

    /// <summary>
    /// Parses "Id,progress,received" entries separated by spaces; entries without exactly three
    /// fields, or with an Id that is no longer configured, are skipped.
    /// </summary>
    private void LoadModes(string str)
    {
        Debug.Log("LoadModes: " + str);

        // An empty string splits into one empty entry, which fails the three-field check and
        // leaves the list empty.
        string[] strs = str.Split(' ');

        // Replaces the list outright, so any entries set in the inspector are discarded.
        dailyModesInfo = new List<DailyModeInfo>();

        for (int i = 0; i < strs.Length; i++)
        {
            string[] infos = strs[i].Split(',');

            // The check relies on UnityEngine.Object's bool conversion, true only when a
            // configured DailyModeData with that Id exists; bool.Parse accepts the "True"/"False"
            // text that GetInfoAsString writes.
            if (infos.Length == 3 && GetDailyModeData(infos[0]))
            {
                // int.Parse and bool.Parse throw on malformed fields.
                dailyModesInfo.Add(new DailyModeInfo(GetDailyModeData(infos[0]), int.Parse(infos[1]), bool.Parse(infos[2])));
            }
        }
    }

    /// <summary>
    /// Joins each info's "Id,progress,received" text with single spaces in list order, the format
    /// LoadModes reads.
    /// </summary>
    private string GetProgressAsString()
    {
        string progress_ = string.Empty;
        for (int i = 0; i < dailyModesInfo.Count; i++)
        {
            if (i > 0)
                progress_ += " ";

            progress_ += (string.Empty + dailyModesInfo[i].GetInfoAsString());
        }

        return progress_;
    }
    
    private bool IsHasProgress(string Id)
    {
        for (int i = 0; i < dailyModesInfo.Count; i++)
        {
            if (dailyModesInfo[i].dailyModeData.Id == Id)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the first configured asset whose Id matches, or null when none does.
    /// </summary>
    private DailyModeData GetDailyModeData(string Id)
    {
        for (int i = 0; i < dailyModes.Length; i++)
        {
            if (dailyModes[i].Id == Id)
                return dailyModes[i];
        }

        return null;
    }

    /// <summary>
    /// Returns null when no loaded info has that Id; LoadData falls back to the first mode in that
    /// case.
    /// </summary>
    private DailyModeInfo GetDailyModeInfo(string Id)
    {
        for (int i = 0; i < dailyModesInfo.Count; i++)
        {
            if (dailyModesInfo[i].dailyModeData.Id == Id)
                return dailyModesInfo[i];
        }

        return null;
    }

    /// <summary>
    /// Moves one step along the dailyModes array and wraps around, e.g. with 3 modes the current
    /// index 2 becomes 3, which is past the end, so index 0 is used.
    /// </summary>
    public DailyModeInfo GetNextDailyModeInfo()
    {
        int id = GetDailyModeID(dailyModeCurr.dailyModeData.Id);
        id++;

        if (id >= dailyModes.Length)
        {
            return GetDailyModeInfo(dailyModes[0].Id);
        }

        return GetDailyModeInfo(dailyModes[id].Id);
    }

    /// <summary>
    /// Unknown Ids map to 0, the same as the first mode, so an unknown current mode is followed by
    /// index 1.
    /// </summary>
    private int GetDailyModeID(string Id)
    {
        for (int i = 0; i < dailyModes.Length; i++)
        {
            if (dailyModes[i].Id == Id)
                return i;
        }

        return 0;
    }

    /// <summary>
    /// Caps progress at progressMax, e.g. 8 + 5 with a maximum of 10 stores 10; only the progress
    /// string is saved.
    /// </summary>
    public void AddProgress(int numAdd)
    {
        dailyModeCurr.progress += numAdd;

        if (dailyModeCurr.progress > dailyModeCurr.dailyModeData.progressMax)
            dailyModeCurr.progress = dailyModeCurr.dailyModeData.progressMax;

        ObscuredPrefs.SetString("dailyMode_progress", GetProgressAsString());
        ObscuredPrefs.Save();
    }

    public void GetRewards()
    {
        // Rewards stay locked until progress has reached progressMax; UI_DailyMode also hides its
        // claim button once isReceived is set.
        if (dailyModeCurr.progress < dailyModeCurr.dailyModeData.progressMax)
            return;

        dailyModeCurr.GetRewards();

        ObscuredPrefs.SetString("dailyMode_progress", GetProgressAsString());
        ObscuredPrefs.Save();
    }
    
    public string GetTimerAsString()
    {
        // Formats the time left as "DD:HH:MM:SS", each part padded to two digits, e.g. 90061
        // seconds gives 1 day, 1 h, 1 min and 1 s, "01:01:01:01".
        string timerResult = string.Empty;
        long now = (long)NiobiumStudios.DailyRewards.GetInstance().now.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
        long timeLeft = dailyModeTimeStamp - now;

        // After the deadline timeLeft is negative, every component is then 0 or below, and each
        // part falls into the "00" branch, so the text reads "00:00:00:00".
        System.TimeSpan t = System.TimeSpan.FromSeconds(timeLeft);

        timerResult = string.Empty;

        // D
        if (t.Days > 0)
        {
            if (t.Days < 10)
                timerResult += "0";

            timerResult += (string.Empty + t.Days);
        }
        else
        {
            timerResult += "00";
        }

        timerResult += ":";

        // H
        if (t.Hours > 0)
        {
            if (t.Hours < 10)
                timerResult += "0";

            timerResult += (string.Empty + t.Hours);
        }
        else
        {
            timerResult += "00";
        }

        timerResult += ":";

        // M
        if (t.Minutes > 0)
        {
            if (t.Minutes < 10)
                timerResult += "0";

            timerResult += (string.Empty + t.Minutes);
        }
        else
        {
            timerResult += "00";
        }

        timerResult += ":";

        // S
        if (t.Seconds > 0)
        {
            if (t.Seconds < 10)
                timerResult += "0";

            timerResult += (string.Empty + t.Seconds);
        }
        else
        {
            timerResult += "00";
        }

        return timerResult;
    }
    
    public void StartDailyMode()
    {
        // A count at or below zero is forced to 0 and nothing loads.
        if (tickets <= 0)
        {
            tickets = 0;
            Debug.LogError("Не хватает билетов!");
            return;
        }

        tickets -= 1;
        // The spent ticket is saved before the scene change.
        ObscuredPrefs.SetInt("dailyMode_tickets", tickets);
        ObscuredPrefs.Save();

        // Only the UI instances present in the current scene are shown; each one is checked
        // separately.
        if (UI_Garage_controller.instance)
        {
            UI_Garage_controller.instance.winLoadDailyMode.SetActive(true);
        }

        if (UI_DailyMode_Game.instance)
        {
            UI_DailyMode_Game.instance.winLoadDailyMode.SetActive(true);
        }

        // Loading continues in OnSceneLoaded, which starts the welcome flow in the mode scene.
        SceneManager.LoadScene(dailyModeCurr.dailyModeData.scene);
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // The check on this covers a destroyed controller. Scenes without a
        // DailyMode_LevelController, such as the menu, return here, so only mode scenes clear
        // isFinish.
        if (!this || !gameObject || !DailyMode_LevelController.instance)
            return;

        isFinish = false;

        ViewWelcome();
    }

    private void ViewWelcome()
    {
        if (!UI_DailyMode_Game.instance)
        {
            // Retries every half second until the game UI instance exists; it keeps retrying for
            // as long as it does not.
            Invoke("ViewWelcome", 0.5f);
        }
        else
        {
            UI_DailyMode_Game.instance.ViewWelcome();
        }
    }

    public void PlayGame()
    {
        DailyMode_LevelController.instance.SpawnCar(dailyModeCurr.dailyModeData.car);

        // SetupMode runs two seconds after the car spawns.
        Invoke("SetupMode", 2f);
    }

    private void SetupMode()
    {
        Debug.Log("SetupMode...");

        // The switch below calls the Setup of the singleton for the current mode, so that mode's
        // script must exist in the loaded scene; a mode value with no case does nothing.
        CameraController.instance.Set();

        switch (dailyModeCurr.dailyModeData.mode)
        {
            case DailyModeType.Cargo:
                DailyMode_Cargo.instance.Setup();
                break;
            case DailyModeType.Survival:
                DailyMode_Survival.instance.Setup();
                break;
            case DailyModeType.Armageddon:
                DailyMode_Armageddon.instance.Setup();
                break;
            case DailyModeType.Circus:
                DailyMode_Circus.instance.Setup();
                break;
            case DailyModeType.Danger:
                DailyMode_Danger.instance.Setup();
                break;
            case DailyModeType.Gravity:
                DailyMode_Gravity.instance.Setup();
                break;
            case DailyModeType.Football:
                DailyMode_Football.instance.Setup();
                break;
            case DailyModeType.Weather:
                DailyMode_Weather.instance.Setup();
                break;
        }
    }

    /// <summary>
    /// The first call wins; later calls, for example a Bang after Finish, are ignored until the
    /// next mode scene clears isFinish.
    /// </summary>
    public void Finish(FinishType finishType_)
    {
        if (isFinish)
            return;

        isFinish = true;

        // The mode scripts read finishType through the controller inside their Finish, so it has
        // to be stored before the dispatch below.
        finishType = finishType_;
        Debug.Log("Finish...");

        switch (dailyModeCurr.dailyModeData.mode)
        {
            case DailyModeType.Cargo:
                DailyMode_Cargo.instance.Finish();
                break;
            case DailyModeType.Survival:
                DailyMode_Survival.instance.Finish();
                break;
            case DailyModeType.Armageddon:
                DailyMode_Armageddon.instance.Finish();
                break;
            case DailyModeType.Circus:
                DailyMode_Circus.instance.Finish();
                break;
            case DailyModeType.Danger:
                DailyMode_Danger.instance.Finish();
                break;
            case DailyModeType.Gravity:
                DailyMode_Gravity.instance.Finish();
                break;
            case DailyModeType.Football:
                DailyMode_Football.instance.Finish();
                break;
            case DailyModeType.Weather:
                DailyMode_Weather.instance.Finish();
                break;
        }
    }

    public void ViewWindowResult()
    {
        
    }

    public void LoadMenu()
    {
        // Shows the game scene's loading window before the menu scene replaces it.
        UI_DailyMode_Game.instance.winLoadDailyMode.SetActive(true);
        SceneManager.LoadScene("menu");
    }

    /// <summary>
    /// Removed before it is added on each click, so an unfinished ad leaves one handler attached;
    /// ADReward removes it.
    /// </summary>
    public void Click_AD_Tickets()
    {
        AdsManager.instance.AdsFinished -= ADReward;
        AdsManager.instance.AdsFinished += ADReward;
        AdsManager.instance.RewardedAds();
    }

    public void ADReward()
    {
        AdsManager.instance.AdsFinished -= ADReward;

        // Each completed ad adds 3 tickets, and the new count is written to whichever ticket texts
        // are present.
        tickets += 3;
        ObscuredPrefs.SetInt("dailyMode_tickets", tickets);

        if (UI_DailyMode.instance)
        {
            UI_DailyMode.instance.txt_Tickets.text = string.Empty + tickets;
        }

        if (UI_DailyModeResult.instance)
        {
            UI_DailyModeResult.instance.txt_tickets.text = string.Empty + tickets;
        }
    }
}
