// Stand-in for the Google Play Games plug-in's ISavedGameMetadata.
using System;

namespace GooglePlayGames.BasicApi.SavedGame
{
	/// <summary>
	/// What is known of a saved game without reading its data.
	/// </summary>
	public interface ISavedGameMetadata
	{
		/// <summary>
		/// Play time recorded with the last commit.
		/// </summary>
		TimeSpan TotalTimePlayed { get; }

		/// <summary>
		/// When the saved game was last committed.
		/// </summary>
		DateTime LastModifiedTimestamp { get; }
	}
} // namespace GooglePlayGames.BasicApi.SavedGame
