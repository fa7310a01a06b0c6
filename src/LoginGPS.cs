/*
 * Signs the player in and moves save data between Google Play Games, PlayFab and local storage
 * from one persistent object. Begin checks that the network answers, then either runs InitGPS
 * (Google Play authentication, then PlayFab login with the server auth code) or reuses random
 * username and password credentials kept in ObscuredPrefs. PlayFab login results go to the
 * PlayfabController given to setupLogin; if that is still null, the result is parked in
 * loginResultMy and loginInvoke retries once a second. Any failure falls back to
 * PlayfabController.instance.LoadLocalData. The saved-game callbacks read one named save slot and
 * hand its text to DataForCloudSaveController; SaveToCloud itself only writes to PlayFab.
 */
using System;
using System.Collections;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using PlayFab.ClientModels;
using CodeStage.AntiCheat.ObscuredTypes;
using PlayFab;

public class LoginGPS : MonoBehaviour
{
    /// <summary>
    /// Credentials used by the username and password path; LoginPass fills them with random
    /// letters, and Begin restores them from ObscuredPrefs.
    /// </summary>
    private string pass;
    private string login;

    /// <summary>
    /// Outcome marker that InitGPS returns: 1 after Google Play authentication succeeds, 0 after it
    /// fails, and 2 until an authentication callback has stored anything.
    /// </summary>
    private int sucLogin = 2;

    public static LoginGPS instance;

    private PlayfabController accountManager;

    /// <summary>
    /// PlayFab result held for loginInvoke while no accountManager has been supplied yet.
    /// </summary>
    LoginResult loginResultMy;

    /// <summary>
    /// Deferred-delivery counter shared by both PlayFab login callbacks and loginInvoke. It is
    /// never reset, so the five retries are spent once per object lifetime.
    /// </summary>
    int repeat;

    /// <summary>
    /// Set once a login result has been handed to a controller. loginInvoke checks it so a
    /// scheduled retry does not deliver a second time.
    /// </summary>
    bool isLogin;

    public bool isOnline;

    /// <summary>
    /// Keeps a single instance: a later copy destroys its own GameObject before touching instance,
    /// and the first survives scene loads through DontDestroyOnLoad.
    /// </summary>
    private void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Entry point for the controller that will receive login results. It must be stored before
    /// Begin so the PlayFab callbacks can deliver to it directly rather than through the retry
    /// loop.
    /// </summary>
    public void setupLogin(PlayfabController accountManager_)
    {
        Debug.Log("setupLogin");
        accountManager = accountManager_;

        Begin();
    }

    public void NewVersion()
    {
        Debug.LogError("Показываем новую версию");
    }

    /// <summary>
    /// Opens the app's store page through a market scheme URL handled by the device.
    /// </summary>
    public void OpenApp()
    {
        Application.OpenURL("market://details?id=com.example.app");
    }

    /// <summary>
    /// Needs a working connection before any sign-in. Without one, the login window is hidden and
    /// the local profile is loaded.
    /// </summary>
    public void Begin()
    {
        // The decision runs inside the callback, after the connectivity request completes, so
        // Begin itself returns at once.
        StartCoroutine(checkInternetConnection((bool isConnected) =>
        {

            if (isConnected)
            {
                bool firstBegin = true;

                // firstStart defaults to true, so a fresh install (no stored key) takes the Google
                // Play path.
                firstBegin = ObscuredPrefs.GetBool("firstStart", true);

                if ( firstBegin)
                {

                    // Only 1 marks first start as done; 0 just logs, and the initial value 2
                    // leaves the flags untouched, so the next Begin goes through this branch
                    // again.
                    int suc = InitGPS();

                    if ( suc == 0 )
                    {
                        Debug.Log("Не вышло залогиниться через гугл");

                    }
                    else if ( suc == 1 )
                    {
                        ObscuredPrefs.SetBool("firstStart", false);
                        ObscuredPrefs.SetBool("loginPass", false);

                    }
                }
                else
                {

                    // loginPass marks that LoginPass created random local credentials. Those are
                    // read back and signed in with instead of Google Play.
                    if ( ObscuredPrefs.GetBool( "loginPass", false ))
                    {
                        pass = ObscuredPrefs.GetString("mobilePass");
                        login = ObscuredPrefs.GetString("mobileLogin");
                        accountManager.login(login, pass);
                    }
                    else
                    {
                        int suc = InitGPS();
                    }
                }
            }
            else
            {
                // Offline: the login window is closed and play continues on locally stored data.
                UI_Garage_controller.instance.winLogin.SetActive(false);
                PlayfabController.instance.LoadLocalData();
            }
        }));
    }

