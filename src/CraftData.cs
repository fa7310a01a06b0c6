/*
 * Asset naming a craft with its icon; AllData matches craftName against car display names when
 * crediting crafts.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New CraftData", menuName = "Craft Data", order = 52)]
public class CraftData : ScriptableObject {

    public string craftName;
    public Sprite Icon;
}
