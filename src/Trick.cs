/*
 * Tracks one kind of stunt during a run. AddStat adds points to statTemp and opens a one-second
 * window. Update is a plain method on a non-MonoBehaviour class, so it must be called every frame.
 * During the window, Update shows the reward prompt through UI_RewardedAction once statTemp
 * reaches statMin, and drops the points if time runs out first. SaveStatAndReward turns the held
 * points into coins, using GetRewardKoef to scale them per type, then clears statTemp.
 */
using UnityEngine;

public class Trick
{
    public TrickType trickType;
    public float reward;
    public float statMin;
    public float statTemp;
    public float statResult;
    
    public float timerMin;
    public bool isTimerMin;

    public bool isView = false;
    public bool isSave = false;

    public Trick(TrickType trickType_, float reward_, float statMin_)
    {
        trickType = trickType_;
        reward = reward_;
        statMin = statMin_;
    }

    public void Update()
    {
        // AddStat never resets timerMin, so repeated adds share the one window that began with the
        // first add since the last reset.
        if (isTimerMin)
        {
            if (timerMin < 1f)
            {
                timerMin += Time.deltaTime;
                // Reaching the threshold ends the window early and keeps statTemp, so
                // SaveStatAndReward can still pay it out.
                if (statTemp >= statMin)
                {
                    isTimerMin = false;
                    timerMin = 0f;

                    if (UI_RewardedAction.instance)
                    {
                        UI_RewardedAction.instance.View(this);
                    }                    
                }
            }
            else
            {
                // The window expired below statMin, so the partial points are discarded.
                isTimerMin = false;
                timerMin = 0f;
                statTemp = 0;
            }
        }        
    }    

    public void AddStat(float amount)
    {
        statTemp += amount;

        isTimerMin = true;        

        // With int arguments Random.Range returns 0 to 99, so chance works as a percentage. Only
        // crash, crate and crash-force tricks shake the camera.
        float rand = Random.Range(0, 100);
        if (rand < CameraController.instance.chance)
        {
            if (trickType == TrickType.CollisionNum || trickType == TrickType.Crates || trickType == TrickType.CollisionForce)
            {
                CameraController.instance.Shake();
            }
        }        

        if (UI_Controller.instance && UI_Controller.instance.img_MedalBestProgress && AllData.Instance)
        {
            UI_Controller.instance.img_MedalBestProgress.fillAmount = AllData.Instance.GetMedalBestProgress();
        }
    }

    public void SaveStatAndReward()
    {
        // Points are divided by the type's factor. With reward 2 and statTemp 15, TwoWheels
        // (factor 0.1) pays 300 coins, while Crates (factor 1) pays 30.
        int coins = Mathf.RoundToInt((reward * statTemp) / GetRewardKoef());

        TrickDetect.instance.AllReward += coins;

        int money = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("money");
        money += coins;
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("money", money);

        statResult += statTemp;         

        UI_RewardedAction.instance.UpdateAllReward();

        // Cleared last, so a second call before any new points pays nothing.
        statTemp = 0;
    }

    public string GetTypeAsString()
    {
        switch (trickType)
        {
            case TrickType.TwoWheels:
                return SmartLocalization.Localisation.instance.GetText("trick_2wheels");
            case TrickType.Air:
                return SmartLocalization.Localisation.instance.GetText("trick_fly");
            case TrickType.CollisionNum:
                return SmartLocalization.Localisation.instance.GetText("trick_crash");
            case TrickType.CollisionForce:
                return SmartLocalization.Localisation.instance.GetText("trick_forceCrash");
            case TrickType.Crates:
                return SmartLocalization.Localisation.instance.GetText("trick_boxes");
            case TrickType.Money:
                return SmartLocalization.Localisation.instance.GetText("trick_coins");
            case TrickType.Flips:
                return SmartLocalization.Localisation.instance.GetText("trick_flips");
        }

        return string.Empty;
    }

    public float GetRewardKoef()
    {
        switch (trickType)
        {
            case TrickType.TwoWheels:
                return 0.1f;
            case TrickType.Air:
                return 0.1f;
        }

        // Every type except TwoWheels and Air uses factor 1, which means no scaling.
        return 1;
    }
}
