/*
 * Holds one car's upgrade levels, current flag and color, and owned flags and colors, and converts
 * them to and from a text record. The constructor takes the record's fields already separated and
 * resolves names through AllData.Instance; GetInfoAsString writes the same nine space-separated
 * fields back. Every mutator ends with PlayerInfo.SetCarProgress(this), so each change is
 * persisted at once, and analytics calls are made only when AnalyticEvents.instance exists.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarInfo
{
    public CarInfo(string carName_, int crafts_, int engine_, int speed_, int nitro_, string flag_, string color_, string flags_inventory_str, string color_inventory_str)
    {
        carName = carName_;
        crafts = crafts_;
        engine = engine_;
        speed = speed_;
        nitro = nitro_;

        flag_curr = AllData.Instance.GetFlag(flag_);
        color_curr = AllData.Instance.GetColor(color_);

        flags_inventory = new List<FlagData>();
        colors_inventory = new List<ColorData>();

        char craftSeparator = ',';

        // The string "0" stands for an empty inventory, matching what GetInfoAsString writes; any
        // other value is split on commas, so "Red,Blue" adds two entries.
        if (flags_inventory_str != "0")
        {
            string[] flags_inventory_info = flags_inventory_str.Split(craftSeparator);

            for (int i = 0; i < flags_inventory_info.Length; i++)
            {
                flags_inventory.Add(AllData.Instance.GetFlag(flags_inventory_info[i]));
            }
        }

        if (color_inventory_str != "0")
        {
            string[] colors_inventory_info = color_inventory_str.Split(craftSeparator);

            for (int i = 0; i < colors_inventory_info.Length; i++)
            {
                colors_inventory.Add(AllData.Instance.GetColor(colors_inventory_info[i]));
            }
        }
    }

    /// <summary>
    /// Fields in order are name, crafts, engine, speed, nitro, current flag, current color, flag
    /// inventory and color inventory; a missing current item or empty inventory is written as 0, so
    /// a result can read "Car 2 1 0 3 Red 0 Red,Green 0".
    /// </summary>
    public string GetInfoAsString()
    {
        string info = string.Empty;
        info += string.Empty + carName;
        info += " " + crafts;
        info += " " + engine;
        info += " " + speed;
        info += " " + nitro;

        if (flag_curr)
            info += " " + flag_curr.displayName;
        else
            info += " " + 0;
        
        if (color_curr)
            info += " " + color_curr.displayName;
        else
            info += " " + 0;

        // The first name gets the space separator and later ones a comma, so the list stays one
        // token that the constructor can split again as long as names contain no spaces or commas.
        if (flags_inventory.Count > 0)
        {
            for (int i = 0; i < flags_inventory.Count; i++)
            {
                if (i > 0)
                {
                    info += ",";
                    info += string.Empty + flags_inventory[i].displayName;
                }
                else
                    info += " " + flags_inventory[i].displayName;
            }
        }
        else
            info += " " + 0;

        if (colors_inventory.Count > 0)
        {
            for (int i = 0; i < colors_inventory.Count; i++)
            {
                if (i > 0)
                {
                    info += ",";
                    info += string.Empty + colors_inventory[i].displayName;
                }
                else
                    info += " " + colors_inventory[i].displayName;
            }
        }
        else
            info += " " + 0;

        return info;
    }

    /// <summary>
    /// Same layout with random engine and speed levels from 0 to maxLevel minus one (the int
    /// overload of Random.Range excludes the top), a random flag and color, and both inventories
    /// written as 0; crafts and nitro keep their values.
    /// </summary>
    public string GetRandomInfoAsString()
    {
        string info = string.Empty;
        info += string.Empty + carName;
        info += " " + crafts;
        info += " " + UnityEngine.Random.Range(0, AllData.Instance.upgradeEngine.maxLevel);
        info += " " + UnityEngine.Random.Range(0, AllData.Instance.upgradeSpeed.maxLevel);
        info += " " + nitro;
        info += " " + AllData.Instance.GetFlagRandom().displayName;
        info += " " + AllData.Instance.GetColorRandom().displayName;
        info += " " + 0;
        info += " " + 0;
        return info;
    }

    /// <summary>
    /// Unknown names give 0 rather than an error.
    /// </summary>
    public int GetUpgrade(string upgradeName)
    {
        switch (upgradeName)
        {
            case "Engine":
                return engine;
            case "Speed":
                return speed;
            case "Nitro":
                return nitro;
            default:
                return 0;
        }
    }

    /// <summary>
    /// An unknown name changes no level and sends no analytics, yet the car is still written
    /// through SetCarProgress.
    /// </summary>
    public void SetUpgrade(string upgradeName)    // записываем апгрейд
    {
        if (upgradeName == "Engine")
            engine++;
        else if (upgradeName == "Speed")
            speed++;
        else if (upgradeName == "Nitro")
            nitro++;

        PlayerInfo.SetCarProgress(this);                           // записываем параметры машины

        // The reported level is the value after the increment, so an engine at 2 is sent as "3".
        if (upgradeName == "Engine")
        {
            if (AnalyticEvents.instance)
                AnalyticEvents.instance.MP_Upgrade(upgradeName, string.Empty + engine);
        }
        else if (upgradeName == "Speed")
        {
            if (AnalyticEvents.instance)
                AnalyticEvents.instance.MP_Upgrade(upgradeName, string.Empty + speed);
        }
        else if (upgradeName == "Nitro")
        {
            if (AnalyticEvents.instance)
                AnalyticEvents.instance.MP_Upgrade(upgradeName, string.Empty + nitro);
        }
    }

    /// <summary>
    /// With isApplyToCurrCar false the flag only joins the inventory; the inventory never takes a
    /// duplicate, and analytics fire only when the current flag actually changes.
    /// </summary>
    public void AddFlag(FlagData flag, bool isApplyToCurrCar = true)
    {
        if (isApplyToCurrCar)
        {
            if (flag_curr != flag)
            {
                if (AnalyticEvents.instance)
                    AnalyticEvents.instance.MP_VisUpgrade("flag");
            }

            flag_curr = flag;
        }
        if (!flags_inventory.Contains(flag))
            flags_inventory.Add(flag);

        PlayerInfo.SetCarProgress(this);                           // записываем параметры машины
    }

    /// <summary>
    /// Clears the current flag but leaves it in the inventory, so it serializes as 0 while
    /// remaining owned.
    /// </summary>
    public void DelFlag()
    {
        flag_curr = null;
        PlayerInfo.SetCarProgress(this);                           // записываем параметры машины
    }

    public void AddColor(ColorData color, bool isApplyToCurrCar = true)
    {
        if (isApplyToCurrCar)
        {
            if (color_curr != color)
            {
                if (AnalyticEvents.instance)
                    AnalyticEvents.instance.MP_VisUpgrade("color");
            }
            
            color_curr = color;
        }
        if (!colors_inventory.Contains(color))
            colors_inventory.Add(color);

        PlayerInfo.SetCarProgress(this);                           // записываем параметры машины
    }

    public void DelColor()
    {
        color_curr = null;
        PlayerInfo.SetCarProgress(this);                           // записываем параметры машины
    }

    public string carName;
    public int crafts;
    public int engine;
    public int speed;
    public int nitro;
    public FlagData flag_curr;
    public List<FlagData> flags_inventory;
    public ColorData color_curr;
    public List<ColorData> colors_inventory;
}
