/*
 * Signs the player in to PlayFab and reconciles the saved profile between the cloud and the
 * device. Init hands this object to LoginGPS.setupLogin. login requests account, user and title
 * data in one call, and loginResult updates the garage UI, compares versions, fixes the display
 * name and passes the user data to checkData. CheckDataContinue either applies cloud data locally
 * or queues missing keys for upload. SaveDataToPlayfab raises the save version and writes all
 * three keys. isInit gates writes until loading is done, isNeedConnect marks local-only play, and
 * isNeedReWrite requests one full upload after the cloud check.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using SmartLocalization;
using System.Xml.Serialization;

using PlayFab;
using PlayFab.ClientModels;
using CodeStage.AntiCheat.ObscuredTypes;

public class PlayfabController : MonoBehaviour {

    public static PlayfabController instance;

    /// <summary>
    /// Sent with both the login and the register requests.
    /// </summary>
    public string TitleId;
    /// <summary>
    /// Parsed with a dot as the decimal separator and compared numerically with the title's
    /// "Version_ANDROID" value.
    /// </summary>
    public string currVersion;

    public bool isIgnoreVersion;

    public string username;
    public string password;

    public string playFabId;
    public string displayName;

    /// <summary>
    /// Set by the first loginResult, so a repeated success callback is ignored.
    /// </summary>
    public bool isLogin;

    /// <summary>
    /// True once cloud data has been read or written, or once checkData finds no cloud profile.
    /// SaveDataToPlayfab refuses to write before then.
    /// </summary>
    public bool isInit;
    /// <summary>
    /// Set while playing from local data only. Early saves then just raise the local version.
    /// </summary>
    public bool isNeedConnect;
    /// <summary>
    /// Asks for one full upload after the cloud check or a pending write completes.
    /// </summary>
    public bool isNeedReWrite;

    /// <summary>
    /// Set just before GarageController.Init, in both the cloud and the local load paths.
    /// </summary>
    public bool isLoaded;

    /// <summary>
    /// Kept from login, because CheckDataContinue reads user data from its payload.
    /// </summary>
    LoginResult res;

    public float newVersion;
    public string newVersion_ImageURL;
    public string newVersion_DescRU;
    public string newVersion_DescENG;

    /// <summary>
    /// Preferred display name. When it is non-blank, it replaces the account's display name.
    /// </summary>
    public string userNameGPS;

    void Awake()
    {
        // A second copy destroys itself, so the first instance survives scene loads with its login
        // state.
        if (instance != null)
        {
            Destroy(gameObject);
            Destroy(this);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        DontDestroyOnLoad(this);
    }

    // Use this for initialization
    void Start () {
        Init();
    }

    // Update is called once per frame
    void Update () {
       
    }

    public void Init()
    {
        LoginGPS.instance.setupLogin(this);
    }

    public void login(string username_, string password_)
    {
        username = username_;
        password = password_;

        Debug.Log("login " + username);

        // All of this comes back with the login, so loginResult needs no further request to read
        // account, user or title data.
        GetPlayerCombinedInfoRequestParams ps = new GetPlayerCombinedInfoRequestParams();
        ps.GetUserAccountInfo = true;
        ps.GetUserData = true;
        ps.GetUserInventory = true;
        ps.GetUserVirtualCurrency = true;
        ps.GetTitleData = true;
        ps.GetPlayerStatistics = true;

        LoginWithPlayFabRequest req = new LoginWithPlayFabRequest();
        req.TitleId = TitleId;
        req.Username = username;
        req.Password = password;
        req.InfoRequestParameters = ps;

        // Success goes to loginResult and failure to onError, which may register the account or
        // fall back to local data.
        PlayFabClientAPI.LoginWithPlayFab(req,
            loginResult,
            onError);

        Debug.Log(TitleId + " " + username);
    }

    public void loginResult(LoginResult res_)
    {
        if (isLogin) return;
        isLogin = true;

        Debug.Log("Signed In as " + res_.PlayFabId);

        UI_Garage_controller.instance.winLogin.SetActive(false);
        UI_Garage_controller.instance.btnSignIn.SetActive(false);
        UI_Garage_controller.instance.btnSignOut.SetActive(true);

        res = res_;
        // Needs the AccountInfo requested above. The display name may be empty for a new account.
        username = res.InfoResultPayload.AccountInfo.Username;
        playFabId = res.InfoResultPayload.AccountInfo.PlayFabId;
        displayName = res.InfoResultPayload.AccountInfo.TitleInfo.DisplayName;

        if (isIgnoreVersion)
        {
            continueLoginResult();

        } else
        {
            newVersion = 0;
            // Throws if the "Version_ANDROID" title data key is missing or cannot be parsed as a
            // number. Both versions are read with a dot, whatever the device's locale. The
            // comparison is numeric, so "1.10" parses as 1.1 and counts as lower than "1.9".
            newVersion = float.Parse(res.InfoResultPayload.TitleData["Version_ANDROID"], System.Globalization.CultureInfo.InvariantCulture);

            if (float.Parse(currVersion, System.Globalization.CultureInfo.InvariantCulture) < newVersion)
            {
                Debug.Log("есть новая версия! Текущая: " + currVersion + ", новая: " + newVersion);
                // A newer version shows its image and descriptions in the new-version window. A
                // missing key throws here. The login continues in both branches.
                newVersion_ImageURL = res.InfoResultPayload.TitleData["ImageURL"];
                newVersion_DescENG = res.InfoResultPayload.TitleData["DescENG"];
                newVersion_DescRU = res.InfoResultPayload.TitleData["DescRU"];

                UI_Garage_controller.instance.winNewVersion.SetActive(true);

                continueLoginResult();

            } else
            {
                continueLoginResult();
            }
        }
    }

    void continueLoginResult()
    {
        if (UI_Garage_controller.instance)
            UI_Garage_controller.instance.SignInCancel();

        Debug.Log("continueLoginResult");

        // The name is checked before the data. Each sends its own request, and neither waits for
        // the other.
        checkUsername();

        checkData(res.InfoResultPayload.UserData);
    }

    void checkUsername()
    {
        // Blank means null, empty or a single space. For example, displayName "Bob" with
        // userNameGPS "Ann" sends "Ann", and "Bob" with an empty userNameGPS keeps "Bob" and sends
        // nothing.
        bool isCanChange = false;

        if (displayName == null || displayName == string.Empty || displayName == " ")
        {
            displayName = userNameGPS;

            isCanChange = true;
        } else
        {
            if (userNameGPS != null && userNameGPS != string.Empty && userNameGPS != " " && displayName != userNameGPS)
            {
                displayName = userNameGPS;

                isCanChange = true;
            }
        }

        Debug.Log("checkUsername isCanChange: " + isCanChange + ", " + displayName + ", " + displayName.Length);

        if (isCanChange)
        {
            ChangeUserName(displayName);
        }
    }

    public string ChangeUserName(string newName)
    {
        UpdateUserTitleDisplayNameRequest request = new UpdateUserTitleDisplayNameRequest();

        // Slashes, commas, dots, spaces and ampersands are stripped before sending, and the stripped
        // name is returned for the saved profile. For example "Mr. A&B" becomes "MrAB".
        string[] simbols = new string[] { "/", ",", ".", " ", "&" };
        for (int i = 0; i < simbols.Length; i++)
        {
            newName = newName.Replace(simbols[i], string.Empty);
        }

        request.DisplayName = newName;
        PlayFabClientAPI.UpdateUserTitleDisplayName(request,
            changeUsernameResLogin,
            onError);
        // checkUsername ignores this value, so displayName keeps the text as it was before
        // stripping.
        return newName;
    }

    void changeUsernameResLogin(UpdateUserTitleDisplayNameResult res)
    {
        Debug.Log("displayName is changed!");
    }

    /// <summary>
    /// Cloud user data from the login, kept for CheckDataContinue.
    /// </summary>
    Dictionary<string, UserDataRecord> userData;

    void checkData(Dictionary<string, UserDataRecord> userData_)
    {
        Debug.Log("checkData");

        userData = userData_;

        // A cloud profile without mp or single is treated as absent, and the device's data is used
        // instead.
        if (!userData.ContainsKey("mp") || !userData.ContainsKey("single"))
        {
            Debug.Log("в плейфабе не оказалось данных, так что пробуем загрузить из облака если мы с девайса. Если мы из редактора, то генерим данные по умолчанию (отменили, теперь грузим локальные данные)");

            // isInit is set before LoadLocalData, so that LoadLocalData uploads the local profile
            // right away.
            isInit = true;
            isNeedConnect = false;

            instance.LoadLocalData();

            // Reopens the multiplayer menu when the sign-in was requested for it.
            if (UI_Garage_controller.instance.isNeedLoginForMP)
                UI_Garage_controller.instance.Click_MP_MainMenu();

            return;
        }

        CheckDataContinue();
    }

    /// <summary>
    /// For each key that is missing in the cloud, the local value is queued for upload. For each
    /// key that exists in the cloud, the cloud value is applied locally, unless the local version
    /// is higher. Anything queued is sent in a single UpdateUserData call.
    /// </summary>
    public void CheckDataContinue()
    {
        Dictionary<string, string> data = new Dictionary<string, string>();

        // True when the local version is newer. The cloud mp and single values are then neither
        // read nor queued, and a full upload follows instead.
        bool isPerfomSaveAfterReceiveCloudData = false;

        if (!userData.ContainsKey("version"))
        {
            // No version in the cloud: the current local version is queued for upload.
            data.Add("version", "" + DataForCloudSaveController.SaveVersion);
        } else
        {
            // The local version is reloaded from prefs before the comparison.
            DataForCloudSaveController.SaveVersion = ObscuredPrefs.GetInt("SaveVersion", 0);

            // Throws if the cloud value is not an integer. For example, local 7 and cloud 5 loads
            // and later uploads the local profile, while local 5 and cloud 7 stores 7 locally.
            int cloudSaveVersion = int.Parse(res.InfoResultPayload.UserData["version"].Value);

            // A higher local version holds saves made while signed out: the local profile is
            // loaded and uploaded once the check ends. Otherwise the cloud version and data are
            // taken.
            if (DataForCloudSaveController.SaveVersion > cloudSaveVersion)
            {
                isPerfomSaveAfterReceiveCloudData = true;
                isNeedReWrite = true;
                // Loads the local profile, then feeds its single-player data through the same
                // parser used for cloud data.
                PlayerInfo.Load(string.Empty);
                DataForCloudSaveController.SingleDataController((string)DataForCloudSaveController.AddSingleData());
            }
            else
            {
                DataForCloudSaveController.SaveVersion = cloudSaveVersion;

                ObscuredPrefs.SetInt("SaveVersion", DataForCloudSaveController.SaveVersion);
            }
        }

        if (!isPerfomSaveAfterReceiveCloudData)
        {
            if (!userData.ContainsKey("mp"))
            {
                // Loads the local profile first, so the queued mp value holds device data.
                PlayerInfo.Load(string.Empty);
                data.Add("mp", "" + DataForCloudSaveController.AddMultiPlayerData());
            }
            else
            {
                DataForCloudSaveController.MultiPlayerDataController(res.InfoResultPayload.UserData["mp"].Value);
            }

            if (!userData.ContainsKey("single"))
            {
                data.Add("single", "" + DataForCloudSaveController.AddSingleData());
            }
            else
            {
                DataForCloudSaveController.SingleDataController(res.InfoResultPayload.UserData["single"].Value);
            }
        }

        // When something was queued, updateDataResult finishes initialization once the write
        // returns. Otherwise it is finished here.
        if (data.Count > 0)
        {
            updateData(data);
        } else
        {
            isInit = true;
            isNeedConnect = false;

            if (UI_Garage_controller.instance.isNeedLoginForMP)
                UI_Garage_controller.instance.Click_MP_MainMenu();

            if (isNeedReWrite)
            {
                isNeedReWrite = false;

                // The flag is cleared first, so this save's own result does not trigger another
                // save.
                SaveDataToPlayfab();
            }
        }

        Debug.Log("check end");

        // Both flags and the garage init run in every branch, even while an upload is still
        // pending.
        isLoaded = true;

        GarageController.instance.Init();
    }

    
    public void SaveDataToPlayfab()
    {
        // Before loading ends, nothing is written. When playing local-only, the version still
        // rises, so the next login sees the device copy as newer and uploads it.
        if (!isInit)
        {
            Debug.Log("Попытка записать в плейфаб инфу до самой загрузки данных из плейфаба");
            if (isNeedConnect)
            {
                Debug.Log("Требуется залогиниться в плейфабе, просто увеличиваем локальную версию, чтобы при следующем входе обновили плейфабовские данные акутальными локальными (если конечно мы их не удалим)");
                DataForCloudSaveController.IncreaseVersion();
            }
            return;
        }

        // The version rises before it is sent together with the mp and single data.
        DataForCloudSaveController.IncreaseVersion();

        Dictionary<string, string> data = new Dictionary<string, string>();

        data.Add("version", "" + DataForCloudSaveController.SaveVersion);
        data.Add("mp", "" + DataForCloudSaveController.AddMultiPlayerData());

        data.Add("single", "" + DataForCloudSaveController.AddSingleData());

        updateData(data);
    }

    public void updateData(Dictionary<string, string> data) {
        PlayFabClientAPI.UpdateUserData(new UpdateUserDataRequest() { Data = data },
            updateDataResult,
            onError);
    }

    private void updateDataResult(UpdateUserDataResult res)
    {
        Debug.Log("updateData OK");

        // Any successful write counts as initialization, including the upload of keys that were
        // missing.
        isInit = true;
        isNeedConnect = false;

        // Runs the full upload that CheckDataContinue requested.
        if (isNeedReWrite)
        {
            isNeedReWrite = false;

            SaveDataToPlayfab();
        }
    }

    void register()
    {
        Debug.Log("register()");

        // Uses the username and password stored by the login that failed.
        RegisterPlayFabUserRequest req = new RegisterPlayFabUserRequest();

        req.TitleId = TitleId;
        req.Username = username;
        req.DisplayName = getRandomDisplayName();

        // The username becomes the display name only when it has more than 3 characters. For
        // example, "abc" gets a random "Player_" name instead.
        if (username != null && username.Length > 3 && username != string.Empty)
        {
            req.DisplayName = username;
        } else
        {
            req.DisplayName = getRandomDisplayName();
        }

        if (req.DisplayName == string.Empty || req.DisplayName.Length < 3)
        {
            req.DisplayName = getRandomDisplayName();
        }

        // Kept so it matches the name the new account gets.
        displayName = req.DisplayName;

        req.Password = password;
        req.RequireBothUsernameAndEmail = false;

        Debug.Log("register begin...: " + req.Username);

        PlayFabClientAPI.RegisterPlayFabUser(req,
            registerResult,
            onError);
    }

    void registerResult(RegisterPlayFabUserResult res)
    {
        Debug.Log("register done!: " + res.Username + ", " + res.PlayFabId);
        // Logs in again with the same credentials, so loginResult then runs as for an existing
        // account.
        login(username, password);
    }

    string getRandomDisplayName()
    {
        return "Player_" + RandomString(8);
    }

    public string RandomString(int size)
    {
        // Each character is upper or lower case with even odds. floor(26*r+65) gives 'A' to 'Z'
        // and floor(26*r+97) gives 'a' to 'z'. For example, r = 0.5 gives 78, which is 'N'.
        StringBuilder builder = new StringBuilder();
        // A new generator is made for each call.
        System.Random random = new System.Random();
        char ch;
        for (int i = 0; i < size; i++)
        {
            if (random.Next(0, 2) == 1)
                ch = System.Convert.ToChar(System.Convert.ToInt32(System.Math.Floor(26 * random.NextDouble() + 65)));
            else
                ch = System.Convert.ToChar(System.Convert.ToInt32(System.Math.Floor(26 * random.NextDouble() + 97)));

            builder.Append(ch);
        }

        return builder.ToString();
    }
    
    void onError(PlayFabError error)
    {
        Debug.Log("error.Error " + error.Error.ToString());
        Debug.Log("error.ErrorMessage " + error.ErrorMessage);
        Debug.Log("error.ErrorDetails " + error.GenerateErrorReport());

        // Once signed in and loaded, a failed write or rename leaves the profile as it is: the
        // local save keeps it for the next write.
        if (isInit)
            return;

        // Before that, network, host and service failures, as well as invalid input, fall back to
        // playing with local data only.
        if (error.ErrorMessage == ("Cannot resolve destination host") || error.ErrorMessage == ("Could not resolve host: TITLE_ID.playfabapi.com") || error.ErrorMessage == ("Invalid input parameters") || error.Error.ToString() == ("ServiceUnavailable"))
        {
            LoadLocalData();
        } else
        {
            // A missing account or bad credentials leads to registration. The other listed
            // messages stop here without loading local data.
            if (error.ErrorMessage == "User not found" || error.ErrorMessage == "Invalid username or password" || error.ErrorMessage == "Name not available" || error.ErrorMessage == "Insufficient funds")
            {
                if (error.ErrorMessage == "User not found" || error.ErrorMessage == "Invalid username or password")
                {
                    // The chain then continues through registerResult and another login.
                    register();
                }

                if (error.ErrorMessage == "Could not resolve host: TITLE_ID.playfabapi.com")
                {
                    return;
                }

                if (error.ErrorMessage == "Insufficient funds")
                {
                    return;
                }


                if (error.ErrorMessage == ("Invalid input parameters"))
                {
                    return;
                }

                if (error.ErrorMessage == ("Invalid username or password"))
                {
                    return;
                }

                return;
            }

            // Any other error before initialization falls back to local data.
            LoadLocalData();
        }
    }

    public void LoadLocalData()
    {
        Debug.Log("Грузим только из локальных данных");
        // Later saves then only raise the local version until a sign-in succeeds.
        isNeedConnect = true;

        // Loads the device profile and applies its single-player part through the cloud data
        // parser.
        PlayerInfo.Load(string.Empty);

        DataForCloudSaveController.SingleDataController((string)DataForCloudSaveController.AddSingleData());

        if (isInit)
        {
            Debug.Log("если залогины в плейфабе, а не получилось загрузить данные из облака, то записываем в плейфаб свои локальные данные");

            // типа мы только что залогинились в плейфабе, но по сети не смогли загрузить данные. и у нас есть локалка, которая уже в ОЗУ, и которая новее облачной. Так что залогинившись на будущее сразу пишем эту новую локальную в облако
            SaveDataToPlayfab();
        }

        // When the player asked to sign in, the login window is replaced by the error window.
        if (UI_Garage_controller.instance.isNeedLoginForMP || UI_Garage_controller.instance.isNeedLogin)
        {
            Debug.Log("Странно");

            UI_Garage_controller.instance.winLogin.SetActive(false);
            UI_Garage_controller.instance.winLoginError.SetActive(true);
        }

        isLoaded = true;

        GarageController.instance.Init();
    }
}
