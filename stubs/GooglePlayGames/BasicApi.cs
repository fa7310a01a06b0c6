// Stand-in for the Google Play Games plug-in's client configuration (GooglePlayGames.BasicApi): the
// builder only records the options; DataSource names where a saved game is read from.
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi
{
	public enum DataSource { ReadCacheOrNetwork }

	public struct PlayGamesClientConfiguration
	{
		internal bool savedGames;
		internal bool serverAuthCode;
		internal string[] scopes;

		public class Builder
		{
			bool savedGames;
			bool serverAuthCode;
			readonly List<string> scopes = new List<string>();

			public Builder EnableSavedGames()
			{
				savedGames = true;
				return this;
			}

			public Builder RequestServerAuthCode(bool forceRefresh)
			{
				serverAuthCode = true;
				return this;
			}

			public Builder AddOauthScope(string scope)
			{
				scopes.Add(scope);
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration { savedGames = savedGames, serverAuthCode = serverAuthCode, scopes = scopes.ToArray() };
			}
		}
	}
}
