    /*
     * Defines crates and the rewards inside them. Each CrateData_Item pairs a reward asset with a
     * count and optional target cars, and SaveReward checks the asset's concrete type to apply it
     * to player progress through PlayerInfo. CrateData holds timing, prices and the reward list:
     * GetItemRandom draws a non-currency item and, if it lists no cars, stores a random available
     * car in carRandom, which GetCarNames shows and SaveReward consumes and clears.
     * GetItemCurrency looks up currency entries separately, and the reset helpers return deadlines
     * in seconds since the Unix epoch from the DailyRewards clock.
     */
    using System.Collections.Generic;
    using UnityEngine;
    using NiobiumStudios;

    [System.Serializable]
    public class CrateData_Item {
        /// <summary>
        /// Typed as ScriptableObject so any reward asset can be assigned; SaveReward and the UI
        /// read it through IData, so it needs to be one of the IData types.
        /// </summary>
        public ScriptableObject craft;
        public List<CarData> cars;
        /// <summary>
        /// Written by CrateData.GetItemRandom and cleared at the end of SaveReward, so the car
        /// drawn for display is the one that gets the reward.
        /// </summary>
        public CarInfo carRandom;

        /// <summary>
        /// Amount granted by SaveReward and shown as xN by UI_DailyModeItem.
        /// </summary>
        public int num;
        public int num_min;
        public int num_max;

        /// <summary>
        /// Lists the cars separated by commas, so two cars named A and B give A,B; with no list it
        /// shows the drawn car's name, or Random when none was drawn.
        /// </summary>
        public string GetCarNames() {
            string names = string.Empty;

            if (cars != null && cars.Count > 0) {
                for (int i = 0; i < cars.Count; i++) {
                    if (i > 0) {
                        names += ",";
                    }
                    names += "" + cars[i].displayName;
                }
            } else if (carRandom != null) {
                names = "" + carRandom.carName;
            } else {
                names = "Random";
            }

            return names;
        }

        public void SaveReward() {
            IData data = craft as IData;

            // Each type test is independent, so the asset is applied by whichever branch matches
            // its type; a car asset adds num crafts to that car's progress. A null or non-IData
            // asset matches no branch and only clears carRandom.
            if (data as CarData) {
                CarInfo car = PlayerInfo.GetCarProgress(data.displayName, true);
                car.crafts += num;
                PlayerInfo.SetCarProgress(car);
            }

            if (data as CurrencyData) {
                CurrencyData curr = data as CurrencyData;
                PlayerInfo.SetCurrency(curr.currency, true, num);
            }

            // Flags and colours go to every listed car, or to one random available car when none
            // are listed: the one drawn and shown with the entry, if any.
            if (data as FlagData || data as ColorData) {
                if (cars != null && cars.Count > 0) {
                    for (int i = 0; i < cars.Count; i++) {
                        SaveRewardToCar(data, PlayerInfo.GetCarProgress(cars[i].displayName, true));
                    }
                } else {
                    SaveRewardToCar(data, carRandom != null ? PlayerInfo.GetCarProgress(carRandom.carName, true) : PlayerInfo.GetRandomAvailableCarInfo());
                }
            }

            if (data as DriverData) {
                // Drivers, animations and avatars follow the same pattern: add the item, then save
                // that list straight away.
                PlayerInfo.AddDriver(data as DriverData, false);
                PlayerInfo.SaveDrivers();
            }

            if (data as AnimationData) {
                PlayerInfo.AddAnimation(data as AnimationData, false);
                PlayerInfo.SaveAnimations();
            }

            if (data as AvatarData) {
                PlayerInfo.AddAvatar(data as AvatarData, false);
                PlayerInfo.SaveAvatars();
            }

            // Cleared so a later save of this item without a fresh draw takes a new random
            // available car instead of reusing the old one.
            carRandom = null;
        }

        /// <summary>
        /// Adds a flag or colour to the given car's progress; other types are ignored.
        /// </summary>
        void SaveRewardToCar(IData reward, CarInfo car) {
            if (reward as FlagData) {
                car.AddFlag(reward as FlagData, false);
            }

            if (reward as ColorData) {
                car.AddColor(reward as ColorData, false);
            }
        }
    }

    [CreateAssetMenu(fileName = "New CrateData", menuName = "Crate Data", order = 56)]
    public class CrateData : ScriptableObject {
        public string crateName;
        public string displayName;

        public Size size;
        public Sprite icon;
        public Texture skin;

        public int numFree_Max;
        public int ID_Notification;

        public int timeRecovery_day;
        public int timeRecovery_hour;
        public int timeRecovery_min;

        public int price_Gold_x1;
        public int price_Money_x1;

        public int price_Gold_x5;
        public int price_Money_x5;

        public CrateData_Item[] rewardList;
        public int rewardNum;

        /// <summary>
        /// One day, 2 hours and 30 minutes give 86400 + 7200 + 1800 = 95400 seconds.
        /// </summary>
        public int GetTimeRecoveryInSeconds() {
            return (timeRecovery_day * 86400) + (timeRecovery_hour * 3600) + (timeRecovery_min * 60);
        }

        /// <summary>
        /// Current DailyRewards time in seconds since the Unix epoch, plus 86400 seconds, which is
        /// one day.
        /// </summary>
        public long ResetTimerFreeDay() {
            return (long)DailyRewards.GetInstance().now.Subtract(
                new System.DateTime(1970, 1, 1)).TotalSeconds + 86400;
        }

        /// <summary>
        /// Same timestamp shifted by this crate's recovery time instead of a full day.
        /// </summary>
        public long ResetTimer() {
            return (long)DailyRewards.GetInstance().now.Subtract(
                new System.DateTime(1970, 1, 1)).TotalSeconds + GetTimeRecoveryInSeconds();
        }

        /// <summary>
        /// Currency items are excluded here; GetItemCurrency fetches them instead.
        /// </summary>
        public CrateData_Item GetItemRandom() {
            List<CrateData_Item> itemList = new List<CrateData_Item>();

            for (int i = 0; i < rewardList.Length; i++) {
                if (rewardList[i].craft as CurrencyData) {
                    continue;
                }

                itemList.Add(rewardList[i]);
            }

            // Needs at least one non-currency item; with none, itemList is empty and
            // itemList[index] is out of range.
            int index = Random.Range(0, itemList.Count);
            if (index == itemList.Count) {
                index = itemList.Count - 1;
            }

            // The drawn car is stored on the crate's own item object, so it lasts until SaveReward
            // clears it or the next draw replaces it.
            if (itemList[index].cars == null || itemList[index].cars.Count == 0) {
                itemList[index].carRandom = PlayerInfo.GetRandomAvailableCarInfo();
            } else {
                itemList[index].carRandom = null;
            }

            return itemList[index];
        }

        /// <summary>
        /// Returns the first item whose asset is a CurrencyData of the given currency, or null.
        /// </summary>
        public CrateData_Item GetItemCurrency(Currency currency) {
            for (int i = 0; i < rewardList.Length; i++) {
                if (rewardList[i].craft as CurrencyData) {
                    CurrencyData curr = rewardList[i].craft as CurrencyData;
                    if (curr.currency == currency) {
                        return rewardList[i];
                    }
                }
            }

            return null;
        }
    }
