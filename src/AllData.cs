    /*
     * Holds the game's catalogues of cars, crafts, upgrades, flags, colours, crates, drivers,
     * animations, avatars, emojis and medals as inspector-assigned arrays, served through one
     * persistent instance. Most name lookups scan their array in order and return the first match
     * or null; GetCar also logs an error, and GetCarID falls back to 0. Random pickers draw a
     * uniform index. Awake keeps the first instance alive across scene loads and destroys later
     * copies, and Start then caches the three upgrade records by name. Medal queries combine the
     * Medals array with live trick progress from TrickDetect when it exists.
     */
    using UnityEngine;

    public class AllData : MonoBehaviour {

        /// <summary>
        /// Set by the first Awake; other code, including CarData's stat getters, reaches the
        /// catalogues through it.
        /// </summary>
        public static AllData Instance;

        /// <summary>
        /// Array order defines the integer IDs used by GetCar(int), GetCraft(int) and GetCarID, so
        /// reordering entries in the inspector changes which item an ID means.
        /// </summary>
        public CarData[] Cars;
        public CraftData[] Crafts;
        public UpgradeData[] Upgrades;
        public FlagData[] Flags;
        public ColorData[] Colors;
        public CrateData[] Crates;
        public DriverData[] Drivers;
        public AnimationData[] Animations;
        public AvatarData[] Avatars;
        public EmojiData[] Emojis;
        public MedalData[] Medals;

        /// <summary>
        /// These three are cached by Start from Upgrades by name and stay null before Start runs or
        /// if no upgrade carries that exact name.
        /// </summary>
        [HideInInspector]
        public UpgradeData upgradeEngine;
        [HideInInspector]
        public UpgradeData upgradeSpeed;
        [HideInInspector]
        public UpgradeData upgradeNitro;

        void Awake() {
            // A later copy destroys MP_Controller.instance's object and its own object, and
            // returns before touching Instance, so the first catalogue stays in place.
            if (Instance != null) {
                Destroy(MP_Controller.instance.gameObject);
                Destroy(gameObject);
                return;
            }

            Instance = this;
            // Keeps the catalogue alive across scene loads so Instance stays valid after the scene
            // changes.
            DontDestroyOnLoad(gameObject);
            DontDestroyOnLoad(this);
        }

        void Start() {
            // Relies on Upgrades containing entries named exactly Engine, Speed and Nitro.
            upgradeEngine = GetUpgrade("Engine");
            upgradeSpeed = GetUpgrade("Speed");
            upgradeNitro = GetUpgrade("Nitro");
        }

        /// <summary>
        /// Matches on displayName; when nothing matches it logs an error and returns null.
        /// </summary>
        public CarData GetCar(string carName) {
            for (int i = 0; i < Cars.Length; i++) {
                if (Cars[i].displayName == carName) {
                    return Cars[i];
                }
            }

            Debug.LogError("Нет такой машины: " + carName);
            return null;
        }

        /// <summary>
        /// No bounds check: an ID outside 0 to Cars.Length - 1 throws.
        /// </summary>
        public CarData GetCar(int carID) {
            return Cars[carID];
        }

        public CarData GetCarRandom() {
            // The int overload of Random.Range excludes its upper bound, so every index from 0 to
            // Length - 1 can be drawn; an empty array makes the index invalid.
            return Cars[Random.Range(0, Cars.Length)];
        }

        /// <summary>
        /// An unknown name returns 0, the first car, so a miss looks the same as a real match at
        /// index 0.
        /// </summary>
        public int GetCarID(string carName) {
            for (int i = 0; i < Cars.Length; i++) {
                if (Cars[i].displayName == carName) {
                    return i;
                }
            }

            return 0;
        }

        /// <summary>
        /// Compares craftName rather than a display name; returns null when no craft matches.
        /// </summary>
        public CraftData GetCraft(string craftName) {
            for (int i = 0; i < Crafts.Length; i++) {
                if (Crafts[i].craftName == craftName) {
                    return Crafts[i];
                }
            }

            return null;
        }

        public CraftData GetCraft(int craftID) {
            return Crafts[craftID];
        }

        public CraftData GetCraftRandom() {
            return Crafts[Random.Range(0, Crafts.Length)];
        }

        /// <summary>
        /// Draws a random craft and credits one craft to the car whose displayName equals the
        /// craft's craftName, so each craft's name must match a car.
        /// </summary>
        public CraftData AddCraftRandom() {
            CraftData craft = GetCraftRandom();
            CarData car = GetCar(craft.craftName);
            CarInfo carInfo = PlayerInfo.GetCarProgress(car.displayName, true);

            carInfo.crafts++;
            // newCar is set only by the craft that makes the count equal reqCraft: with reqCraft
            // 10, the craft taking the count from 9 to 10 sets it, and an 11th craft clears it
            // again.
            if (carInfo.crafts == car.reqCraft) {
                PlayerInfo.newCar = car;
            } else {
                PlayerInfo.newCar = null;
            }

            PlayerInfo.SetCarProgress(carInfo);
            return craft;
        }

        public UpgradeData GetUpgrade(string upgradeName) {
            for (int i = 0; i < Upgrades.Length; i++) {
                if (Upgrades[i].upgradeName == upgradeName) {
                    return Upgrades[i];
                }
            }

            return null;
        }

        public FlagData GetFlag(string flagName) {
            for (int i = 0; i < Flags.Length; i++) {
                if (Flags[i].displayName == flagName) {
                    return Flags[i];
                }
            }

            return null;
        }

        public FlagData GetFlagRandom() {
            return Flags[Random.Range(0, Flags.Length)];
        }

        public ColorData GetColor(string colorName) {
            for (int i = 0; i < Colors.Length; i++) {
                if (Colors[i].displayName == colorName) {
                    return Colors[i];
                }
            }

            return null;
        }

        public ColorData GetColorRandom() {
            return Colors[Random.Range(0, Colors.Length)];
        }

        public CrateData GetCrate(string crateName) {
            for (int i = 0; i < Crates.Length; i++) {
                if (Crates[i].crateName == crateName) {
                    return Crates[i];
                }
            }

            return null;
        }

        public CrateData GetCrateRandom() {
            return Crates[Random.Range(0, Crates.Length)];
        }

        public DriverData GetDriver(string driverName) {
            for (int i = 0; i < Drivers.Length; i++) {
                if (Drivers[i].displayName == driverName) {
                    return Drivers[i];
                }
            }

            return null;
        }

        public DriverData GetDriverRandom() {
            return Drivers[Random.Range(0, Drivers.Length)];
        }

        public AnimationData GetAnimation(string AnimationName) {
            for (int i = 0; i < Animations.Length; i++) {
                if (Animations[i].displayName == AnimationName) {
                    return Animations[i];
                }
            }

            return null;
        }

        public AnimationData GetAnimationRandom() {
            return Animations[Random.Range(0, Animations.Length)];
        }

        public AvatarData GetAvatar(string AvatarName) {
            for (int i = 0; i < Avatars.Length; i++) {
                if (Avatars[i].displayName == AvatarName) {
                    return Avatars[i];
                }
            }

            return null;
        }

        public AvatarData GetAvatarRandom() {
            return Avatars[Random.Range(0, Avatars.Length)];
        }

        public EmojiData GetEmoji(string EmojiName) {
            for (int i = 0; i < Emojis.Length; i++) {
                if (Emojis[i].displayName == EmojiName) {
                    return Emojis[i];
                }
            }

            return null;
        }

        public EmojiData GetEmojiRandom() {
            return Emojis[Random.Range(0, Emojis.Length)];
        }

        /// <summary>
        /// Returns the first medal for that trick, or null when none uses it.
        /// </summary>
        public MedalData GetMedal(TrickType trick) {
            for (int i = 0; i < Medals.Length; i++) {
                if (Medals[i].trick == trick) {
                    return Medals[i];
                }
            }

            return null;
        }

        /// <summary>
        /// A medal counts as finished when its progress divided by valMax reaches 1; without a
        /// TrickDetect instance the result is false.
        /// </summary>
        public bool IsHasMedalFinished() {
            for (int i = 0; i < Medals.Length; i++) {
                if (TrickDetect.instance && (TrickDetect.instance.GetProgress(Medals[i].trick) / Medals[i].valMax) >= 1) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Index 0 holds experience and 1 holds money, summed over every complete medal.
        /// </summary>
        public int[] GetMedalRewardAll() {
            int[] rewards = new int[2];

            for (int i = 0; i < Medals.Length; i++) {
                // Same completion test as IsHasMedalFinished; two finished medals worth 50 and 30
                // experience give rewards[0] = 80.
                if (TrickDetect.instance && (TrickDetect.instance.GetProgress(Medals[i].trick) / Medals[i].valMax) >= 1) {
                    rewards[0] += Medals[i].reward_Exp;
                    rewards[1] += Medals[i].reward_Money;
                }
            }

            return rewards;
        }

        /// <summary>
        /// Returns the highest progress ratio over all medals, unclamped, so it can exceed 1; it
        /// stays 0 when TrickDetect is absent or no medal has positive progress.
        /// </summary>
        public float GetMedalBestProgress() {
            float progressBest = 0;
            float progressCurr = 0;

            if (TrickDetect.instance) {
                for (int i = 0; i < Medals.Length; i++) {
                    progressCurr = (TrickDetect.instance.GetProgress(Medals[i].trick) / Medals[i].valMax);
                    if (progressBest < progressCurr) {
                        progressBest = progressCurr;
                    }
                }
            }

            return progressBest;
        }
    }
