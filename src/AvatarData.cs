/*
 * Asset holding an avatar's icon and name for IData; assigning displayName or icon does nothing
 * because both setters are empty.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New AvatarData", menuName = "Avatar Data", order = 59)]
public class AvatarData : ScriptableObject, IData {

    public Sprite icon_;
    public string displayName_;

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
