// Stand-in for PlayFab's PlayFabError and PlayFabErrorCode (PlayFab Unity SDK): the error the local server
// hands to a call's error callback.
namespace PlayFab
{
    /// <summary>The error codes the local server gives out.</summary>
    public enum PlayFabErrorCode
    {
        ServiceUnavailable,
        InvalidParams,
        AccountNotFound,
        InvalidUsernameOrPassword,
        UsernameNotAvailable,
        NameNotAvailable,
        NotAuthenticated
    }

    /// <summary>A failed call: its code, its message and the API it came from.</summary>
    public class PlayFabError
    {
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        internal string ApiEndpoint;

        /// <summary>One line: the API path and the message.</summary>
        public string GenerateErrorReport()
        {
            return ApiEndpoint + ": " + ErrorMessage;
        }
    }
}
