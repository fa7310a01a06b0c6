/*
 * Holds one mode's runtime progress and claimed flag. GetInfoAsString produces the
 * "Id,progress,True/False" entry that DailyModeController saves and parses back.
 */
using UnityEngine;

[System.Serializable]
public class DailyModeInfo
{
    public DailyModeData dailyModeData;
    public int progress;
    public bool isReceived;

    public DailyModeInfo(DailyModeData dailyModeData_, int progress_, bool isReceived_)
    {
        dailyModeData = dailyModeData_;
        progress = progress_;
        isReceived = isReceived_;
    }

    public string GetInfoAsString()
    {
        string result = string.Empty;

        // With no data the result is an empty string, which LoadModes skips as an entry without
        // three fields.
        if (dailyModeData != null)
        {
            result += (dailyModeData.Id);
            result += ("," + progress);
            result += ("," + isReceived);
        }

        return result;
    }

    /// <summary>
    /// Забрать награду
    /// </summary>
    public void GetRewards()
    {
        // Progress is not checked here; DailyModeController.GetRewards only calls this once
        // progress reaches progressMax.
        isReceived = true;

        for (int i = 0; i < dailyModeData.rewardList.Length; i++)
        {
            dailyModeData.rewardList[i].SaveReward();
        }
    }
}
