/*
 * Asset for a purchasable car colour: the Color to apply, an icon, a name and gold and money
 * prices, with icon and name read through IData and setters that ignore writes.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New ColorData", menuName = "Color Data", order = 55)]
public class ColorData : ScriptableObject, IData {

    public Color color;

    public Sprite icon_;
    public string displayName_;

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
