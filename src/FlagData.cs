/*
 * Asset for a car flag: icon, name, the texture to display and gold and money prices; SaveReward
 * applies it to cars through CarInfo.AddFlag, and the IData setters ignore writes.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New FlagData", menuName = "Flag Data", order = 54)]
public class FlagData : ScriptableObject, IData {

    public Sprite icon_;
    public string displayName_;

    public Texture texture;

    //Stats
    public int price_Gold;
    public int price_Money;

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
