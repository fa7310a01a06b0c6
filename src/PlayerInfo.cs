/*
 * Holds the player's online profile in static fields and moves it between three forms: live
 * objects, ObscuredPrefs entries and one slash-separated string used for cloud saves.
 * GetAllInfoAsString builds that string in a fixed field order, and Load(str) reads it back by
 * index. The cloud load keeps the larger of the local and cloud values for money, gold and the
 * reward day, keeps the longer list for drivers, animations, avatars and emojis, and then rewrites
 * prefs. With no string, Load rebuilds everything from prefs and passes it on to the cloud-save
 * helpers. Each collection has a Load/Save pair that uses space-separated entries and
 * comma-separated fields, and each car is stored under its own prefs key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public static class PlayerInfo 
{
    public static string username;

    public static int fuel_Max = 10;
    public static int gold;
    public static int money;

    public static int fuel;
    public static long fuelTimestamp;

    public static int currentCar_MP;
    public static CarData newCar = null;
    /// <summary>
    /// Each Load method assigns a new list instead of clearing the old one, so any reference to a
    /// list taken before a load no longer sees later changes.
    /// </summary>
    public static List<CrateInfo> crates = new List<CrateInfo>();
    public static List<DriverInfo> drivers = new List<DriverInfo>();
    public static List<AnimationInfo> animations = new List<AnimationInfo>();
    public static List<AvatarInfo> avatars = new List<AvatarInfo>();
    public static List<EmojiInfo> emojis = new List<EmojiInfo>();

    public static bool isCanChangeUsernameFree;
    public static bool isAvailableMP;

    public static string GetAllInfoAsString()
    {
        string str = string.Empty;

        //Имя игрока
        if (username == string.Empty)
        {
            Debug.Log("username empty");
            Load();
            return string.Empty;
        }

        str += string.Empty + username;
        // Load depends on this index order: 0 name, 1 online fuel, 2 money, 3 gold, 4 free-rename
        // flag, 5 current car, 6 crates, 7 drivers, 8 animations, 9 avatars, 10 emojis, 11 cars,
        // 12 reward day, 13 areas, 14 locations, 15 online-access flag.
        str += "/" + FuelTicketController.instance.fuel_MP; //Топливо MP
        str += "/" + money;
        str += "/" + gold;
        str += "/" + isCanChangeUsernameFree;
        // The lists use spaces, commas and '&' inside their parts; a '/' inside any part, the
        // username included, would shift every later index that Load reads.
        str += "/" + currentCar_MP;
        //Ящичики
        str += "/" + GetCratesAsString();
        str += "/" + GetDriversAsString();
        str += "/" + GetAnimationsAsString();
        str += "/" + GetAvatarsAsString();
        str += "/" + GetEmojisAsString();
        //Машины
        str += "/" + GetCarsAsString();
        str += "/" + DRController.instance.rewardCurr;
        str += "/" + LocationsController.instance.GetAreasProgressAsString();
        str += "/" + LocationsController.instance.GetLocationsProgressAsString();

        str += "/" + isAvailableMP;




        return str;
    }

    private static string GetCratesAsString()
    {
        string str = string.Empty;
        for(int i = 0; i < crates.Count; i++)
        {
            // Entries are joined by single spaces to match the split in LoadCrates; an empty list
            // gives an empty field.
            if(i > 0) str += " ";
            str += string.Empty + crates[i].GetInfoAsString();
        }

        return str;
    }

    private static string GetDriversAsString()
    {
        string str = string.Empty;
        for(int i = 0; i < drivers.Count; i++)
        {
            if(i > 0) str += " ";
            str += string.Empty + drivers[i].GetInfoAsString();
        }

        return str;
    }

    private static string GetAnimationsAsString()
    {
        string str = string.Empty;
        for (int i = 0; i < animations.Count; i++)
        {
            if (i > 0) str += " ";
            str += string.Empty + animations[i].GetInfoAsString();
        }

        return str;
    }

    private static string GetAvatarsAsString()
    {
        string str = string.Empty;
        for (int i = 0; i < avatars.Count; i++)
        {
            if (i > 0) str += " ";
            str += string.Empty + avatars[i].GetInfoAsString();
        }

        return str;
    }

    private static string GetEmojisAsString()
    {
        string str = string.Empty;
        for (int i = 0; i < emojis.Count; i++)
        {
            if (i > 0) str += " ";
            str += string.Empty + emojis[i].GetInfoAsString();
        }

        return str;
    }

    /// <summary>
    /// Only cars that have a prefs record (keyed by display name) are written. Records are joined
    /// with '&amp;', and each one is space-separated. The '&amp;' goes only between written
    /// records, so the result never starts with it.
    /// </summary>
    private static string GetCarsAsString()
    {

        string str = string.Empty;
        for(int i = 0; i < AllData.Instance.Cars.Length; i++)
        {
            if(ObscuredPrefs.HasKey(AllData.Instance.Cars[i].displayName))
            {
                // GetCarProgress also rewrites the record, and it pads a seven-field record to
                // nine fields.
                CarInfo carInfo = GetCarProgress(AllData.Instance.Cars[i].displayName);
                if (str != string.Empty) str += "&";
                str += string.Empty + carInfo.GetInfoAsString();
            }
        }

        return str;
    }

    public static void Load(string str = "")
    {
        Debug.Log("PLAYER LOAD: " + str);

        // The online fuel refill time is read from prefs on both the cloud and the local path.
        LoadFuel();

        if(str != string.Empty)
        {
            char[] charSeparators = new char[] { '/' };
            string[] split = str.Split(charSeparators);

            // A cloud string with an empty name is treated as absent, and the local path runs
            // instead.
            if(split[0] == string.Empty)
            {
                Debug.Log("У игрока пустое имя, значит грузим все же из локальных данных: " + str);
                Load();
                return;
            }

            username = split[0];
            // Indexes up to 10 are read without a length check, and bool.Parse and int.Parse throw
            // on malformed text, so the string needs at least 11 well-formed parts.
            isCanChangeUsernameFree = bool.Parse(split[4]);
            currentCar_MP = int.Parse(split[5]);

            FuelTicketController.instance.fuel_MP = int.Parse(split[1]);

            int localMoney = ObscuredPrefs.GetInt("MP_money");
            // Local money is kept only when it is higher than the cloud value: local 500 and cloud
            // 300 gives 500, and a tie takes the cloud value.
            if(localMoney > int.Parse(split[2]))
            {
                money = localMoney;
                Debug.Log("Используем локальный прогресс по деньгам, т.к. он больше, чем прогресс в облаке");
            }
            else
            {
                money = int.Parse(split[2]);
            }

            int localGold = ObscuredPrefs.GetInt("MP_gold");
            if(localGold > int.Parse(split[3]))
            {
                gold = localGold;
                Debug.Log("Используем локальный прогресс по золоту, т.к. он больше, чем прогресс в облаке");
            }
            else
                gold = int.Parse(split[3]);
            
            // Crates take the cloud entries as given, without the local comparison that the other
            // lists use.
            LoadCrates(split[6]);
            LoadDrivers(split[7]);
            LoadAnimations(split[8]);
            LoadAvatars(split[9]);
            LoadEmojis(split[10]);

            // Older strings with fewer parts fall back to local data field by field; without a
            // cars field, LoadAndSaveCars keeps the local car records.
            if(split.Length >= 12)
                LoadAndSaveCars(split[11]);
            else
                LoadAndSaveCars();

            if (split.Length >= 13)
            {
                // Same rule as for money: the higher reward day wins.
                var localReward = ObscuredPrefs.GetInt("rewardCurr");
                if (localReward > int.Parse(split[12]))
                {
                    DRController.instance.rewardCurr = localReward;
                }
                else
                {
                    DRController.instance.rewardCurr = int.Parse(split[12]);
                }
            }
            else
                DRController.instance.rewardCurr = ObscuredPrefs.GetInt("rewardCurr");
            // rewardCurr must be set before LoadData, because LoadData writes it back to prefs.
            DRController.instance.LoadData();

            if (split.Length >= 15)
            {
                LocationsController.instance.LoadData(split[13], split[14]);
            }
            else
            {
                LocationsController.instance.LoadData();
            }

            if (split.Length >= 16)
            {
                isAvailableMP = bool.Parse(split[15]);
            }
            else
            {
                isAvailableMP = ObscuredPrefs.GetBool("accessMP", false);
            }

            Debug.Log("Перезаписываем префсы данными из плейфаба");
            // Prefs are overwritten with the merged values so that the next local load matches
            // them; the "currenCar_MP" key here must match the key read on the local path.
            ObscuredPrefs.SetString("username", username);
            ObscuredPrefs.SetInt("MP_fuel", FuelTicketController.instance.fuel_MP);
            ObscuredPrefs.SetInt("MP_money", money);
            ObscuredPrefs.SetInt("MP_gold", gold);
            ObscuredPrefs.SetBool("isCanChangeUsernameFree", isCanChangeUsernameFree);
            ObscuredPrefs.SetInt("currenCar_MP", currentCar_MP);
            ObscuredPrefs.SetInt("rewardCurr", DRController.instance.rewardCurr);
            ObscuredPrefs.SetBool("accessMP", isAvailableMP);

            // The unlock button shows only while online play is not yet available.
            UI_Garage_controller.instance.btnPlayMPOpen.SetActive(!isAvailableMP);

            // Each Save call writes the list loaded above back under its own key.
            SaveCrates();
            SaveDrivers();
            SaveAnimations();
            SaveAvatars();
            SaveEmojis();
        }
        else //Если облачные данные отсутствуют - используем локальные
        {
            Debug.Log("Используем локальные сохранения");
            // On a first local launch the name defaults to the device name and online fuel to its
            // maximum.
            username = ObscuredPrefs.GetString("username", SystemInfo.deviceName);
            FuelTicketController.instance.fuel_MP = ObscuredPrefs.GetInt("MP_fuel", FuelTicketController.instance.fuel_MP_Max);
            money = ObscuredPrefs.GetInt("MP_money");
            gold = ObscuredPrefs.GetInt("MP_gold");
            // A new player gets one free rename.
            isCanChangeUsernameFree = ObscuredPrefs.GetBool("isCanChangeUsernameFree", true);
            isAvailableMP = ObscuredPrefs.GetBool("accessMP", false);

            UI_Garage_controller.instance.btnPlayMPOpen.SetActive(!isAvailableMP);

            if (MP_Controller.instance.isTestRich)
            {
            }

            currentCar_MP = ObscuredPrefs.GetInt("currenCar_MP", 0);
            // Makes sure the current car has a prefs record; GetCarProgress creates a zeroed one
            // if needed.
            GetCarProgress(AllData.Instance.GetCar(currentCar_MP).displayName);

            LoadCrates();
            LoadDrivers();
            LoadAnimations();
            LoadAvatars();
            LoadEmojis();
            LoadAndSaveCars();
            // Set before LoadData, as on the cloud path.
            DRController.instance.rewardCurr = ObscuredPrefs.GetInt("rewardCurr", 0);
            DRController.instance.LoadData();
            LocationsController.instance.LoadData();
            if (UI_Garage_controller.instance)
            {
                UI_Garage_controller.instance.UpdateMPText();
            }

            // After a local load the data is passed on for cloud saving, so a later load can take
            // the cloud path.
            DataForCloudSaveController.UpdateData();
            if (LoginGPS.instance)
            {
                LoginGPS.instance.SaveToCloud();
            }
        }
    }

    public static void SetCurrency(Currency currency, bool isAdd, int num)
    {
        //Деньги одиночки
        if(currency == Currency.MoneySingle)
        {
            // Single-player money prefers the garage's in-memory value when the garage exists, so
            // prefs are only the fallback; exp below works the same way.
            int money = ObscuredPrefs.GetInt("money");
            if(UI_Garage_controller.instance)
            {
                money = UI_Garage_controller.instance.money;
            }

            if(isAdd)
                money += num;
            else
                money -= num;

            ObscuredPrefs.SetInt("money", money);

            if(UI_Garage_controller.instance && UI_Garage_controller.instance.moneyText)
            {
                UI_Garage_controller.instance.money = money;
                UI_Garage_controller.instance.moneyText.text = "" + UI_Garage_controller.instance.money;
            }
        }
        //Опыт одиночки
        if (currency == Currency.ExpSingle)
        {
            int exp = ObscuredPrefs.GetInt("exp");
            if (UI_Garage_controller.instance)
            {
                exp = UI_Garage_controller.instance.exp;
            }

            if (isAdd)
                exp += num;
            else
                exp -= num;

            ObscuredPrefs.SetInt("exp", exp);

            if (UI_Garage_controller.instance && UI_Garage_controller.instance.expText)
            {
                UI_Garage_controller.instance.exp = exp;
                UI_Garage_controller.instance.expText.text = "" + UI_Garage_controller.instance.exp;
            }
        }
        //Fuel одиночки
        if (currency == Currency.FuelSingle)
        {
            // Single-player fuel is clamped to 0..fuel_Single_Max after the change: with max 5 and
            // 4 in the tank, adding 3 gives 5.
            if (isAdd)
                FuelTicketController.instance.fuel_Single += num;
            else
            {
                // Spending from a full tank starts the refill countdown from now.
                if (FuelTicketController.instance.fuel_Single >= FuelTicketController.instance.fuel_Single_Max)
                {
                    // The refill time is GetTimestampDefault plus minuteForAddFuel minutes in
                    // seconds; for example, 10 minutes adds 600.
                    FuelTicketController.instance.timeStamp_Single = FuelTicketController.instance.GetTimestampDefault() + 60 * FuelTicketController.instance.minuteForAddFuel;
                    ObscuredPrefs.SetLong("fuelSingleTimestamp", FuelTicketController.instance.timeStamp_Single);
                }
                FuelTicketController.instance.fuel_Single -= num;
            }

            if (FuelTicketController.instance.fuel_Single > FuelTicketController.instance.fuel_Single_Max)
                FuelTicketController.instance.fuel_Single = FuelTicketController.instance.fuel_Single_Max;

            if (FuelTicketController.instance.fuel_Single < 0)
                FuelTicketController.instance.fuel_Single = 0;

            ObscuredPrefs.SetInt("fuelSingle", FuelTicketController.instance.fuel_Single);
            Debug.LogError("FuelTicketController.instance.fuel_Single: " + FuelTicketController.instance.fuel_Single);
        }
        //Money
        if(currency == Currency.Money)
        {
            // Online money and gold have no floor here, so the caller must check the balance
            // before spending.
            if(isAdd)
                money += num;
            else
                money -= num;
        }
        //Gold
        if(currency == Currency.Gold)
        {
            if(isAdd)
                gold += num;
            else
                gold -= num;
        }
        //Fuel
        if(currency == Currency.Fuel)
        {
            if(isAdd)
                FuelTicketController.instance.fuel_MP += num;
            else
            {
                // Spending from a full tank starts the refill countdown from now.
                if (FuelTicketController.instance.fuel_MP >= FuelTicketController.instance.fuel_MP_Max)
                {
                    FuelTicketController.instance.timeStamp_MP = FuelTicketController.instance.GetTimestampDefault() + 60 * FuelTicketController.instance.minuteForAddFuel;
                    ObscuredPrefs.SetLong("fuelTimestamp", FuelTicketController.instance.timeStamp_MP);
                }
                FuelTicketController.instance.fuel_MP -= num;
            }
        }

        // These clamps and the prefs writes below run for every currency, so any call also saves
        // online fuel, money and gold and refreshes the garage text.
        if (FuelTicketController.instance.fuel_MP > FuelTicketController.instance.fuel_MP_Max)
            FuelTicketController.instance.fuel_MP = FuelTicketController.instance.fuel_MP_Max;

        if (FuelTicketController.instance.fuel_MP < 0)
            FuelTicketController.instance.fuel_MP = 0;

        ObscuredPrefs.SetInt("MP_fuel", FuelTicketController.instance.fuel_MP);
        ObscuredPrefs.SetInt("MP_money", money);
        ObscuredPrefs.SetInt("MP_gold", gold);

        ObscuredPrefs.Save();

        if (UI_Garage_controller.instance)
            UI_Garage_controller.instance.UpdateMPText();
    }

    public static void ChangeUsername(string newName)
    {
        // Null, an empty string and a single space are rejected; names of one or two characters
        // fail the next check.
        if(newName == null || newName == string.Empty || newName == " ")
        {
            Debug.LogError("Напишите имя!");
            return;
        }

        if(newName.Length < 3)
        {
            Debug.LogError("Имя слишком короткое!");
            return;
        }

        // The stored name is whatever PlayfabController returns for newName; after that, the free
        // rename is used up and the profile is saved to the cloud.
        username = PlayfabController.instance.ChangeUserName(newName);
        PlayfabController.instance.displayName = username;

        isCanChangeUsernameFree = false;
        ObscuredPrefs.SetBool("isCanChangeUsernameFree", isCanChangeUsernameFree);

        ObscuredPrefs.SetString("username", username);
        ObscuredPrefs.Save();

        PlayfabController.instance.SaveDataToPlayfab();
    }

    public static string GetRandomUsername()
    {
        // Random.Range with ints leaves out the upper bound, so every index from 0 to Length-1 can
        // be drawn.
        return namePlayers[UnityEngine.Random.Range(0, namePlayers.Length)];
    }

    //Машины

    public static void LoadAndSaveCars(string str = "")
    {
        bool isLocalSaveBetter = false;
        bool isLocalBetter = false;
        // With no cloud string, the local records are serialized and kept as they are; the first
        // configured car gets a record first, so at least one exists.
        if(str == string.Empty)
        {
            if(!ObscuredPrefs.HasKey(AllData.Instance.Cars[0].displayName))
                GetCarProgress(AllData.Instance.Cars[0].displayName);
            str = GetCarsAsString();
            isLocalSaveBetter = true;
        }

        Debug.Log("Загрузили машины: " + str);
        char[] charSeparators_Car = new char[] { '&' };
        char[] charSeparators_Param = new char[] { ' ' };

        // With a cloud string, the local and cloud car records are compared to decide which side
        // wins.
        if (!isLocalSaveBetter)
        {
            //Локальные данные
            List<string[]> localCarSplit = new List<string[]>();
            for (int i = 0; i < AllData.Instance.Cars.Length; i++)
            {
                if (ObscuredPrefs.HasKey(AllData.Instance.Cars[i].displayName))
                {
                    localCarSplit.Add(ObscuredPrefs.GetString(AllData.Instance.Cars[i].displayName).Split(charSeparators_Param));
                }
            }

            //Данные с облака
            List<string[]> splitList = new List<string[]>();
            string[] split = str.Split(charSeparators_Car);
            for (int i = 0; i < split.Length; i++)
            {
                splitList.Add(split[i].Split(charSeparators_Param));
            }

            //Сравнение машин локального сохранения с облаком
            if (localCarSplit.Count > splitList.Count)
            {
                // More local records than cloud ones makes local win; fewer local records always
                // takes the cloud.
                isLocalBetter = true;
                Debug.Log("Используем локальный прогресс по машинам, т.к. локальные данные актуальны, если машин в локальных данных больше");
            }
            else if (localCarSplit.Count == splitList.Count)
            {
                // With equal counts, records are paired by position and fields 1 to 3 are compared
                // as integers. One larger local field makes the whole local set win: for example,
                // local 5 against cloud 4 in field 2.
                for (int i = 0; i < localCarSplit.Count; i++)
                {
                    for (int j = 1; j < 4; j++)
                    {
                        if (int.Parse(localCarSplit[i][j]) > int.Parse(splitList[i][j]))
                        {
                            isLocalBetter = true;
                            Debug.Log("Используем локальный прогресс по машинам, т.к. локальные данные актуальны, если у машин в локальных данных больше " + i + " параметр");
                        }
                    }
                }
            }
            else
            {
                isLocalBetter = false;
            }

            //Запись машин с облака
            if (!isLocalBetter)
            {
                Debug.Log("Используем облачный прогресс по машинам");
                for (int i = 0; i < split.Length; i++)
                {
                    string carInfo = split[i];
                    string[] carInfoSplit = carInfo.Split(charSeparators_Param);
                    // Each cloud record is written under its own name with exactly its first nine
                    // fields, so every record needs at least nine.
                    ObscuredPrefs.SetString(carInfoSplit[0], string.Empty + carInfoSplit[0] + " " + carInfoSplit[1] + " " + carInfoSplit[2] + " " + carInfoSplit[3] + " " + carInfoSplit[4] + " " + carInfoSplit[5] + " " + carInfoSplit[6] + " " + carInfoSplit[7] + " " + carInfoSplit[8]);
                    ObscuredPrefs.Save();
                }
            }
        }
        else
        {

            Debug.Log("Используем локальный прогресс по машинам");
        }
    }

    public static CarInfo GetCarProgress(string carName, bool isNeedAddIfNot = true)
    {
        // With isNeedAddIfNot false, an unknown car returns null; otherwise a record of the name
        // followed by eight zeros is created and saved.
        if(!ObscuredPrefs.HasKey(carName))
        {
            if(isNeedAddIfNot)
                Debug.Log("Машины " + carName + " нет в инвентаре, добавляем ее");
            else
                return null;
        }

        string str = ObscuredPrefs.GetString(carName, carName + " 0 0 0 0 0 0 0 0");
        char[] charSeparators = new char[] { ' ' };
        string[] split = str.Split(charSeparators);
        // Records with 7 fields get " 0 0" appended and are stored, and the padded record is read
        // again, so that records always have 9 fields.
        if(split.Length == 7)
        {
            
            str += " 0 0";
            ObscuredPrefs.SetString(carName, str);
            ObscuredPrefs.Save();
            // The recursive call reads the padded record again and saves it once more; it stops
            // because the record now has nine fields.
            return GetCarProgress(carName);
        }


        ObscuredPrefs.SetString(carName, str);
        ObscuredPrefs.Save();

        // Fields 1 to 4 are parsed as integers and fields 5 to 8 are kept as strings, so the
        // record needs at least nine fields.
        return new CarInfo(split[0], int.Parse(split[1]), int.Parse(split[2]), int.Parse(split[3]), int.Parse(split[4]), split[5], split[6], split[7], split[8]);
    }

    public static void SetCarProgress(CarInfo carInfo)
    {
        ObscuredPrefs.SetString(carInfo.carName, carInfo.GetInfoAsString());
        ObscuredPrefs.Save();

        Debug.Log("Сохранили прогресс машины: " + carInfo.GetInfoAsString());
    }

    public static List<CarData> GetAllAvailableCarData()
    {
        List<CarData> list = new List<CarData>();

        for(int i = 0; i < AllData.Instance.Cars.Length; i++)
        {
            if(ObscuredPrefs.HasKey(AllData.Instance.Cars[i].displayName))
            {

                string str = ObscuredPrefs.GetString(AllData.Instance.Cars[i].displayName);
                char[] charSeparators = new char[] { ' ' };
                string[] split = str.Split(charSeparators);

                Debug.Log("Машина " + AllData.Instance.Cars[i].displayName + " имеет " + int.Parse(split[1]) + "/" + AllData.Instance.Cars[i].reqCraft + " чертежей");
                // A car counts as available once field 1 reaches the car's reqCraft, for example
                // 30 of 30.
                if (int.Parse(split[1]) >= AllData.Instance.Cars[i].reqCraft)
                {
                    Debug.Log("Значит мы имеем доступ к машине " + AllData.Instance.Cars[i].displayName + "!");
                    list.Add(AllData.Instance.Cars[i]);
                }
            }
            else
            {
                Debug.Log("Машины " + AllData.Instance.Cars[i].displayName + " нет в инвентаре!");
            }
        }

        return list;
    }

    public static CarInfo GetRandomAvailableCarInfo()
    {
        List<CarData> list = GetAllAvailableCarData();
        // Needs at least one available car; the index is drawn from 0 to Count-1.
        int ran = UnityEngine.Random.Range(0, list.Count);
        if(ran >= list.Count)
            ran = list.Count - 1;

        return GetCarProgress(list[ran].displayName);
    }

    //Ящики
    public static void LoadCrates(string str = "")
    {
        crates = new List<CrateInfo>();
        // The default for a new player is one stored crate of each of the first three configured
        // types; only the first type gets a free timestamp and its full free count.
        string regularCrateStr = AllData.Instance.Crates[0].crateName + ",0,1,"+ AllData.Instance.Crates[0].ResetTimerFreeDay() +"," + AllData.Instance.Crates[0].numFree_Max + " " 
            + AllData.Instance.Crates[1].crateName + ",0,1,0,0 "
            + AllData.Instance.Crates[2].crateName + ",0,1,0,0";
        if (str == string.Empty)
        {
            str = ObscuredPrefs.GetString("Crates", regularCrateStr);
            // Stored strings shorter than three characters count as empty and are replaced by the
            // default.
            if (str == string.Empty || (str != null && str.Length < 3))
            {
                str = regularCrateStr;
            }
            // The chosen string is written back at once, so a first run persists the default.
            ObscuredPrefs.SetString("Crates", str);
            ObscuredPrefs.Save();
        }

        Debug.Log("Загрузили ящики: " + str);

        char[] charSeparators = new char[] { ' ' };
        string[] entries = str.Split(charSeparators);

        for (int i = 0; i < entries.Length; i++)
        {
            string entry = entries[i];

            char[] fieldSeparators = new char[] { ',' };
            string[] fields = entry.Split(fieldSeparators);

            // Each entry needs five comma-separated fields in GetInfoAsString order, and GetCrate
            // maps the name to its data.
            CrateInfo crate = new CrateInfo(AllData.Instance.GetCrate(fields[0]), long.Parse(fields[1]), int.Parse(fields[2]), long.Parse(fields[3]), int.Parse(fields[4]));

            crates.Add(crate);
        }
    }

    public static void SaveCrates()
    {
        string str = string.Empty;

        for (int i = 0; i < crates.Count; i++)
        {
            if (i > 0) str += " ";
            str += string.Empty + crates[i].GetInfoAsString();
        }
        ObscuredPrefs.SetString("Crates", str);
        ObscuredPrefs.Save();

        Debug.Log("Сохранили ящики: " + str);
    }

    public static bool CheckAvailableCrates()
    {
        for(int i = 0; i < crates.Count; i++)
        {
            // Returns true when any crate has stock or a timer that has run out; an empty list
            // gives false.
            if (crates[i].num > 0 || crates[i].IsAvailable())
                return true;
        }

        return false;
    }

    public static void AddCrate(CrateData crateData)
    {
        Debug.Log("Добавляем ящик: " + crateData.crateName);
        // Only crates already in the loaded list can be added; CrateInfo.AddCrate saves the list,
        // and it is saved once more here.
        GetCreate(crateData.crateName).AddCrate(false, 1, false);
        SaveCrates();
    }

    public static void RemoveCreate(CrateInfo crateInfo)
    {
        Debug.Log("Удаляем ящик: " + crateInfo.crateName);
        GetCreate(crateInfo.crateName).RemoveCrate();
        SaveCrates();
    }

    /// <summary>
    /// Linear search by name: the first match wins, and null is returned when nothing matches.
    /// </summary>
    public static CrateInfo GetCreate(string crateName)
    {
        for (int i = 0; i < crates.Count; i++)
        {
            if (crates[i].crateName == crateName)
                return crates[i];
        }
        return null;
    }

    //Водители
    public static void LoadDrivers(string str = "")
    {
        drivers = new List<DriverInfo>();
        // The default is the first configured driver with state 1.
        string regularStr = "" + AllData.Instance.Drivers[0].displayName + ",1";
        if (str == string.Empty)
        {
            str = ObscuredPrefs.GetString("Drivers", regularStr);
            if (str == string.Empty || (str != null && str.Length < 3))
            {
                str = regularStr;
            }
            ObscuredPrefs.SetString("Drivers", str);
            ObscuredPrefs.Save();
        }

        Debug.Log("Загрузили водителей: " + str);

        char[] charSeparators = new char[] { ' ' };
        // localEntries reads prefs again. On the local path this is the string just written; on
        // the cloud path it is the previous local save, and the longer list wins, so 3 local
        // entries beat 2 cloud ones.
        string[] localEntries = ObscuredPrefs.GetString("Drivers", regularStr).Split(charSeparators);
        string[] entries = str.Split(charSeparators);
        if (localEntries.Length > entries.Length)
        {
            entries = localEntries;
            Debug.Log("Используем локальный прогресс по водителям, т.к. он больше, чем прогресс в облаке");
        }
        for (int i = 0; i < entries.Length; i++)
        {
            string entry = entries[i];

            char[] fieldSeparators = new char[] { ',' };
            string[] fields = entry.Split(fieldSeparators);

            // Each entry is name,state, and GetDriver maps the name to its data.
            DriverInfo driver = new DriverInfo(AllData.Instance.GetDriver(fields[0]), int.Parse(fields[1]));

            drivers.Add(driver);
        }
    }

    public static void SaveDrivers()
    {
        string str = string.Empty;

        for (int i = 0; i < drivers.Count; i++)
        {
            if (i > 0) str += " ";
            str += string.Empty + drivers[i].GetInfoAsString();
        }

        ObscuredPrefs.SetString("Drivers", str);
        ObscuredPrefs.Save();

        Debug.Log("Сохранили водителей: " + str);
    }

    public static void AddDriver(DriverData driverData, bool isCanSelect = true)
    {
        Debug.Log("Добавляем водителя: " + driverData.displayName);

        // Duplicates by display name are ignored, so adding a known driver changes nothing, not
        // even the selection.
        bool isCanAdd = true;
        for (int i = 0; i < drivers.Count; i++)
        {
            if (drivers[i].driverData.displayName == driverData.displayName)
                isCanAdd = false;
        }


        if (isCanAdd)
        {
            // A new driver starts with state 0 and, when isCanSelect is set, becomes the only
            // selected one.
            drivers.Add(new DriverInfo(driverData, 0));
            if (isCanSelect)
                SelectDriver(drivers[drivers.Count - 1]);
        }
    }

    public static DriverInfo GetDriver(string driverName)
    {
        for (int i = 0; i < drivers.Count; i++)
        {
            if (drivers[i].driverName == driverName)
                return drivers[i];
        }
        return null;
    }

    public static void SelectDriver(DriverInfo driverInfo)
    {
        // Every other driver is deselected without saving, and the one SaveDrivers call at the end
        // stores all the changes together.
        for (int i = 0; i < drivers.Count; i++)
        {
            if (drivers[i].driverName == driverInfo.driverName)
                drivers[i].SelectDriver(isNeedSave: false);
            else
                drivers[i].DeleteDriver(isNeedSelectFirst: false, isNeedSave: false);

        }
        SaveDrivers();
    }

    /// <summary>
    /// Returns the first selected driver, or null when none is selected.
    /// </summary>
    public static DriverInfo GetDriverCurrent()
    {
        for (int i = 0; i < drivers.Count; i++)
        {
            if (drivers[i].IsSelected())
                return drivers[i];
        }
        return null;
    }

    //Анимация
    public static void LoadAnimations(string str = "")
    {
        animations = new List<AnimationInfo>();
        string regularAnimationStr = "" + AllData.Instance.Animations[0].displayName + ",1";
        if (str == string.Empty)
        {
            str = ObscuredPrefs.GetString("Animations", regularAnimationStr);
            if (str == string.Empty || (str != null && str.Length < 3))
            {
                str = regularAnimationStr;
            }
            ObscuredPrefs.SetString("Animations", str);
            ObscuredPrefs.Save();
        }

        Debug.Log("Загрузили анимации: " + str);

        char[] charSeparators = new char[] { ' ' };
        // Same merge as LoadDrivers: the previous local list wins when it has more entries than
        // str.
        string[] localEntries = ObscuredPrefs.GetString("Animations", regularAnimationStr).Split(charSeparators);
        string[] entries = str.Split(charSeparators);
        if (localEntries.Length > entries.Length)
        {
            entries = localEntries;
            Debug.Log("Используем локальный прогресс по анимациям, т.к. он больше, чем прогресс в облаке");
        }
        for (int i = 0; i < entries.Length; i++)
        {
            string entry = entries[i];

            char[] fieldSeparators = new char[] { ',' };
            string[] fields = entry.Split(fieldSeparators);

            AnimationInfo animation = new AnimationInfo(AllData.Instance.GetAnimation(fields[0]), int.Parse(fields[1]));

            animations.Add(animation);
        }
    }

    public static void SaveAnimations()
    {
        string str = string.Empty;

        for (int i = 0; i < animations.Count; i++)
        {
            if (i > 0) str += " ";
            str += string.Empty + animations[i].GetInfoAsString();
        }

        ObscuredPrefs.SetString("Animations", str);
        ObscuredPrefs.Save();

        Debug.Log("Сохранили анимации: " + str);
    }

    public static void AddAnimation(AnimationData animationData, bool isCanSelect = true)
    {
        Debug.Log("Добавляем анимацию: " + animationData.displayName);

        // Duplicates by display name are ignored; a new animation starts with state 0.
        bool isCanAdd = true;
        for (int i = 0; i < animations.Count; i++)
        {
            if (animations[i].animationData.displayName == animationData.displayName)
                isCanAdd = false;
        }


        if (isCanAdd)
        {
            animations.Add(new AnimationInfo(animationData, 0));
            if (isCanSelect)
                SelectAnimation(animations[animations.Count - 1]);
        }
    }

    public static AnimationInfo GetAnimation(string animationName)
    {
        for (int i = 0; i < animations.Count; i++)
        {
            if (animations[i].animationName == animationName)
                return animations[i];
        }
        return null;
    }

    public static void SelectAnimation(AnimationInfo animationInfo)
    {
        // Selects the matching animation, deselects all others without saving, then saves once.
        for (int i = 0; i < animations.Count; i++)
        {
            if (animations[i].animationName == animationInfo.animationName)
                animations[i].SelectAnimation(isNeedSave: false);
            else
                animations[i].DeleteAnimation(isNeedSelectFirst: false, isNeedSave: false);

        }
        SaveAnimations();
    }

    public static AnimationInfo GetAnimationCurrent()
    {
        for (int i = 0; i < animations.Count; i++)
        {
            if (animations[i].IsSelected())
                return animations[i];
        }
        return null;
    }

    //Аватарка
    public static void LoadAvatars(string str = "")
    {
        avatars = new List<AvatarInfo>();
        string regularAvatarStr = "" + AllData.Instance.Avatars[0].displayName + ",1";
        if (str == string.Empty)
        {
            str = ObscuredPrefs.GetString("Avatars", regularAvatarStr);
            if (str == string.Empty || (str != null && str.Length < 3))
            {
                str = regularAvatarStr;
            }
            ObscuredPrefs.SetString("Avatars", str);
            ObscuredPrefs.Save();
        }

        Debug.Log("Загрузили аватарки: " + str);

        char[] charSeparators = new char[] { ' ' };
        // Same merge as LoadDrivers: the previous local list wins when it has more entries than
        // str.
        string[] localEntries = ObscuredPrefs.GetString("Avatars", regularAvatarStr).Split(charSeparators);
        string[] entries = str.Split(charSeparators);
        if (localEntries.Length > entries.Length)
        {
            entries = localEntries;
            Debug.Log("Используем локальный прогресс по аватарам, т.к. он больше, чем прогресс в облаке");
        }
        for (int i = 0; i < entries.Length; i++)
        {
            string entry = entries[i];

            char[] fieldSeparators = new char[] { ',' };
            string[] fields = entry.Split(fieldSeparators);

            AvatarInfo avatar = new AvatarInfo(AllData.Instance.GetAvatar(fields[0]), int.Parse(fields[1]));

            avatars.Add(avatar);
        }
    }

    public static void SaveAvatars()
    {
        string str = string.Empty;

        for (int i = 0; i < avatars.Count; i++)
        {
            if (i > 0) str += " ";
            str += string.Empty + avatars[i].GetInfoAsString();
        }

        ObscuredPrefs.SetString("Avatars", str);
        ObscuredPrefs.Save();

        Debug.Log("Сохранили аватарки: " + str);
    }

    public static void AddAvatar(AvatarData avatarData, bool isCanSelect = true)
    {
        Debug.Log("Добавляем аватарку: " + avatarData.displayName);

        // Duplicates by display name are ignored; a new avatar starts with state 0.
        bool isCanAdd = true;
        for (int i = 0; i < avatars.Count; i++)
        {
            if (avatars[i].avatarData.displayName == avatarData.displayName)
                isCanAdd = false;
        }


        if (isCanAdd)
        {
            avatars.Add(new AvatarInfo(avatarData, 0));
            if (isCanSelect)
                SelectAvatar(avatars[avatars.Count - 1]);
        }
    }

    public static AvatarInfo GetAvatar(string avatarName)
    {
        for (int i = 0; i < avatars.Count; i++)
        {
            if (avatars[i].avatarName == avatarName)
                return avatars[i];
        }
        return null;
    }

    public static void SelectAvatar(AvatarInfo avatarInfo)
    {
        for (int i = 0; i < avatars.Count; i++)
        {
            if (avatars[i].avatarName == avatarInfo.avatarName)
                avatars[i].SelectAvatar(isNeedSave: false);
            else
                avatars[i].DeleteAvatar(isNeedSelectFirst: false, isNeedSave: false);

        }
        SaveAvatars();
    }

    public static AvatarInfo GetAvatarCurrent()
    {
        for (int i = 0; i < avatars.Count; i++)
        {
            if (avatars[i].IsSelected())
                return avatars[i];
        }
        return null;
    }

    //Эмоция
    public static void LoadEmojis(string str = "")
    {
        emojis = new List<EmojiInfo>();
        string regularEmojiStr = "" + AllData.Instance.Emojis[0].displayName + ",1";
        if (str == string.Empty)
        {
            str = ObscuredPrefs.GetString("Emojis", regularEmojiStr);
            if (str == string.Empty || (str != null && str.Length < 3))
            {
                str = regularEmojiStr;
            }
            ObscuredPrefs.SetString("Emojis", str);
            ObscuredPrefs.Save();
        }

        Debug.Log("Загрузили эмоции: " + str);

        char[] charSeparators = new char[] { ' ' };
        // Same merge as LoadDrivers: the previous local list wins when it has more entries than
        // str.
        string[] localEntries = ObscuredPrefs.GetString("Emojis", regularEmojiStr).Split(charSeparators);
        string[] entries = str.Split(charSeparators);
        if (localEntries.Length > entries.Length)
        {
            entries = localEntries;
            Debug.Log("Используем локальный прогресс по эмоциям, т.к. он больше, чем прогресс в облаке");
        }
        for (int i = 0; i < entries.Length; i++)
        {
            string entry = entries[i];

            char[] fieldSeparators = new char[] { ',' };
            string[] fields = entry.Split(fieldSeparators);

            EmojiInfo emoji = new EmojiInfo(AllData.Instance.GetEmoji(fields[0]), int.Parse(fields[1]));

            emojis.Add(emoji);
        }
    }

    public static void SaveEmojis()
    {
        string str = string.Empty;

        for (int i = 0; i < emojis.Count; i++)
        {
            if (i > 0) str += " ";
            str += string.Empty + emojis[i].GetInfoAsString();
        }

        ObscuredPrefs.SetString("Emojis", str);
        ObscuredPrefs.Save();

        Debug.Log("Сохранили эмоции: " + str);
    }

    public static void AddEmoji(EmojiData emojiData, bool isCanSelect = true)
    {
        Debug.Log("Добавляем эмоцию: " + emojiData.displayName);

        // Duplicates by display name are ignored; a new emoji starts with state 0.
        bool isCanAdd = true;
        for (int i = 0; i < emojis.Count; i++)
        {
            if (emojis[i].emojiData.displayName == emojiData.displayName)
                isCanAdd = false;
        }


        if (isCanAdd)
        {
            emojis.Add(new EmojiInfo(emojiData, 0));
            if (isCanSelect)
                SelectEmoji(emojis[emojis.Count - 1]);
        }
    }

    public static EmojiInfo GetEmoji(string emojiName)
    {
        for (int i = 0; i < emojis.Count; i++)
        {
            if (emojis[i].emojiName == emojiName)
                return emojis[i];
        }
        return null;
    }

    public static void SelectEmoji(EmojiInfo emojiInfo)
    {
        for (int i = 0; i < emojis.Count; i++)
        {
            if (emojis[i].emojiName == emojiInfo.emojiName)
                emojis[i].SelectEmoji(isNeedSave: false);
            else
                emojis[i].DeleteEmoji(isNeedSelectFirst: false, isNeedSave: false);

        }
        SaveEmojis();
    }

    public static EmojiInfo GetEmojiCurrent()
    {
        for (int i = 0; i < emojis.Count; i++)
        {
            if (emojis[i].IsSelected())
                return emojis[i];
        }
        return null;
    }

    //Фuel
    public static void LoadFuel()
    {
        // The online refill time saved by FuelTicketController; now when there is none.
        FuelTicketController.instance.timeStamp_MP = ObscuredPrefs.GetLong("fuelTimestamp", FuelTicketController.instance.GetTimestampDefault());
    }

    public static bool isCloudLoaded = false;

    /// <summary>
    /// Formats only minutes and seconds, so hours do not appear: 3725 seconds gives 02:05, and zero
    /// or negative parts show as 00.
    /// </summary>
    public static string GetTimerAsString(int sec)
    {
        string str = string.Empty;

        TimeSpan timeSpan = TimeSpan.FromSeconds(sec);

        str = string.Empty;
        if (timeSpan.Minutes > 0)
        {
            if (timeSpan.Minutes < 10) str += "0";
            str += string.Empty + timeSpan.Minutes;
        }
        else
            str += "00";

        str += ":";

        if (timeSpan.Seconds > 0)
        {
            if (timeSpan.Seconds < 10) str += "0";
            str += string.Empty + timeSpan.Seconds;
        }
        else
            str += "00";

        return str;
    }

    /// <summary>
    /// The pool for GetRandomUsername; entries are returned as they are.
    /// </summary>
    private static string[] namePlayers =
    {
        "Jack-Vorobey",
        "ТРЕПИМ-ЩЕКИ",
        "Вайпер",
        "Люда Ублюдовна",
        "Матрена Кускова",
        "Кулебячка",
        "ПростоНик",
        "Ximelb",
        "Гронак Варвар",
        "ГрандМастерБит",
        "Arstotzka",
        "Ангел Mercy",
        "Thrasher",
        "Сайтама",
        "Генос",
        "Гамбит",
        "3цеRATопс",
        "Gastgeber",
        "Славный Парнишка",
        "Та самая песня",
        "Шайтан",
        "Джузеппе",
        "Kolelel","Lyrala",
        "Exikonut", "Fuzedo", "Aqerodi", "Axejoqy", "Socime", "Hidiwej", "Ulebet", "Dopoxol", "Мямекя", "Барамя", "Енодол", "Атенех", "Щемате", "Шошеся", "Цожидя", "Еципуз", "Вяхафо", "Ифофуб", "Cooza", "Efedon",
        "Yunas", "Moonayzi", "Osaron", "Tvorilin", "Admiziil", "Tholir", "Honak", "Boidecan", "Fyn", "Salelembor", "Vesant", "Galiona", "Pokeres", "Торт-пирог", "Авадакедавра", "МЖВЯЧНЕ", "ПОПЯЧЬ!111адин", "Жидкий", "ОтмачО", "Mister_N", "Полнолуние", "МИСТЕР_ОР", "Грустный_Зомби", "Многокашиел", "Доктор Вазелин", "Чухонский", "Cobra_on", "Turbo21", "Подметало", "Lao_Gao", "Cr1stal", "RDot", "Jopa", "Волшебный", "Wild_Wolf", "Без_тормозов", "WildHare", "KoTuk", "FireBOY", "Nedo_Gray", "Lightcorn", "QUANT_MURREY", "CL4P-TP", "Marceline", "Datsik", "Saul", "Wolverine", "Solomon_Grundy", "Соломон Гранди", "Shepard", "Лабынкыр", "Эйяфьятлайокудль", "СнайПППер", "T@NK pr!zrak", "ЧУМАВОЙ", "Golos_Fire", "Сталин Арчер", "Дедушка с веслом", "Revers", "Мозги в носке", "MP3boy", "Миру_писс", "Хороший_Вестник", "Tuk_Tuk_Boy", "Dj хлопушка", "Bon_Jor_No", "IceStorm", "*P@nT@P*", "ВОРЮГА-АНАНЮГА", "Паяльник", "Пендальф", "Носок судьбы", "Кусочек сыра", "Бэтмен", "Высоковольтный", "SweetXER", "Вяблочко", "-msx-ReVeN", "Minus-", "Шаман-наркоман", "Dzimi", "Kak_TaK?", "МЕГАдРОН", "Longins", "СвиткиснаХ", "ШИПОКРЫЛ", "Kiler_John", "КАКТАК", "WithMe", "Jerk", "Ni_xyo", "Light_Maker", "Солдат", "Злобный_бульбулятор", "Без_проблем", "ИСТРЕБИТЕЛЬ_напитков", "Интернет_Бродилкин", "AkuAHyc", "Painkiller", "Безумный_автобус", "BFG_On", "Лом_Карманный", "Mani_ek", "КУЛдварИОР", "STRELOK", "АC/DC", "Ковбой Хагис", "aSSaSSin", "Утро лая", "Nuiche", "Dr_Bitovitch", "Под_мостом", "Краснопяточный", "ХЭДхантэээррр", "UFO_13", "Западло", "ЛопайПопой", "Призрак", "SCHMATKO", "Нирыбанимяса", "Пенкуздуй", "ХЗ_бегущий", "Talisman", "ТОЧКА", "БЕСпринцыпный", "=ХайLoad=", "ГлиноМеС", "Турбовозбудитель"
    };
}
