using UnityEngine;

namespace Host
{
    /// <summary>
    /// Wires the scene components that hold catalogue data, as their scene would: from the assets of
    /// <see cref="Assets"/> (in file order) or the component's own entry in Catalogue/&lt;Component&gt;.json.
    /// </summary>
    public static class Catalogue
    {
        /// <summary>Every car, craft, upgrade ("Engine", "Speed", "Nitro"), flag, colour, crate (Small, Medium, Big),
        /// driver, animation, avatar, emoji set and medal.</summary>
        public static void WireAllData(AllData allData)
        {
            allData.Cars = Assets.All<CarData>();
            allData.Crafts = Assets.All<CraftData>();
            allData.Upgrades = Assets.All<UpgradeData>();
            allData.Flags = Assets.All<FlagData>();
            allData.Colors = Assets.All<ColorData>();
            allData.Crates = Assets.All<CrateData>();
            allData.Drivers = Assets.All<DriverData>();
            allData.Animations = Assets.All<AnimationData>();
            allData.Avatars = Assets.All<AvatarData>();
            allData.Emojis = Assets.All<EmojiData>();
            allData.Medals = Assets.All<MedalData>();
        }

        /// <summary>The single-player car prefabs (their index is the car id of the prefs) and the two wheel sets.</summary>
        public static void WireCarsList(CarsList carsList)
        {
            Assets.Fill(carsList, "CarsList");
        }

        public static void WireLocations(LocationsController locations)
        {
            locations.areasData = Assets.All<AreaData>();
        }

        /// <summary>One mode per DailyModeType, in rotation order.</summary>
        public static void WireDailyModes(DailyModeController dailyModes)
        {
            dailyModes.dailyModes = Assets.All<DailyModeData>();
        }

        /// <summary>The ten tasks the day's five are drawn from.</summary>
        public static void WireTasks(TaskController tasks)
        {
            tasks.taskList = Assets.All<Task_>();
        }

        /// <summary>The seven daily rewards.</summary>
        public static void WireDailyRewards(DRController dailyRewards)
        {
            Assets.Fill(dailyRewards, "DRController");
        }

        /// <summary>Prize icons (rim and tyre lists as long as CarsList's wheel sets), chances and ranges.</summary>
        public static void WireRoulette(RouletteController roulette)
        {
            Assets.Fill(roulette, "RouletteController");
        }

        /// <summary>The tutorial's car (credited on the first track) and its two maps.</summary>
        public static void WireTutorial(TutorialController tutorial)
        {
            Assets.Fill(tutorial, "TutorialController");
        }
    }
}
