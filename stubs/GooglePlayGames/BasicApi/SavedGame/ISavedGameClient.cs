// Stand-in for the Google Play Games plug-in's ISavedGameClient, with its callback, resolver and status types.
using System;

namespace GooglePlayGames.BasicApi.SavedGame
{
	/// <summary>
	/// Result of a saved-game request.
	/// </summary>
	public enum SavedGameRequestStatus
	{
		Success = 1,
		InternalError = -2,
	}

	/// <summary>
	/// Result of the saved-game selection UI.
	/// </summary>
	public enum SelectUIStatus
	{
		SavedGameSelected = 1,
		UserClosedUI = 2,
	}

	/// <summary>
	/// Settles a conflict by keeping one of the two copies.
	/// </summary>
	public interface IConflictResolver
	{
		void ChooseMetadata(ISavedGameMetadata chosenMetadata);
	}

	/// <summary>
	/// Called when an opened saved game holds two copies: the original one and one committed elsewhere (unmerged).
	/// </summary>
	public delegate void ConflictCallback(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData);

	/// <summary>
	/// Opens, reads and commits saved games.
	/// </summary>
	public interface ISavedGameClient
	{
		/// <summary>
		/// Opens a saved game, handing a conflict to conflictCallback (with both copies' data when prefetchDataOnConflict is set); completedCallback gets the opened save once there is no conflict left.
		/// </summary>
		void OpenWithManualConflictResolution(string filename, DataSource source, bool prefetchDataOnConflict, ConflictCallback conflictCallback, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);

		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);

		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

		void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback);
	}
} // namespace GooglePlayGames.BasicApi.SavedGame
