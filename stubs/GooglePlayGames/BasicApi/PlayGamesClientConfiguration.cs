// Stand-in for the Google Play Games plug-in's PlayGamesClientConfiguration and its Builder.
namespace GooglePlayGames.BasicApi
{
	/// <summary>
	/// Settings of the Play Games client: whether saved games are enabled.
	/// </summary>
	public struct PlayGamesClientConfiguration
	{
		#region members
		public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();
		private readonly bool m_enableSavedGames;
		#endregion

		#region functions
		private PlayGamesClientConfiguration(Builder builder)
		{
			m_enableSavedGames = builder.m_enableSavedGames;
		}

		/// <summary>
		/// Whether the saved-game client is available.
		/// </summary>
		public bool EnableSavedGames { get { return m_enableSavedGames; } }
		#endregion

		/// <summary>
		/// Builds a configuration.
		/// </summary>
		public class Builder
		{
			internal bool m_enableSavedGames;

			public Builder EnableSavedGames()
			{
				m_enableSavedGames = true;
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration(this);
			}
		}
	}
} // namespace GooglePlayGames.BasicApi
