// Stand-in for PlayFab's PlayFabClientAPI (PlayFab Unity SDK) as a small local server: accounts (Google
// server auth code, Game Center player id, or username + password), user data and display names kept in
// Application.persistentDataPath/PlayFab/accounts.json, title data read from Data/PlayFab/TitleData.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    /// <summary>
    /// Each call is served at once against the files; its result or error reaches the callback on a later
    /// frame. A login (or a registration) makes its account the session's player until ForgetAllCredentials
    /// or an engine reset.
    /// </summary>
    public static class PlayFabClientAPI
    {
        /// <summary>
        /// Stands in for the SDK's session ticket; calls needing a player look this id up in
        /// accounts.json each time.
        /// </summary>
        static string sessionPlayFabId;

        static PlayFabClientAPI()
        {
            EngineHost.Resetting += () =>
            {
                sessionPlayFabId = null;
                ReplyRunner.Clear();
            };
        }

        public static void LoginWithGoogleAccount(LoginWithGoogleAccountRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            // No call here reads TitleId, which the SDK uses to choose the title.
            Serve("LoginWithGoogleAccount", () =>
            {
                Require(!string.IsNullOrEmpty(request.ServerAuthCode));
                string code = request.ServerAuthCode;
                // The code itself keys the account here, while Google issues a new one-time code
                // at each sign-in; a different code finds no account and, with CreateAccount true,
                // makes a fresh account instead of reopening the old one.
                return LogIn(a => a.GoogleServerAuthCode == code, request.CreateAccount == true, a => a.GoogleServerAuthCode = code, request.InfoRequestParameters);
            }, resultCallback, errorCallback);
        }

        public static void LoginWithGameCenter(LoginWithGameCenterRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Serve("LoginWithGameCenter", () =>
            {
                Require(!string.IsNullOrEmpty(request.PlayerId));
                string id = request.PlayerId;
                return LogIn(a => a.GameCenterPlayerId == id, request.CreateAccount == true, a => a.GameCenterPlayerId = id, request.InfoRequestParameters);
            }, resultCallback, errorCallback);
        }

        public static void LoginWithPlayFab(LoginWithPlayFabRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Serve("LoginWithPlayFab", () =>
            {
                Require(!string.IsNullOrEmpty(request.Username) && !string.IsNullOrEmpty(request.Password));
                Account account = LoadAccounts().Find(a => a.Username == request.Username);
                if (account != null && account.PasswordHash != Hash(request.Password))
                {
                    throw new ServerError(PlayFabErrorCode.InvalidUsernameOrPassword, "Invalid username or password");
                }
                return LogIn(a => a.Username == request.Username, false, null, request.InfoRequestParameters);
            }, resultCallback, errorCallback);
        }

        /// <summary>Creates a username/password account and logs it in; with no email field, asking for both username
        /// and email fails.</summary>
        public static void RegisterPlayFabUser(RegisterPlayFabUserRequest request, Action<RegisterPlayFabUserResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Serve("RegisterPlayFabUser", () =>
            {
                bool hasName = !string.IsNullOrEmpty(request.Username);
                // RequireBothUsernameAndEmail must be set to false explicitly: left null it fails
                // with InvalidParams, as the service's default of true would also need an email,
                // which this request cannot carry.
                Require(request.RequireBothUsernameAndEmail == false && hasName);
                Require(request.Username.Length >= 3 && request.Username.Length <= 20);
                Require(request.Password != null && request.Password.Length >= 6 && request.Password.Length <= 100);
                Require(request.DisplayName == null || ValidDisplayName(request.DisplayName));

                List<Account> accounts = LoadAccounts();
                if (accounts.Exists(a => a.Username == request.Username))
                {
                    throw new ServerError(PlayFabErrorCode.UsernameNotAvailable, "Username not available");
                }
                CheckDisplayNameFree(accounts, request.DisplayName, null);

                Account account = new Account { PlayFabId = NewPlayFabId(), Username = request.Username, PasswordHash = Hash(request.Password), DisplayName = request.DisplayName };
                accounts.Add(account);
                SaveAccounts(accounts);
                sessionPlayFabId = account.PlayFabId;
                return new RegisterPlayFabUserResult { PlayFabId = account.PlayFabId, Username = account.Username };
            }, resultCallback, errorCallback);
        }

        /// <summary>Writes the given keys of the player's data; a null value removes its key.</summary>
        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Serve("UpdateUserData", () =>
            {
                List<Account> accounts = LoadAccounts();
                Account account = SessionAccount(accounts);
                Require(request.Data != null);
                // Keys are kept exactly as given, where the service trims whitespace and refuses
                // keys starting with '!'; with no KeysToRemove on the request, a null value is the
                // only way to remove a key.
                foreach (KeyValuePair<string, string> pair in request.Data)
                {
                    Require(!string.IsNullOrEmpty(pair.Key));
                    if (pair.Value == null) account.Data.Remove(pair.Key);
                    else account.Data[pair.Key] = pair.Value;
                }
                SaveAccounts(accounts);
                return new UpdateUserDataResult();
            }, resultCallback, errorCallback);
        }

        /// <summary>Sets the player's display name: 3 to 25 characters, not held by another account.</summary>
        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Serve("UpdateUserTitleDisplayName", () =>
            {
                List<Account> accounts = LoadAccounts();
                Account account = SessionAccount(accounts);
                Require(request.DisplayName != null && ValidDisplayName(request.DisplayName));
                CheckDisplayNameFree(accounts, request.DisplayName, account);
                account.DisplayName = request.DisplayName;
                SaveAccounts(accounts);
                return new UpdateUserTitleDisplayNameResult();
            }, resultCallback, errorCallback);
        }

        /// <summary>Ends the session: later calls that need a player fail until the next login.</summary>
        public static void ForgetAllCredentials()
        {
            sessionPlayFabId = null;
        }

        // ---- the local server ----

        /// <summary>A failure inside a call; Serve turns it into the PlayFabError given to the error callback.</summary>
        class ServerError : Exception
        {
            public readonly PlayFabErrorCode Code;
            public ServerError(PlayFabErrorCode code, string message) : base(message) { Code = code; }
        }

        /// <summary>One account as kept in accounts.json.</summary>
        class Account
        {
            public string PlayFabId;
            public string Username;
            public string PasswordHash;
            public string GoogleServerAuthCode;
            public string GameCenterPlayerId;
            public string DisplayName;
            public Dictionary<string, string> Data = new Dictionary<string, string>();
        }

        static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        static string Folder { get { return Path.Combine(Application.persistentDataPath, "PlayFab"); } }

        static void Serve<T>(string api, Func<T> serve, Action<T> resultCallback, Action<PlayFabError> errorCallback)
        {
            T result = default(T);
            PlayFabError error = null;
            try
            {
                // Only ServerError becomes an error reply; any other exception, such as from an
                // unreadable accounts.json, leaves the API call itself at once instead of reaching
                // errorCallback.
                result = serve();
            }
            catch (ServerError e)
            {
                error = new PlayFabError { Error = e.Code, ErrorMessage = e.Message, ApiEndpoint = "/Client/" + api };
            }
            ReplyRunner.Post(() =>
            {
                if (error != null)
                {
                    if (errorCallback != null) errorCallback(error);
                    else Debug.LogError(error.GenerateErrorReport());
                }
                else if (resultCallback != null)
                {
                    resultCallback(result);
                }
            });
        }

        static void Require(bool valid)
        {
            if (!valid) throw new ServerError(PlayFabErrorCode.InvalidParams, "Invalid input parameters");
        }

        /// <summary>Finds the account; an unknown one is created only when asked, else "User not found".</summary>
        static LoginResult LogIn(Predicate<Account> match, bool createAccount, Action<Account> fillNew, GetPlayerCombinedInfoRequestParams info)
        {
            List<Account> accounts = LoadAccounts();
            Account account = accounts.Find(match);
            if (account == null)
            {
                if (!createAccount) throw new ServerError(PlayFabErrorCode.AccountNotFound, "User not found");
                account = new Account { PlayFabId = NewPlayFabId() };
                fillNew(account);
                accounts.Add(account);
                SaveAccounts(accounts);
            }
            sessionPlayFabId = account.PlayFabId;
            return new LoginResult { PlayFabId = account.PlayFabId, InfoResultPayload = Payload(account, info) };
        }

        static GetPlayerCombinedInfoResultPayload Payload(Account account, GetPlayerCombinedInfoRequestParams info)
        {
            if (info == null) return null;
            GetPlayerCombinedInfoResultPayload payload = new GetPlayerCombinedInfoResultPayload();
            // GetUserInventory, GetUserVirtualCurrency and GetPlayerStatistics are ignored here;
            // the service would return those parts.
            if (info.GetUserAccountInfo)
            {
                payload.AccountInfo = new UserAccountInfo { PlayFabId = account.PlayFabId, Username = account.Username, TitleInfo = new UserTitleInfo { DisplayName = account.DisplayName } };
            }
            if (info.GetUserData)
            {
                payload.UserData = new Dictionary<string, UserDataRecord>();
                foreach (KeyValuePair<string, string> pair in account.Data) payload.UserData[pair.Key] = new UserDataRecord { Value = pair.Value };
            }
            if (info.GetTitleData)
            {
                string file = Path.Combine(Application.dataPath, "Data/PlayFab/TitleData.json");
                payload.TitleData = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
            }
            return payload;
        }

        static Account SessionAccount(List<Account> accounts)
        {
            Account account = sessionPlayFabId == null ? null : accounts.Find(a => a.PlayFabId == sessionPlayFabId);
            if (account == null) throw new ServerError(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
            return account;
        }

        static bool ValidDisplayName(string name)
        {
            return name.Length >= 3 && name.Length <= 25;
        }

        static void CheckDisplayNameFree(List<Account> accounts, string name, Account owner)
        {
            if (name != null && accounts.Exists(a => a != owner && a.DisplayName == name))
            {
                throw new ServerError(PlayFabErrorCode.NameNotAvailable, "Name not available");
            }
        }

        static List<Account> LoadAccounts()
        {
            string file = Path.Combine(Folder, "accounts.json");
            return File.Exists(file) ? JsonSerializer.Deserialize<List<Account>>(File.ReadAllText(file), json) : new List<Account>();
        }

        static void SaveAccounts(List<Account> accounts)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, "accounts.json"), JsonSerializer.Serialize(accounts, json));
        }

        static string NewPlayFabId()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant();
        }

        static string Hash(string password)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(password)));
        }
    }
}
