// Stand-in for PlayFab's PlayFabSettings (PlayFab Unity SDK): the title id the game's Google login sends.
namespace PlayFab
{
    /// <summary>Client settings. The host may set TitleId; the local server keeps one title whatever the id.</summary>
    public static class PlayFabSettings
    {
        public static string TitleId = "LOCAL";
    }
}
