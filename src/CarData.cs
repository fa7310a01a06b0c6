/*
 * Asset for one car: icon, name, the craft count needed to unlock it, an offline prefab and base
 * engine, speed and nitro stats. Stat values grow linearly with level using the matching upgrade's
 * valKoef, fetched through AllData.Instance, so these getters need the catalogue loaded.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New CarData", menuName = "Car Data", order = 51)]
public class CarData : ScriptableObject, IData {

    public Sprite icon_;
    public string displayName_;

    /// <summary>
    /// AllData.AddCraftRandom compares the craft count against this value for exact equality to
    /// flag the car as newly completed.
    /// </summary>
    public int reqCraft;

    public GameObject prefabOffline;

    public int engineBase;
    public int speedBase;
    public int nitroBase;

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

    public int GetEngineByLevel(int level) {
        UpgradeData upgrade = AllData.Instance.GetUpgrade("Engine");
        // Linear growth: base 100, valKoef 0.1 and level 3 give 100 + 100 * 0.1 * 3 = 130; level 0
        // returns the base.
        return Mathf.RoundToInt(engineBase + (engineBase * upgrade.valKoef * level));
    }

    public int GetSpeedByLevel(int level) {
        UpgradeData upgrade = AllData.Instance.GetUpgrade("Speed");
        return Mathf.RoundToInt(speedBase + (speedBase * upgrade.valKoef * level));
    }

    public int GetNitroByLevel(int level) {
        UpgradeData upgrade = AllData.Instance.GetUpgrade("Nitro");
        return Mathf.RoundToInt(nitroBase + (nitroBase * upgrade.valKoef * level));
    }

    /// <summary>
    /// General form of the three getters above; an upgrade name other than Engine, Speed or Nitro
    /// leaves val at 0, so the result is 0.
    /// </summary>
    public int GetValByUpgradeAndLevel(UpgradeData upgrade, int level) {
        int val = 0;

        switch (upgrade.upgradeName) {
            case "Engine":
                val = engineBase;
                break;
            case "Speed":
                val = speedBase;
                break;
            case "Nitro":
                val = nitroBase;
                break;
        }

        return Mathf.RoundToInt(val + (val * upgrade.valKoef * level));
    }
}
