using UnityEngine;

/// <summary>
/// The 3D crate of the crate-opening screen. setup shows the model of the crate's size closed,
/// Open lifts the lid, and each GetReward plays the reward flash once; the last one also hides
/// the emptied crate, which ends the show before the reward list opens.
/// </summary>
public class crateController : MonoBehaviour
{
    /// <summary>
    /// One model per Size, in the enum's order: Small, Medium, Big.
    /// </summary>
    public GameObject[] models;
    public GameObject lid;
    public GameObject rewardFx;

    public bool openState;

    public void setup(CrateData crateData)
    {
        for (int i = 0; i < models.Length; i++)
            models[i].SetActive(i == (int)crateData.size);
        lid.SetActive(true);
        rewardFx.SetActive(false);
        openState = false;
    }

    public void Open()
    {
        openState = true;
        lid.SetActive(false);
    }

    public void GetReward(bool isLast)
    {
        // Switching the flash off and on restarts it for every reward.
        rewardFx.SetActive(false);
        rewardFx.SetActive(true);
        if (isLast)
        {
            for (int i = 0; i < models.Length; i++)
                models[i].SetActive(false);
        }
    }
}
