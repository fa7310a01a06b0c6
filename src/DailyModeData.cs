/*
 * Configures one daily mode as an asset: the mode logic to run, its scene and car, the tickets
 * granted on rotation, the progress goal and the rewards.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New DailyModeData", menuName = "DailyMode Data", order = 60)]
public class DailyModeData : ScriptableObject
{
    public DailyModeType mode;
    public string Id;
    public string displayName;
    public string description;
    public Sprite icon;
    public string scene;
    public GameObject car;

    public int ticketsAdd;


    public int progressMax;

    public CrateData_Item[] rewardList;
}
