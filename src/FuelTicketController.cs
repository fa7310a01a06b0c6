/*
 * Keeps one persistent instance that tracks timed fuel refills for two currencies, multiplayer and
 * single. Each currency has a Unix-seconds timestamp for its next batch. GetTimerAsString turns
 * the distance to that timestamp into an mm:ss countdown. Once the timestamp has passed, it grants
 * the due batches, schedules the next one a period ahead, and saves both locally and to PlayFab.
 * Time readings use DailyRewards' clock when it is initialized and the device's local clock
 * otherwise.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using NiobiumStudios;
using UnityEngine;

public class FuelTicketController : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; later copies destroy themselves, so these fields survive scene
    /// loads.
    /// </summary>
    public static FuelTicketController instance;
    public ObscuredInt fuel_MP, fuel_MP_Max, fuel_Single, fuel_Single_Max;

    public bool isOnMP = true, isOnOffline = true;

    /// <summary>
    /// Unix seconds at which the next multiplayer batch is due; saved under fuelTimestamp, as the
    /// single-player one is under fuelSingleTimestamp.
    /// </summary>
    public ObscuredLong timeStamp_MP;
    public ObscuredLong timeStamp_Single;

    /// <summary>
    /// Fuel granted per batch, and the batch period in minutes.
    /// </summary>
    public ObscuredInt numAddFuel, minuteForAddFuel;

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            Destroy(this);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            DontDestroyOnLoad(this);
        }
    }

    void Start()
    {

    }

    void Update()
    {

    }

    public void ActualizeData()
    {

    }

    public string GetTimerAsString(Currency fuelType)
    {
        string timerText = string.Empty;

        // Other currencies keep timeStamp 0, which reads as long overdue.
        long time, timeStamp = 0;

        if (fuelType == Currency.Fuel)
            timeStamp = timeStamp_MP;
        if (fuelType == Currency.FuelSingle)
            timeStamp = timeStamp_Single;

        if (DailyRewards.instance.isInitialized)
            time = timeStamp - (long)DailyRewards.instance.now.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
        else
            time = timeStamp - (long)System.DateTime.Now.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;

        // TimeSpan.Minutes drops whole hours, so 3725 seconds show as 02:05. Negative parts fall
        // to 00, so any overdue time shows 00:00.
        System.TimeSpan ts = System.TimeSpan.FromSeconds(time);
        timerText = string.Empty;

        if (ts.Minutes > 0)
        {
            if (ts.Minutes < 10)
                timerText += "0";
            timerText += string.Empty + ts.Minutes;
        }
        else timerText += "00";
        timerText += ":";

        if (ts.Seconds > 0)
        {
            if (ts.Seconds < 10)
                timerText += "0";
            timerText += string.Empty + ts.Seconds;
        }
        else timerText += "00";

        if (time <= 0)
        {
            // Flips the overdue seconds to positive for the batch count.
            time *= -1;

            System.TimeSpan overdue = System.TimeSpan.FromSeconds(time);
            int batches = 0;

            // One batch is due at the timestamp and one more for each whole period overdue, e.g. 12
            // minutes late with minuteForAddFuel 5 gives batches 3.
            if (time == 0)
                batches = 1;
            else
                batches = 1 + (int)overdue.TotalMinutes / minuteForAddFuel;

            int fuelAdd = batches * numAddFuel;

            if (fuelType == Currency.Fuel)
            {
                PlayerInfo.SetCurrency(Currency.Fuel, true, fuelAdd);
                // The next due time counts from now, not from the old timestamp, so part-period
                // overdue time is dropped: 12 minutes late with a 5-minute period grants 3
                // batches, and the next arrives 5 minutes from now.
                FuelTicketController.instance.timeStamp_MP = GetTimestampDefault() + 60 * minuteForAddFuel;
                ObscuredPrefs.SetLong("fuelTimestamp", FuelTicketController.instance.timeStamp_MP);
            }
            if (fuelType == Currency.FuelSingle)
            {
                PlayerInfo.SetCurrency(Currency.FuelSingle, true, fuelAdd);
                FuelTicketController.instance.timeStamp_Single = GetTimestampDefault() + 60 * minuteForAddFuel;
                ObscuredPrefs.SetLong("fuelSingleTimestamp", FuelTicketController.instance.timeStamp_Single);
            }

            ObscuredPrefs.Save();

            PlayfabController.instance.SaveDataToPlayfab();
        }

        return timerText;
    }

    /// <summary>
    /// Seconds left until timeStamp by the same clock choice; negative once it has passed.
    /// </summary>
    public long GetTimeInSec(long timeStamp)
    {
        if (DailyRewards.instance.isInitialized)
            return timeStamp - (long)DailyRewards.instance.now.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
        else
            return timeStamp - (long)System.DateTime.Now.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
    }

    /// <summary>
    /// Current Unix seconds, from DailyRewards' clock when it is initialized, else from local time.
    /// </summary>
    public long GetTimestampDefault()
    {
        if (DailyRewards.instance.isInitialized)
            return (long)DailyRewards.instance.now.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
        else
            return (long)System.DateTime.Now.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
    }
}
