/*
 * Asset for an emoji pack: icon, name, gold and money prices and the emojis sprite array it
 * contains, exposed through IData with setters that do nothing.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New EmojiData", menuName = "Emoji Data", order = 60)]
public class EmojiData : ScriptableObject, IData {

    public Sprite icon_;
    public string displayName_;

    //Stats
    public int price_Gold;
    public int price_Money;

    public Sprite[] emojis;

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
