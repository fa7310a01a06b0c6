/*
 * Asset describing an upgrade: name, description, icon, value label, linear price settings, the
 * valKoef growth factor that CarData applies to base stats, and a maximum level.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New UpgradeData", menuName = "Upgrade Data", order = 53)]
public class UpgradeData : ScriptableObject {

    public string upgradeName;
    public string upgradeDesc;

    public Sprite upgradeIcon;
    public string upgradeValName;

    public int priceBase;
    public float priceKoef;

    public float valKoef;

    public int maxLevel;

    //Стоимость по левелу
    public int GetPriceByLevel(int level) {
        // priceBase 200, priceKoef 0.5 and level 2 give 200 + 200 * 0.5 * 2 = 400, rounded to the
        // nearest integer.
        return Mathf.RoundToInt(priceBase + (priceBase * priceKoef * level));
    }
}
