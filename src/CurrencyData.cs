/*
 * Asset for a currency reward: icon, name and the Currency value that CrateData_Item.SaveReward
 * passes to PlayerInfo.SetCurrency; the IData setters ignore writes.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New CurrencyData", menuName = "Currency Data", order = 56)]
public class CurrencyData : ScriptableObject, IData {

    public Sprite icon_;
    public string displayName_;

    public Currency currency;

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
