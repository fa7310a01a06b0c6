// Stand-in for PlayFab.ClientModels (PlayFab Unity SDK): the request and result classes of the client calls
// the game makes, with the fields it sets and reads.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    /// <summary>Which parts of the player's record a login returns in InfoResultPayload.</summary>
    public class GetPlayerCombinedInfoRequestParams
    {
        public bool GetUserAccountInfo;
        public bool GetUserData;
        public bool GetUserInventory;
        public bool GetUserVirtualCurrency;
        public bool GetTitleData;
        public bool GetPlayerStatistics;
    }

    /// <summary>The parts asked for by GetPlayerCombinedInfoRequestParams; null where not asked.</summary>
    public class GetPlayerCombinedInfoResultPayload
    {
        /// <summary>
        /// Only three parts are carried: the SDK's payload also holds the inventory, virtual
        /// currency and statistics asked for by the other flags, so those requests bring nothing
        /// back here.
        /// </summary>
        public UserAccountInfo AccountInfo;
        public Dictionary<string, string> TitleData;
        public Dictionary<string, UserDataRecord> UserData;
    }

    public class UserAccountInfo
    {
        public string PlayFabId;
        public string Username;
        public UserTitleInfo TitleInfo;
    }

    public class UserTitleInfo
    {
        public string DisplayName;
    }

    public class UserDataRecord
    {
        public string Value;
    }

    public class LoginResult
    {
        /// <summary>
        /// The SDK's LoginResult also carries SessionTicket and NewlyCreated; neither exists here.
        /// </summary>
        public string PlayFabId;
        public GetPlayerCombinedInfoResultPayload InfoResultPayload;
    }

    public class LoginWithGoogleAccountRequest
    {
        public string TitleId;
        public string ServerAuthCode;
        public bool? CreateAccount;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    public class LoginWithGameCenterRequest
    {
        public string TitleId;
        public string PlayerId;
        public bool? CreateAccount;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    public class LoginWithPlayFabRequest
    {
        public string TitleId;
        public string Username;
        public string Password;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    public class RegisterPlayFabUserRequest
    {
        public string TitleId;
        public string Username;
        public string Password;
        public string DisplayName;
        public bool? RequireBothUsernameAndEmail;
    }

    public class RegisterPlayFabUserResult
    {
        public string PlayFabId;
        public string Username;
    }

    public class UpdateUserDataRequest
    {
        public Dictionary<string, string> Data;
    }

    public class UpdateUserDataResult
    {
    }

    public class UpdateUserTitleDisplayNameRequest
    {
        public string DisplayName;
    }

    public class UpdateUserTitleDisplayNameResult
    {
    }
}
