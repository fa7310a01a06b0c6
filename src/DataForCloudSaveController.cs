/*
 * Builds and merges the save record exchanged with the cloud, a '*'-separated text of
 * single-player data, multiplayer data and a version number. DataFromCloud compares the incoming
 * version with the stored "SaveVersion" and either applies the cloud parts, the single part
 * through SingleDataController into ObscuredPrefs and the multiplayer part through
 * PlayerInfo.Load, or keeps local data and asks LoginGPS to save to the cloud. AddSingleData
 * writes the single-player layout that SingleDataController reads, and IncreaseVersion bumps the
 * stored version.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public static class DataForCloudSaveController
{
	#region Основаные функции

	/// <summary>
	/// Nothing here assigns it after its empty start, so DataFromUpdate hands DataFromCloud an
	/// empty string, which returns at once.
	/// </summary>
	public static ObscuredString data = string.Empty;

	public static void DataFromUpdate()
	{
		UpdateData();
		DataFromCloud(data);
	}


	/// <summary>
	/// Builds nothing; it only logs that forming cloud data is blocked and that saves now go to
	/// PlayFab only.
	/// </summary>
	public static void UpdateData()
	{
		Debug.Log("сработала блокировка на формирование данных для облака. Теперь сохраняем только в плейфаб");
	}

	public static ObscuredString AddMultiPlayerData()
	{
		return PlayerInfo.GetAllInfoAsString();
	}

	/// <summary>
	/// Nine '/'-separated fields: exp, money, road flags for levels 2 to 5, fuel, current box,
	/// isCarBox, current car, the car list and the trick counters, at the indexes
	/// SingleDataController reads; with every pref at its default the record starts "1/0/0 0 0
	/// 0/10/0/True/0/". Booleans print as True or False, which bool.Parse reads back.
	/// </summary>
	public static ObscuredString AddSingleData()
	{
		ObscuredString dataSingle = string.Empty;

		// стандартные данные игроков ///////////////
		// прокачка хорсепавера, прокачка vehicle, открытость дорог, топливо и тикеты
		dataSingle += string.Empty + ObscuredPrefs.GetInt("exp", 1);
		dataSingle += "/" + ObscuredPrefs.GetInt("money", 0);
		dataSingle += "/";
		if (ObscuredPrefs.GetBool("openlevel_2", false))
			dataSingle += "1 ";
		else
			dataSingle += "0 ";
		if (ObscuredPrefs.GetBool("openlevel_3", false))
			dataSingle += "1 ";
		else
			dataSingle += "0 ";
		if (ObscuredPrefs.GetBool("openlevel_4", false))
			dataSingle += "1 ";
		else
			dataSingle += "0 ";
		if (ObscuredPrefs.GetBool("openlevel_5", false))
			dataSingle += "1";
		else
			dataSingle += "0";
		dataSingle += "/" + ObscuredPrefs.GetInt("fuelSingle", 10); // топливо
		dataSingle += "/" + ObscuredPrefs.GetInt("currentBox", 0);
		dataSingle += "/" + ObscuredPrefs.GetBool("isCarBox", true);
		dataSingle += "/" + ObscuredPrefs.GetInt("currenCar", 0);

		// данные по машинам
		dataSingle += "/";
		for (int i = 0; i < CarsList.instance.cars.Length; i++)
		{
			if (i > 0)
				dataSingle += " ";
			// Each car becomes six comma parts, name, owned, disk, tire, open disks and open
			// tires, the count SingleDataController requires; cars are separated by spaces.
			dataSingle += CarsList.instance.cars[i].name + "," + ObscuredPrefs.GetBool(CarsList.instance.cars[i].name, false) + "," + ObscuredPrefs.GetInt(CarsList.instance.cars[i].name + "(Clone)disk", 0) + "," + ObscuredPrefs.GetInt(CarsList.instance.cars[i].name + "(Clone)tire", 0) + ",";
			// typeCar 0 picks the diskTire lists and any other value diskTireTrucks; open flags
			// are written as index&bool joined by dots, such as "0&True.1&False".
			if (CarsList.instance.cars[i].GetComponent<CarSettings>().typeCar == 0)	// если это легковушка
			{
				for (int k = 0; k < CarsList.instance.diskTire.disks.Length; k++)
				{
					if (k > 0)
						dataSingle += ".";
					dataSingle += "" + k + "&" + ObscuredPrefs.GetBool(CarsList.instance.cars[i].name + "(Clone)diskOpen" + k, false);
				}
				// An empty list still writes one entry for index 0, so this part is never empty.
				if (CarsList.instance.diskTire.disks.Length == 0)
					dataSingle += "0&" + ObscuredPrefs.GetBool(CarsList.instance.cars[i].name + "(Clone)diskOpen" + "0", false);    // нулевой дефолтный вариант
			}
			else                                                    // если это фура
			{
				for (int k = 0; k < CarsList.instance.diskTireTrucks.disks.Length; k++)
				{
					if (k > 0)
						dataSingle += ".";
					dataSingle += "" + k + "&" + ObscuredPrefs.GetBool(CarsList.instance.cars[i].name + "(Clone)diskOpen" + k, false);
				}
				if (CarsList.instance.diskTireTrucks.disks.Length == 0)
					dataSingle += "0&" + ObscuredPrefs.GetBool(CarsList.instance.cars[i].name + "(Clone)diskOpen" + "0", false);    // нулевой дефолтный вариант
			}

			dataSingle += ",";

			if (CarsList.instance.cars[i].GetComponent<CarSettings>().typeCar == 0)	// если это легковушка
			{
				for (int k = 0; k < CarsList.instance.diskTire.tires.Length; k++)
				{
					if (k > 0)
						dataSingle += ".";
					dataSingle += "" + k + "&" + ObscuredPrefs.GetBool(CarsList.instance.cars[i].name + "(Clone)tireOpen" + k, false);
				}
				if (CarsList.instance.diskTire.tires.Length == 0)
					dataSingle += "0&" + ObscuredPrefs.GetBool(CarsList.instance.cars[i].name + "(Clone)tireOpen" + "0", false);    // нулевой дефолтный вариант
			}
			else                                                    // если это фура
			{
				for (int k = 0; k < CarsList.instance.diskTireTrucks.tires.Length; k++)
				{
					if (k > 0)
						dataSingle += ".";
					dataSingle += "" + k + "&" + ObscuredPrefs.GetBool(CarsList.instance.cars[i].name + "(Clone)tireOpen" + k, false);
				}
				if (CarsList.instance.diskTireTrucks.tires.Length == 0)
					dataSingle += "0&" + ObscuredPrefs.GetBool(CarsList.instance.cars[i].name + "(Clone)tireOpen" + "0", false);    // нулевой дефолтный вариант
			}
		}

		dataSingle += "/";

		dataSingle += string.Empty + ObscuredPrefs.GetInt("trick_TwoWheels", 0);
		dataSingle += " " + ObscuredPrefs.GetInt("trick_Air", 0);
		dataSingle += " " + ObscuredPrefs.GetInt("trick_CollisionNum", 0);
		dataSingle += " " + ObscuredPrefs.GetInt("trick_Crates", 0);
		dataSingle += " " + ObscuredPrefs.GetInt("trick_Flips", 0);

		return dataSingle;
	}

	/// <summary>
	/// Cached copy of the stored "SaveVersion"; DataFromCloud reloads it from prefs before
	/// comparing.
	/// </summary>
	public static int SaveVersion = 0;

	/// <summary>
	/// Expects "single*multi*version"; fewer than three parts is ignored, an empty version part
	/// counts as 0, and a non-numeric one makes int.Parse throw.
	/// </summary>
	public static void DataFromCloud(string _dataFromCloud)
	{
		if (_dataFromCloud == string.Empty)
			return;

		string dataSingle = string.Empty;
		string dataMulti = string.Empty;
		int _saveVersion = 0;

		char symbolSpliterSaves = '*';

		string[] data = _dataFromCloud.Split(symbolSpliterSaves);

		if (data.Length < 3)
			return;

		dataSingle = data[0];
		dataMulti = data[1];

		if (data[2] != string.Empty)
			_saveVersion = int.Parse(data[2]);

		SaveVersion = ObscuredPrefs.GetInt("SaveVersion", 0);

		Debug.Log("Загруженные данные для сингла " + dataSingle);
		Debug.Log("Загруженные данные для мультиплеера " + dataMulti);
		Debug.Log("Версия в облаке: " + _saveVersion + ", локальная: " + SaveVersion);

		// Only a strictly newer cloud version wins: with cloud 5 and local 3 the cloud parts are
		// applied and 5 is stored, while equal versions keep local data. An empty single or
		// multiplayer part is skipped.
		if (_saveVersion > SaveVersion)
		{
			Debug.Log("Версия в облаке новее, чем локальная, значит используем облачные сохранения");
			SaveVersion = _saveVersion;
			ObscuredPrefs.SetInt("SaveVersion", SaveVersion);
			
			if (dataSingle != string.Empty)
				SingleDataController(dataSingle);
			if (dataMulti != string.Empty)
				MultiPlayerDataController(dataMulti);
		}
		else
		{
			Debug.Log("Версия в облаке старее, чем локальная, значит используем локальные сохранения, при этом эти сохранения пишем в облако, увеличивая версию");
			// PlayerInfo.Load gets an empty string here instead of cloud data, and then the local
			// state is sent to the cloud.
			PlayerInfo.Load(string.Empty);
			LoginGPS.instance.SaveToCloud();
		}
	}

	/// <summary>
	/// Merges the single-player part into ObscuredPrefs: exp, money, roads, unlocks and trick
	/// counters only grow, while fuel, box and current car are overwritten; it ends by saving prefs
	/// and running PlayerInfoOffline.Setup.
	/// </summary>
	public static void SingleDataController(string _data)
	{
		Debug.Log("Обрабатываем сингловые данные...");

		char symbolSpliterData = '/';
		char symbolSpliterRoadsInfo = ' ';
		char symbolSpliterCarInfo = ',';
		char symbolSpliterCraftsInfoForWheelAndDisk = '.';
		char symbolSpliterCraftsInfoForWheelAndDisk2 = '&';

		string[] data = _data.Split(symbolSpliterData);
		string[] dataDefault = new string[3];

		// The road flags of the current layout are always space-separated, so a string with no
		// space at all is treated as an older layout.
		bool isDataWithoutChampions = true;
		for (int i = 0; i < _data.Length; i++)
		{
			if (_data[i].ToString() == " ")
				isDataWithoutChampions = false;
		}

		if (isDataWithoutChampions)
		{
			// если прислали без катки чемпионов
			PlayfabController.instance.isNeedReWrite = true; // указываем в плейфабе, что его данные устарели, нужно перезаписать (чтобы мувнулись данные чемпов)
			dataDefault[0] = data[0]; // load exp
			// Five parts hold exp and four road flags, with money taken from local prefs;
			// otherwise the parts are exp, money and four road flags. So "12/1/1/0/0" gives exp
			// 12, local money and roads "1 1 0 0".
			if (data.Length == 5) // для совсем старых сохранений по чемпионам
			{
				dataDefault[1] = "" + ObscuredPrefs.GetInt("money", 0); // load money
				dataDefault[2] = string.Empty + data[1] + " " + data[2] + " " + data[3] + " " + data[4]; // load open
			}
			else
			{
				// без перезаписи денег, т.к. их там не было
				dataDefault[1] = data[1];
				dataDefault[2] = string.Empty + data[2] + " " + data[3] + " " + data[4] + " " + data[5];
			}

			// Slot 7 stays null, so the cars branch takes its default path, and with eight slots the
			// trick step takes its no-record path.
			data = new string[8];
			data[0] = dataDefault[0]; // load exp
			data[1] = dataDefault[1]; // load money  
			data[2] = dataDefault[2]; // load open
			data[3] = "10";
			data[4] = "0";
			data[5] = "False";
			data[6] = "" + ObscuredPrefs.GetInt("currenCar", 0);
		}

		// и разделяем текущие деньги относительно максимальных, которые пришли

		#region System upgrade

		if (int.Parse(data[0]) > ObscuredPrefs.GetInt("exp", 0))
		{
			ObscuredPrefs.SetInt("exp", int.Parse(data[0]));
			if (UI_Garage_controller.instance)
				UI_Garage_controller.instance.expText.text = string.Empty + int.Parse(data[0]);
			if (UI_Garage_controller.instance)
				UI_Garage_controller.instance.exp = int.Parse(data[0]);
		}

		if (int.Parse(data[1]) > ObscuredPrefs.GetInt("money", 0))
		{
			ObscuredPrefs.SetInt("money", int.Parse(data[1]));
			if (UI_Garage_controller.instance)
				UI_Garage_controller.instance.moneyText.text = string.Empty + int.Parse(data[1]);
			if (UI_Garage_controller.instance)
				UI_Garage_controller.instance.money = int.Parse(data[1]);
		}

		// Index i maps to openlevel_(i+2) and only "1" writes, so a road is never closed: "0 1 0
		// 0" opens openlevel_3.
		string[] roadsInfo = data[2].Split(symbolSpliterRoadsInfo);
		for (int i = 0; i < roadsInfo.Length; i++)
		{
			if (roadsInfo[i] == "1")
				ObscuredPrefs.SetBool("openlevel_" + (i + 2), true);
		}

		// Fuel is overwritten without comparison; the fuel timestamp is kept from prefs, or the
		// default, and written back.
		FuelTicketController.instance.fuel_Single = int.Parse(data[3]);
		ObscuredPrefs.SetInt("fuelSingle", FuelTicketController.instance.fuel_Single);
		FuelTicketController.instance.timeStamp_Single = ObscuredPrefs.GetLong("fuelSingleTimestamp", FuelTicketController.instance.GetTimestampDefault());
		ObscuredPrefs.SetLong("fuelSingleTimestamp", FuelTicketController.instance.timeStamp_Single);

		if (UI_Garage_controller.instance)
			UI_Garage_controller.instance.fuelText.text = string.Empty + int.Parse(data[3]);

		ObscuredPrefs.SetInt("currentBox", int.Parse(data[4]));
		// Only False is written, so a cloud True leaves the local isCarBox value as it is.
		if (!bool.Parse(data[5]))
			ObscuredPrefs.SetBool("isCarBox", false);
		ObscuredPrefs.SetInt("currenCar", int.Parse(data[6]));

		#endregion

		if (data[7] != null && data[7] != string.Empty)
		{
			string[] carsIn = new string[0];
			carsIn = data[7].Split(symbolSpliterRoadsInfo);

			for (int j = 0; j < carsIn.Length; j++)
			{
				string[] carInfo = new string[0];
				carInfo = carsIn[j].Split(symbolSpliterCarInfo);

				// Entries without exactly six comma parts are skipped; disk and tire choices are
				// overwritten, while open flags only change from false.
				if (carInfo.Length == 6)
				{
					if (!ObscuredPrefs.GetBool(carInfo[0], false))		// если вдруг в машину уже кликнули и она в сыром виде залезла в ObscuredPrefs
						ObscuredPrefs.SetBool(carInfo[0], bool.Parse(carInfo[1]));		// чтобы игрок мог выбрать безразлично первую закрытую машину соп. типа (легк/фура)

					ObscuredPrefs.SetInt(carInfo[0] + "(Clone)disk", int.Parse(carInfo[2]));
					ObscuredPrefs.SetInt(carInfo[0] + "(Clone)tire", int.Parse(carInfo[3]));

					string[] crafts = carInfo[4].Split(symbolSpliterCraftsInfoForWheelAndDisk);
					for (int i = 0; i < crafts.Length; i++)
					{
						string[] craftInfo = crafts[i].Split(symbolSpliterCraftsInfoForWheelAndDisk2);

						if (!ObscuredPrefs.GetBool(carInfo[0] + "(Clone)diskOpen" + craftInfo[0], false))		// если вдруг в машину уже кликнули и она в сыром виде залезла в ObscuredPrefs
							ObscuredPrefs.SetBool(carInfo[0] + "(Clone)diskOpen" + craftInfo[0], bool.Parse(craftInfo[1]));
					}

					crafts = carInfo[5].Split(symbolSpliterCraftsInfoForWheelAndDisk);
					for (int i = 0; i < crafts.Length; i++)
					{
						string[] craftInfo = crafts[i].Split(symbolSpliterCraftsInfoForWheelAndDisk2);

						if (!ObscuredPrefs.GetBool(carInfo[0] + "(Clone)tireOpen" + craftInfo[0], false))		// если вдруг в машину уже кликнули и она в сыром виде залезла в ObscuredPrefs
							ObscuredPrefs.SetBool(carInfo[0] + "(Clone)tireOpen" + craftInfo[0], bool.Parse(craftInfo[1]));
					}
				}
			}
		}
		else																					// если строки машин пришли с пустотой, то сейвим машин по умолчанию
		{
			// Each car counts as owned when its price is at most the garage exp, which already
			// holds the cloud value when that was higher; a price of 100 with exp 150 marks it
			// owned.
			for (int k = 0; k < CarsList.instance.cars.Length; k++)
			{
				ObscuredPrefs.SetBool(CarsList.instance.cars[k].name, CarsList.instance.cars[k].GetComponent<CarSettings>().price <= UI_Garage_controller.instance.exp);
			}
			PlayfabController.instance.isNeedReWrite = true;
		}

		// Five space-separated counters, each kept as the larger of cloud and local, so local
		// Flips 7 against cloud 5 stays 7; any other count of values is ignored.
		if (data.Length >= 9)
		{
			string[] chempionInfo = new string[0];
			chempionInfo = data[8].Split(symbolSpliterRoadsInfo);

			if (chempionInfo.Length == 5)
			{
				if (int.Parse(chempionInfo[0]) > ObscuredPrefs.GetInt("trick_TwoWheels", 0))
					ObscuredPrefs.SetInt("trick_TwoWheels", int.Parse(chempionInfo[0]));
				if (int.Parse(chempionInfo[1]) > ObscuredPrefs.GetInt("trick_Air", 0))
					ObscuredPrefs.SetInt("trick_Air", int.Parse(chempionInfo[1]));
				if (int.Parse(chempionInfo[2]) > ObscuredPrefs.GetInt("trick_CollisionNum", 0))
					ObscuredPrefs.SetInt("trick_CollisionNum", int.Parse(chempionInfo[2]));
				if (int.Parse(chempionInfo[3]) > ObscuredPrefs.GetInt("trick_Crates", 0))
					ObscuredPrefs.SetInt("trick_Crates", int.Parse(chempionInfo[3]));
				if (int.Parse(chempionInfo[4]) > ObscuredPrefs.GetInt("trick_Flips", 0))
					ObscuredPrefs.SetInt("trick_Flips", int.Parse(chempionInfo[4]));
			}
		}
		else
		{
			// если прислали без записи данных без чемпионов (с версии 1.9.9)
			PlayfabController.instance.isNeedReWrite = true; // указываем в плейфабе, что его данные устарели, нужно перезаписать
		}

		// Prefs are flushed before PlayerInfoOffline.Setup runs.
		ObscuredPrefs.Save();

		PlayerInfoOffline.Setup();
	}

	/// <summary>
	/// Hands the multiplayer part straight to PlayerInfo.Load, the same call the local branch of
	/// DataFromCloud makes with an empty string.
	/// </summary>
	public static void MultiPlayerDataController(string _data)
	{
		Debug.Log("Обрабатываем мультиплеерные данные");
		PlayerInfo.Load(_data);
	}

	public static void IncreaseVersion()
	{
		// Counts on from the stored version, which a start that never signs in has not read yet.
		SaveVersion = ObscuredPrefs.GetInt("SaveVersion", 0) + 1;
		// Writing it back means the next DataFromCloud needs a cloud version above this number for
		// the cloud data to win.
		ObscuredPrefs.SetInt("SaveVersion", SaveVersion);
		Debug.Log("Увеличили версию сохранений, теперь она " + SaveVersion);
	}

	#endregion
}
