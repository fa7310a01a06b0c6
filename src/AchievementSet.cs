/*
 * Keeps one persistent object that unlocks Google Play Games achievements and posts scores to the
 * multiplayer leaderboard through Unity's Social API. Awake keeps the first copy in the static
 * instance and destroys later ones, so scenes that also hold this object make no duplicates and
 * callers go through instance. The reply callbacks discard the success flag, so a failed report is
 * neither retried nor logged.
 */
using UnityEngine;

/// <summary>
/// Google Play Games achievements and the multiplayer leaderboard named in GPGSIds. Reports are
/// sent only while the player is signed in.
/// </summary>
public class AchievementSet : MonoBehaviour
{
    public static AchievementSet instance;

    void Awake()
    {
        if (instance != null) { Destroy(gameObject); return; }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void FistGame() { Unlock(GPGSIds.achievement_newbie); }

    public void FistFightMP() { Unlock(GPGSIds.achievement_the_first_battle); }

    public void FistBlood() { Unlock(GPGSIds.achievement_first_blood); }

    public void Collector() { Unlock(GPGSIds.achievement_collector); }

    public void AvtoBegin() { Unlock(GPGSIds.achievement_the_car_owner); }

    public void Mechanic() { Unlock(GPGSIds.achievement_mechanic); }

    public void UnlockMP() { Unlock(GPGSIds.achievement_discoverer); }

    public void SetScoreLeaderboard(long score)
    {
        if (Social.localUser.authenticated)
            Social.ReportScore(score, GPGSIds.leaderboard_multiplayer_leaders, success => { });
    }

    public void ShowLeaderboard()
    {
        if (Social.localUser.authenticated)
            Social.ShowLeaderboardUI();
    }

    void Unlock(string id)
    {
        // Progress is a percentage, so 100.0 unlocks the achievement outright.
        if (Social.localUser.authenticated)
            Social.ReportProgress(id, 100.0, success => { });
    }
}
