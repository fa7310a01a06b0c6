/*
 * Asset for a driver: icon, name, gold and money prices, a prefab and float modifiers for speed,
 * engine, nitro and reward. CrateData_Item.SaveReward adds it through PlayerInfo.AddDriver, and
 * the IData setters discard writes.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New DriverData", menuName = "Driver Data", order = 57)]
public class DriverData : ScriptableObject, IData {

    public Sprite icon_;
    public string displayName_;

    //Stats
    public int price_Gold;
    public int price_Money;

    public float change_Speed;
    public float change_Engine;
    public float change_Nitro;
    public float change_Reward;

    public GameObject prefab;

    public string displayName {
        get {
            return displayName_;
        }
        set {
        }
    }

    public Sprite icon {
        get {
            return icon_;
        }
        set {
        }
    }
}
