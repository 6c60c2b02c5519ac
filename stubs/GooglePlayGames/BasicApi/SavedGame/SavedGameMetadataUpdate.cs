// Stand-in for the Google Play Games plug-in's SavedGameMetadataUpdate and its Builder.
using System;

namespace GooglePlayGames.BasicApi.SavedGame
{
	/// <summary>
	/// The metadata changes a commit applies; a value left null is kept as it was.
	/// </summary>
	public struct SavedGameMetadataUpdate
	{
		#region members
		private readonly string m_newDescription;
		private readonly TimeSpan? m_newPlayedTime;
		#endregion

		#region functions
		private SavedGameMetadataUpdate(Builder builder)
		{
			m_newDescription = builder.m_newDescription;
			m_newPlayedTime = builder.m_newPlayedTime;
		}

		public string UpdatedDescription { get { return m_newDescription; } }

		public TimeSpan? UpdatedPlayedTime { get { return m_newPlayedTime; } }
		#endregion

		/// <summary>
		/// Builds an update.
		/// </summary>
		public struct Builder
		{
			internal string m_newDescription;
			internal TimeSpan? m_newPlayedTime;

			public Builder WithUpdatedDescription(string description)
			{
				m_newDescription = description;
				return this;
			}

			public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime)
			{
				m_newPlayedTime = newPlayedTime;
				return this;
			}

			public SavedGameMetadataUpdate Build()
			{
				return new SavedGameMetadataUpdate(this);
			}
		}
	}
} // namespace GooglePlayGames.BasicApi.SavedGame