    /// <summary>
    /// Creates a random 8-letter login and 12-letter password, stores them with loginPass set so
    /// later Begin calls reuse them, then logs in through accountManager. Save is called so the
    /// keys are written before the login request goes out.
    /// </summary>
    public void LoginPass()
    {
        pass = RandomString(12);
        login = RandomString(8);

        ObscuredPrefs.SetBool("firstStart", false);
        ObscuredPrefs.SetString("mobilePass", pass);
        ObscuredPrefs.SetString("mobileLogin", login);
        ObscuredPrefs.SetBool("loginPass", true);
        ObscuredPrefs.Save();

        accountManager.username = login;
        accountManager.password = pass;
        accountManager.login(login, pass);
    }

    /// <summary>
    /// Reports connectivity by fetching a web page: any error string from WWW counts as offline,
    /// and anything else counts as online. The action runs exactly once, after the request
    /// finishes.
    /// </summary>
    IEnumerator checkInternetConnection(Action<bool> action)
    {
        WWW www = new WWW("http://google.com");
        yield return www;
        if (www.error != null)
        {
            action(false);
        }
        else
        {
            action(true);
        }
    }

    /// <summary>
    /// Builds a string of size ASCII letters from a cryptographic random source, using two bytes
    /// per letter.
    /// </summary>
    private string RandomString(int size)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();

        using (System.Security.Cryptography.RandomNumberGenerator random = System.Security.Cryptography.RandomNumberGenerator.Create())
        {
            byte[] buffer = new byte[2];

            for (int i = 0; i < size; i++)
            {
                char ch;

                random.GetBytes(buffer);
                // The second byte chooses the letter and the first chooses the case. Example:
                // bytes [7, 30] give 30 % 26 = 4, and 7 is odd, so 4 + 65 = 'E'; bytes [8, 30]
                // give 4 + 97 = 'e'.
                int letter = buffer[1] % 26;

                if (buffer[0] % 2 == 1)
                    ch = Convert.ToChar(letter + 65);
                else
                    ch = Convert.ToChar(letter + 97);

                builder.Append(ch);
            }
        }

