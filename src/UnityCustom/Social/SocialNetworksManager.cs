using System;
using UnityEngine;

namespace UnityCustom.Social
{
	/// <summary>
	/// Holds the social networks (Google Play Games Services and Facebook) and gives the game one
	/// entry for login, leaderboards, achievements and Google cloud saves.
	/// </summary>
	public class SocialNetworksManager : Singleton<SocialNetworksManager>
	{
		#region ENUM
		/// <summary>
		/// Task types every network shares; a network's own types start at 10.
		/// </summary>
		public enum CommonPendingOperation
		{
			LOGIN = 0
		}
		#endregion

		#region PROTECTED_ATTRIBUTES
		[SerializeField]
		protected GooglePlayGamesServicesInfos m_googlePlayServicesInfos;
		[SerializeField]
		protected FacebookInfos m_facebookInfos;
		#endregion

		#region INIT
		/// <summary>
		/// Starts Facebook; Google Play Games Services is started by InitGooglePlayServices.
		/// </summary>
		public virtual void Init()
		{
			m_facebookInfos.Init();
		}

		protected void OnDestroyCommon()
		{
			m_googlePlayServicesInfos = null;
			m_facebookInfos = null;
		}
		#endregion

		#region GooglePlayServices
		public bool IsUsingGooglePlayServices()
		{
			return m_googlePlayServicesInfos.IsNetworkUsed();
		}

		public void InitGooglePlayServices()
		{
			m_googlePlayServicesInfos.Init();
		}

		public void LoginToGooglePlayServices(Action<bool> onLoginCompleted)
		{
			m_googlePlayServicesInfos.Login(onLoginCompleted);
		}

		public virtual bool HasUserAllowedGooglePlayServices()
		{
			return m_googlePlayServicesInfos.HasUserAllowedNetwork();
		}

		public virtual void SetUserAllowedGooglePlayServices(bool isAllowed)
		{
			m_googlePlayServicesInfos.OnUserNetworkUseChanged(isAllowed);
		}

		/// <summary>
		/// Logs in first when needed. False, with the callback told, when Google is not used.
		/// </summary>
		public bool TryDisplayGoogleLeaderboard(int leaderboardIdx, Action<bool> onLeaderboardDisplayed)
		{
			if (!IsUsingGooglePlayServices())
			{
				if (onLeaderboardDisplayed != null)
				{
					onLeaderboardDisplayed(false);
				}
				return false;
			}

			m_googlePlayServicesInfos.DisplayLeaderboard(leaderboardIdx, onLeaderboardDisplayed);
			return true;
		}

		public void SendGoogleScore(long score, int leaderboardIdx)
		{
			m_googlePlayServicesInfos.SendScore(score, leaderboardIdx, null);
		}

		public void SendGoogleAchievementUnlocked(string achievementId, Action<bool> onAchievementUnlockedSent)
		{
			m_googlePlayServicesInfos.SendAchievementUnlocked(achievementId, onAchievementUnlockedSent);
		}
		#endregion

		#region Facebook
		public virtual bool HasUserAllowedFacebook()
		{
			return m_facebookInfos.HasUserAllowedNetwork();
		}

		public virtual void SetUserAllowedFacebook(bool isAllowed)
		{
			m_facebookInfos.OnUserNetworkUseChanged(isAllowed);
		}

		public void SendFacebookFeed(FacebookFeedInteractionInfos feedInfos, Action<bool> onFeedCompleted)
		{
			m_facebookInfos.Feed(feedInfos, onFeedCompleted);
		}
		#endregion

		#region Google cloud saves
		/// <summary>
		/// Base check before opening the cloud save: Google and its cloud saves are used and the
		/// user allowed Google. When refused the callback gets (false, false).
		/// </summary>
		public virtual bool TryOpenGoogleCloudSave(Action<bool, bool> onGameOpened)
		{
			if (CanUseGoogleCloudSave())
			{
				return true;
			}

			if (onGameOpened != null)
			{
				onGameOpened(false, false);
			}
			return false;
		}

		/// <summary>
		/// Base check before writing the cloud save, as for opening it.
		/// </summary>
		public virtual bool TrySaveGameOnGoogleCloud()
		{
			return CanUseGoogleCloudSave();
		}

		private bool CanUseGoogleCloudSave()
		{
			return m_googlePlayServicesInfos.IsUsingCloudSave() && HasUserAllowedGooglePlayServices();
		}

		protected void OpenGoogleSavedGame(string saveName, GooglePlayGamesServicesInfos.OnGameSaveConflictDelegate onConflictDelegate, GooglePlayGamesServicesInfos.OnCloudOperationCompleted onGameOpened)
		{
			m_googlePlayServicesInfos.OpenGameSave(saveName, onConflictDelegate, onGameOpened);
		}

		protected void WriteSaveOnGoogleCloud(string saveName, GooglePlayGamesServicesInfos.OnGameSaveConflictDelegate onConflictDelegate, GooglePlayGamesServicesInfos.OnCloudOperationCompleted onGameSaved, byte[] savedData, TimeSpan totalPlaytime, string description)
		{
			m_googlePlayServicesInfos.SaveGame(saveName, onConflictDelegate, onGameSaved, savedData, totalPlaytime, description);
		}
		#endregion
	}
}
