/*
 * Asset describing a purchasable animation: icon, name, gold and money prices and an ID. The IData
 * properties expose icon_ and displayName_ for reading only, because both setters discard the
 * value.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New AnimationData", menuName = "Animation Data", order = 58)]
public class AnimationData : ScriptableObject, IData {

    public Sprite icon_;
    public string displayName_;

    //Stats
    public int price_Gold;
    public int price_Money;
    public int AnimationID;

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