        return builder.ToString();
    }

    /// <summary>
    /// Configures and activates Play Games, then starts authentication. The returned value is
    /// sucLogin as it stands when the method returns, set by whatever authentication callback has
    /// already run, and not a value produced by this call's callback.
    /// </summary>
    public int InitGPS()
    {
        // Requests the profile scope and a server auth code (without forcing a refresh), so
        // GetServerAuthCode can supply the code that PlayFab's Google login exchanges; saved games
        // are enabled for the cloud load methods.
        GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
            .AddOauthScope("profile")
            .RequestServerAuthCode(false)
            .EnableSavedGames()
            .Build();

        // Enable debugging output (recommended)
        PlayGamesPlatform.DebugLogEnabled = true;

        // Initialize and activate the platform
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();

        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                PlayfabController.instance.userNameGPS = Social.localUser.userName;

                if (UI_Garage_controller.instance)
                    UI_Garage_controller.instance.btnSignIn.SetActive(false);

                if (UI_Garage_controller.instance)
                    UI_Garage_controller.instance.winLoginError.SetActive(false);

                string code = PlayGamesPlatform.Instance.GetServerAuthCode();
                Debug.Log("Server Auth Code: " + code);

                GetPlayerCombinedInfoRequestParams m_buildInParams;
                m_buildInParams = new GetPlayerCombinedInfoRequestParams
                {
                    GetUserAccountInfo = true,
                    GetUserData = true,
                    GetUserInventory = true,
                    GetUserVirtualCurrency = true,
                    GetTitleData = true,
                    GetPlayerStatistics = true
                };


                // CreateAccount makes PlayFab register a new player the first time this Google
                // account arrives. The combined-info parameters bring account, user data,
                // inventory, currency, title data and statistics back in the same result.
                PlayFab.PlayFabClientAPI.LoginWithGoogleAccount(new LoginWithGoogleAccountRequest
                {
                    TitleId = PlayFab.PlayFabSettings.TitleId,
                    InfoRequestParameters = m_buildInParams,
                    ServerAuthCode = code,
                    CreateAccount = true
                }, 
                (result) =>
                {
                    Debug.Log("Пытаемся..." + result);
                    sucLogin = 1;

                    if (accountManager != null)
                    {
                        Debug.LogError("Успешный логин LoginGPS в плейфабе");
                        isLogin = true;
                        accountManager.loginResult(result);
                    }
                    else if (repeat < 5)
                    {
                        repeat = repeat + 1;
                        Debug.Log("ждем инициализации");
                        loginResultMy = result;
                        Invoke("loginInvoke", 1f);
                    }

                    else
                    {
                        // Retries used up: deliver to the static controller instead of waiting
                        // longer.
                        isLogin = true;
                        PlayfabController.instance.loginResult(result);
                        Debug.LogError("Успешный логин LoginGPS в плейфабе после " + repeat + " попыток");
                    }
                }
                , OnPlayFabError);

                // Set as soon as the PlayFab request is sent, before its result arrives; a PlayFab
                // failure is handled separately by OnPlayFabError.
                sucLogin = 1;
                isOnline = true;

                if (UI_Garage_controller.instance)
                    UI_Garage_controller.instance.btnSignIn.SetActive(false);
                if (UI_Garage_controller.instance)
                    UI_Garage_controller.instance.btnSignOut.SetActive(true);

                Debug.LogError("Успешный логин LoginGPS в гугл плее");

                if (AchievementSet.instance)
                {
                    AchievementSet.instance.FistGame();
                }
            }
            else
            {
                sucLogin = 0;

                Debug.LogError("Не удалось соединиться с гугл плеем, так что грузим локальные данные");
                PlayfabController.instance.LoadLocalData();
            }
        });


        Debug.Log("return " + sucLogin);

        return sucLogin;
    }


    /// <summary>
    /// Game Center variant of the same flow. PlayFab is logged into with the local user's id rather
    /// than an auth code, and the result is handed over through the same accountManager / retry /
    /// static-instance order as InitGPS.
    /// </summary>
    private void HandleAuthenticated(bool success)
    {
        if (success)
        {

            GetPlayerCombinedInfoRequestParams m_buildInParams;
            m_buildInParams = new GetPlayerCombinedInfoRequestParams
            {
                GetUserAccountInfo = true,
                GetUserData = true,
                GetUserInventory = true,
                GetUserVirtualCurrency = true,
                GetTitleData = true
            };

            //login in playfab on gameservise id
            var request = new LoginWithGameCenterRequest
            {
                TitleId = PlayFab.PlayFabSettings.TitleId,
                PlayerId = UnityEngine.Social.localUser.id,
                CreateAccount = true,
                InfoRequestParameters = m_buildInParams
            };

            PlayFab.PlayFabClientAPI.LoginWithGameCenter(request, (result) =>
            {
                Debug.Log("Пытаемся..." + result);
                sucLogin = 1;

                if (accountManager != null)
                {
                    Debug.LogError("Успешный логин LoginGPS в плейфабе");
                    isLogin = true;
                    accountManager.loginResult(result);
                }
                else if (repeat < 5)
                {
                    repeat = repeat + 1;
                    Debug.Log("ждем инициализации");
                    loginResultMy = result;
                    Invoke("loginInvoke", 1f);
                }

                else
                {
                    isLogin = true;
                    PlayfabController.instance.loginResult(result);
                    Debug.LogError("Успешный логин LoginGPS в плейфабе после " + repeat + " попыток");
                }
            }, OnPlayFabError);

            isOnline = true;

            UI_Garage_controller.instance.btnSignIn.SetActive(false);

            Debug.LogError("Успешный логин LoginGPS в гугл плее");

            if (AchievementSet.instance)
            {
                AchievementSet.instance.FistGame();
            }

        }
    }

    /// <summary>
    /// Retry step scheduled by the login callbacks. Cancelling first drops any other pending
    /// loginInvoke so that only one chain is active. Trace: the callback raises repeat from 0 to 1;
    /// each retry with a null accountManager adds one, up to 5; the next call then delivers to
    /// PlayfabController.instance, about five seconds after the first result.
    /// </summary>
    private void loginInvoke()
    {
        CancelInvoke("loginInvoke");

        if (isLogin)
        {
            return;
        }

        Debug.Log("loginInvoke");
        Debug.Log("loginInvoke accountManager: " + (accountManager != null));

        if (accountManager)
        {
            accountManager.loginResult(loginResultMy);
        }
        else if (repeat < 5)
        {
            repeat = repeat + 1;
            Invoke("loginInvoke", 1f);
            Debug.Log("продолжаем ждать инициализации");
        }
        else
        {
            PlayfabController.instance.loginResult(loginResultMy);

            isLogin = true;
        }
    }

    /// <summary>
    /// Any PlayFab login error falls back to local data and swaps the login window for the error
    /// window.
    /// </summary>
    private void OnPlayFabError(PlayFabError error)
    {
        Debug.LogError("ОШИБКА" + error.GenerateErrorReport());

        PlayfabController.instance.LoadLocalData();

        UI_Garage_controller.instance.winLogin.SetActive(false);
        UI_Garage_controller.instance.winLoginError.SetActive(true);
    }

    /// <summary>
    /// Signs out of Play Games and shows the sign-in button again; PlayFab state is left as it is.
    /// </summary>
    public void logout()
    {
        isOnline = false;

        PlayGamesPlatform.Instance.SignOut();

        UI_Garage_controller.instance.btnSignIn.SetActive(true);
        UI_Garage_controller.instance.btnSignOut.SetActive(false);
    }

    //сохранения в облако

    private static string m_saveName = "001";

    private void setup()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().
                                EnableSavedGames().
                                Build();

        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();
    }

    public bool Authenticated
    {
        get
        {
            return Social.Active.localUser.authenticated;
        }
    }

    /// <summary>
    /// UTF-8 encoding of saveData, the inverse of FromBytes, used as the payload when a save is
    /// committed.
    /// </summary>
    private byte[] ToBytes()
    {
        return System.Text.Encoding.UTF8.GetBytes(saveData);
    }

    private string FromBytes(byte[] bytes)
    {
        return System.Text.Encoding.UTF8.GetString(bytes);
    }

    public string saveData = string.Empty;

    /// <summary>
    /// Chooses what SavedGameOpened does: true commits saveData to the slot, false reads it.
    /// LoadFromCloud clears it.
    /// </summary>
    private bool m_saving;

    /// <summary>
    /// Opens the slot from cache or network. When versions conflict, the one with the longest play
    /// time is kept, and the result continues in SavedGameOpened.
    /// </summary>
    public void LoadFromCloud()
    {
        Debug.Log("Loading game progress from the cloud.");
        m_saving = false;
        ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution (m_saveName, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, SavedGameOpened);
    }

    /// <summary>
    /// Despite its name this writes only to PlayFab; nothing here commits to the Play Games slot.
    /// </summary>
    public void SaveToCloud()
    {
        Debug.Log("сработала блокировка на запись в облако. Теперь сохраняем только в плейфаб");
        PlayfabController.instance.SaveDataToPlayfab();
    }

    /// <summary>
    /// Second step of a cloud load or save. A failed open loads local data; on success it either
    /// commits the bytes from ToBytes with empty metadata or reads the slot into SavedGameLoaded.
    /// </summary>
    private void SavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        Debug.LogError("SavedGameOpened status: " + status + ", " + m_saving);

        if (status == SavedGameRequestStatus.Success)
        {
            // handle reading or writing of saved game.
            if (m_saving)
            {
                // if we are saving, we need to call CommitUpdate to complete they save.
                // there are more overloads for CommitUpdate that would allow you
                // to update metadata like played time, or add an image.
                // here, we won't update any metadata.
                byte[] data = ToBytes();

                SavedGameMetadataUpdate.Builder builder;
                builder = new SavedGameMetadataUpdate.Builder();
                
                SavedGameMetadataUpdate updatedMetadata = builder.Build ();
                ((PlayGamesPlatform)Social.Active).SavedGame.CommitUpdate(game, updatedMetadata, data, SavedGameWritten);
            }
            else
            {
                // if we are opening we just need to trigger
                // the process to create the buffer to store saved game.
                ((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(game, SavedGameLoaded);
            }
        }
        else
        {
            Debug.LogError("Error opening game: " + status);
            PlayfabController.instance.LoadLocalData();
        }
    }

    /// <summary>
    /// Marks PlayerInfo as cloud-loaded only when the read succeeds; a failed read falls back to
    /// local data instead.
    /// </summary>
    private void SavedGameLoaded(SavedGameRequestStatus status, byte[] data)
    {
        Debug.Log("SaveGameLoaded, status: " + status);
        if (status == SavedGameRequestStatus.Success)
        {
            Debug.Log("SaveGameLoaded, success=" + status);

            PlayerInfo.isCloudLoaded = true;
            ProcessCloudData(data);
        }
        else
        {
            Debug.Log("Error reading game: " + status);
            PlayfabController.instance.LoadLocalData();
        }
    }

    /// <summary>
    /// A null payload means the slot has never been written: defaults are loaded and pushed to
    /// PlayFab. In both paths CheckDataContinue runs last, after the player data has been set.
    /// </summary>
    private void ProcessCloudData(byte[] _data)
    {
        if (_data == null)
        {
            Debug.Log("No data saved to the cloud yet...");

            Debug.Log("Попытались загрузить данные из облака, но их не оказалось, значит подставляем данные по умолчанию");
            PlayerInfo.Load(string.Empty);
            SaveToCloud();

            Debug.Log("в облаке данных тоже не оказалось, формируем тогда данные по умолчанию и сохраняем в плейфаб");

            PlayfabController.instance.CheckDataContinue();

            return;
        }

        Debug.Log("Decoding cloud data from bytes.");
        string stringData = FromBytes(_data);
        Debug.Log("Merging with existing game progress.");
        MergeWith(stringData);

        Debug.Log("загрузили данные из облака, на их основе формируем теперь данные и сохраняем в плейфаб");
        PlayfabController.instance.CheckDataContinue();
    }

    /// <summary>
    /// A non-empty string goes to DataForCloudSaveController. An empty one is treated like a
    /// missing save and resets to defaults, which are then sent to PlayFab.
    /// </summary>
    private void MergeWith(string _data)
    {

        if (_data != string.Empty)
        {
            DataForCloudSaveController.DataFromCloud(_data);
        }
        else
        {
            Debug.LogError("MergeWith empty data");

            PlayerInfo.Load(string.Empty);
            SaveToCloud();

            Debug.Log("Loaded save string doesn't have any content");
        }
    }


    /// <summary>
    /// After a successful commit, DataForCloudSaveController's version counter is raised; a failed
    /// commit is only logged.
    /// </summary>
    private void SavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            // handle reading or writing of saved game.
            Debug.Log("Game " + game.Description + " written");

            DataForCloudSaveController.IncreaseVersion();

        }
        else
        {
            Debug.LogWarning("Error saving game: " + status);
        }
    }

    public void showUI()
    {
        ShowSaveSystemUI(Social.localUser, (status, game) => { });
    }

    /// <summary>
    /// Shows the Play Games save picker with up to three saves listed and with create and delete
    /// allowed. Nothing is shown and only an error is logged if the saved-game client is
    /// unavailable.
    /// </summary>
    private void ShowSaveSystemUI(ILocalUser user, Action<SelectUIStatus, ISavedGameMetadata> callback)
    {
        uint maxNumToDisplay = 3;
        bool allowCreateNew = true;
        bool allowDelete = true;

        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        if (savedGameClient != null)
        {
            savedGameClient.ShowSelectSavedGameUI(user.userName + "'s saves",
                maxNumToDisplay,
                allowCreateNew,
                allowDelete,
                (SelectUIStatus status, ISavedGameMetadata saveGame) =>
                {
                    // A closed picker or an error ends it without reopening, so the callback only
                    // ever receives SavedGameSelected.
                    if (status != SelectUIStatus.SavedGameSelected)
                    {
                        return;
                    }

                    if (callback != null)
                    {
                        callback(status, saveGame);
                    }

                });
        }
        else
        {
            Debug.LogError("Save Game client is null...");
        }
    }
}
