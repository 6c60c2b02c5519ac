// Stand-in for the Google Play Games cloud saved-game client: saves are real files in a folder, the path from the
// environment variable GPGS_SAVES_PATH when set, else "GPGSSaves" beside the program. NAME.bin holds a save's data,
// NAME.meta its played seconds (first line) and description (second line). A copy of NAME committed from another
// device, which the cloud could not merge, sits under the same names in the "unmerged" sub-folder: opening NAME then
// raises a conflict whose original is that other device's copy, the cloud's, and whose unmerged is this device's own
// copy, NAME itself.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
	/// <summary>
	/// A saved game's metadata, read from its files; a save never committed has no play time.
	/// </summary>
	internal class FolderSavedGameMetadata : ISavedGameMetadata
	{
		#region members
		public readonly string m_folder;
		public readonly string m_filename;
		private readonly TimeSpan m_totalTimePlayed;
		private readonly string m_description = string.Empty;
		private readonly DateTime m_lastModified = DateTime.Now;
		#endregion

		#region functions
		public FolderSavedGameMetadata(string folder, string filename)
		{
			m_folder = folder;
			m_filename = filename;
			if (Exists)
			{
				m_lastModified = File.GetLastWriteTime(DataPath);
			}
			if (File.Exists(MetaPath))
			{
				string[] lines = File.ReadAllLines(MetaPath);
				m_totalTimePlayed = TimeSpan.FromSeconds(double.Parse(lines[0], CultureInfo.InvariantCulture));
				if (lines.Length > 1)
				{
					m_description = lines[1];
				}
			}
		}

		public string DataPath { get { return Path.Combine(m_folder, m_filename + ".bin"); } }

		public string MetaPath { get { return Path.Combine(m_folder, m_filename + ".meta"); } }

		public bool Exists { get { return File.Exists(DataPath); } }

		public string Description { get { return m_description; } }

		public TimeSpan TotalTimePlayed { get { return m_totalTimePlayed; } }

		public DateTime LastModifiedTimestamp { get { return m_lastModified; } }

		public byte[] ReadData()
		{
			return Exists ? File.ReadAllBytes(DataPath) : new byte[0];
		}
		#endregion
	}

	/// <summary>
	/// The saved-game client over the saves folder.
	/// </summary>
	internal class FolderSavedGameClient : ISavedGameClient
	{
		#region members
		private const string UNMERGED_FOLDER = "unmerged";
		#endregion

		#region functions
		private static string SavesFolder
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GPGS_SAVES_PATH");
				return string.IsNullOrEmpty(path) ? Path.Combine(AppContext.BaseDirectory, "GPGSSaves") : path;
			}
		}

		public void OpenWithManualConflictResolution(string filename, DataSource source, bool prefetchDataOnConflict, ConflictCallback conflictCallback, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
		{
			// The folder is the cloud itself, so every source reads the same files.
			FolderSavedGameMetadata original = new FolderSavedGameMetadata(SavesFolder, filename);
			FolderSavedGameMetadata unmerged = new FolderSavedGameMetadata(Path.Combine(SavesFolder, UNMERGED_FOLDER), filename);
			if (unmerged.Exists)
			{
				Debug.Log("[GPGS] Saved game " + filename + " is in conflict");
				ConflictResolver resolver = new ConflictResolver(this, original, unmerged, source, prefetchDataOnConflict, conflictCallback, completedCallback);
				// The other device's copy is the cloud's, this device's own is unmerged.
				conflictCallback(resolver, unmerged, prefetchDataOnConflict ? unmerged.ReadData() : null, original, prefetchDataOnConflict ? original.ReadData() : null);
				return;
			}
			Debug.Log("[GPGS] Saved game " + filename + " opened");
			completedCallback(SavedGameRequestStatus.Success, original);
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			completedCallback(SavedGameRequestStatus.Success, ((FolderSavedGameMetadata)metadata).ReadData());
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			FolderSavedGameMetadata saved = (FolderSavedGameMetadata)metadata;
			TimeSpan playedTime = updateForMetadata.UpdatedPlayedTime ?? saved.TotalTimePlayed;
			string description = updateForMetadata.UpdatedDescription ?? saved.Description;
			Directory.CreateDirectory(saved.m_folder);
			File.WriteAllBytes(saved.DataPath, updatedBinaryData);
			File.WriteAllLines(saved.MetaPath, new string[] { playedTime.TotalSeconds.ToString("R", CultureInfo.InvariantCulture), description });
			Debug.Log("[GPGS] Saved game " + saved.m_filename + " committed: " + updatedBinaryData.Length + " bytes, played " + playedTime);
			callback(SavedGameRequestStatus.Success, new FolderSavedGameMetadata(saved.m_folder, saved.m_filename));
		}

		public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback)
		{
			// No one picks on screen here: the newest save is selected.
			List<FolderSavedGameMetadata> saves = new List<FolderSavedGameMetadata>();
			if (Directory.Exists(SavesFolder))
			{
				foreach (string path in Directory.GetFiles(SavesFolder, "*.bin"))
				{
					saves.Add(new FolderSavedGameMetadata(SavesFolder, Path.GetFileNameWithoutExtension(path)));
				}
			}
			saves.Sort((a, b) => b.LastModifiedTimestamp.CompareTo(a.LastModifiedTimestamp));
			Debug.Log("[GPGS] " + uiTitle);
			for (int i = 0; i < saves.Count && i < maxDisplayedSavedGames; ++i)
			{
				Debug.Log("[GPGS]   " + saves[i].m_filename + "  " + saves[i].Description + "  played " + saves[i].TotalTimePlayed);
			}
			if (saves.Count == 0)
			{
				callback(SelectUIStatus.UserClosedUI, null);
			}
			else
			{
				callback(SelectUIStatus.SavedGameSelected, saves[0]);
			}
		}
		#endregion

		/// <summary>
		/// Keeps the chosen copy of a conflicting save as the only one, then opens the save again.
		/// </summary>
		private class ConflictResolver : IConflictResolver
		{
			private readonly FolderSavedGameClient m_client;
			private readonly FolderSavedGameMetadata m_original;
			private readonly FolderSavedGameMetadata m_unmerged;
			private readonly DataSource m_source;
			private readonly bool m_prefetchDataOnConflict;
			private readonly ConflictCallback m_conflictCallback;
			private readonly Action<SavedGameRequestStatus, ISavedGameMetadata> m_completedCallback;

			public ConflictResolver(FolderSavedGameClient client, FolderSavedGameMetadata original, FolderSavedGameMetadata unmerged, DataSource source, bool prefetchDataOnConflict, ConflictCallback conflictCallback, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
			{
				m_client = client;
				m_original = original;
				m_unmerged = unmerged;
				m_source = source;
				m_prefetchDataOnConflict = prefetchDataOnConflict;
				m_conflictCallback = conflictCallback;
				m_completedCallback = completedCallback;
			}

			public void ChooseMetadata(ISavedGameMetadata chosenMetadata)
			{
				if (chosenMetadata == m_unmerged)
				{
					Directory.CreateDirectory(m_original.m_folder);
					File.Move(m_unmerged.DataPath, m_original.DataPath, true);
					if (File.Exists(m_unmerged.MetaPath))
					{
						File.Move(m_unmerged.MetaPath, m_original.MetaPath, true);
					}
					else
					{
						File.Delete(m_original.MetaPath);
					}
				}
				File.Delete(m_unmerged.DataPath);
				File.Delete(m_unmerged.MetaPath);
				Debug.Log("[GPGS] Saved game " + m_original.m_filename + ": kept " + (chosenMetadata == m_unmerged ? "the other device's" : "this device's") + " copy");
				m_client.OpenWithManualConflictResolution(m_original.m_filename, m_source, m_prefetchDataOnConflict, m_conflictCallback, m_completedCallback);
			}
		}
	}
} // namespace GooglePlayGames.BasicApi.SavedGame
