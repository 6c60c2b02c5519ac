using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityCustom.Localization;
using UnityCustom.Social;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms.Impl;
using UnityEngine.UI;
using Facebook.MiniJSON;

/// <summary>
/// This is the central class handling all our social networks (GooglePlayServices and Facebook) and Google cloud saves.
/// 
/// <para>
/// <b>IMPORTANT</b>: this class contains references to specific game data (e.g. <see cref="REPlayerSettingsManager"/> etc) so should only be used on Android games.
/// </para>
/// </summary>
public class ARSocialNetworkManager : SocialNetworksManager
{
    /// <summary>
    /// Set by gameplay code and polled by the Start loop; cleared only once a Google save has
    /// actually been attempted.
    /// </summary>
    [NonSerialized]
    private bool m_mustSaveOnGoogle = false;
    [NonSerialized]
    private bool m_mustSaveOnICloud = false;

    /// <summary>
    /// Seconds between polls of MustSaveOnGoogle, and also the minimum gap before a
    /// resume-triggered save in OnApplicationPause.
    /// </summary>
    [SerializeField]
    private int m_minTimeBetweenGoogleAutoSaves = 30;
   
    #region Google cloud saves
    /// <summary>
    /// Time.time of the last save attempt; starting at 0 means the first resume after the delay has
    /// passed can save at once.
    /// </summary>
    float m_lastGameGoogleSaveTime = 0;
    /// <summary>
    /// Caller's completion callback for the pending open; cleared after each use so it fires at
    /// most once.
    /// </summary>
    System.Action<bool, bool> m_onGameOpened;
    #endregion

    /// <summary>
    /// Leaderboards this game is using.
    /// </summary>
    public enum Leaderboards
    {
        BEST_SCORE = 0
    };

    // ----------------------------------------------
    // GooglePlayServices management
    // ----------------------------------------------
    #region GooglePlayServices
    /// <summary>
    /// Have the user allowed GooglePlayServices management?
    /// </summary>
    public override bool HasUserAllowedGooglePlayServices()
    {
        // The player settings are the source of truth; the network info only mirrors them, so it
        // is resynced on each read.
        bool hasUserAllowed = Singleton<REPlayerSettingsManager>.Instance.UseGoogle();

        // Update internal state if necessary
        if (hasUserAllowed != m_googlePlayServicesInfos.HasUserAllowedNetwork())
        {
            m_googlePlayServicesInfos.OnUserNetworkUseChanged(hasUserAllowed);
        }

        return hasUserAllowed;
    }

    /// <summary>
    /// Set whether the user wants to use GooglePlayServices or not.
    /// </summary>
    public override void SetUserAllowedGooglePlayServices(bool isAllowed)
    {
        // Update external and internal states if necessary
        if (isAllowed != m_googlePlayServicesInfos.HasUserAllowedNetwork())
        {
            Singleton<REPlayerSettingsManager>.Instance.SetGoogleUse(isAllowed);
            m_googlePlayServicesInfos.OnUserNetworkUseChanged(isAllowed);
        }
    }
    #endregion

    // ----------------------------------------------
    // Facebook management
    // ----------------------------------------------
    #region Facebook
    /// <summary>
    /// Have the user allowed Facebook management?
    /// </summary>
    public override bool HasUserAllowedFacebook()
    {
        bool hasUserAllowed = Singleton<REPlayerSettingsManager>.Instance.UseFacebook();

        // Update internal state if necessary
        if (hasUserAllowed != m_facebookInfos.HasUserAllowedNetwork())
        {
            m_facebookInfos.OnUserNetworkUseChanged(hasUserAllowed);
        }

        return hasUserAllowed;
    }

    /// <summary>
    /// Set whether the user wants to use Facebook or not.
    /// </summary>
    public override void SetUserAllowedFacebook(bool isAllowed)
    {
        // Update external and internal states if necessary
        if (isAllowed != m_facebookInfos.HasUserAllowedNetwork())
        {
            Singleton<REPlayerSettingsManager>.Instance.SetFacebookUse(isAllowed);
            m_facebookInfos.OnUserNetworkUseChanged(isAllowed);
        }
    }
    #endregion

    /// <summary>
    /// Hook to <see cref="MonoBehaviour"/>'s OnLevelWasLoaded. Checks that scene has been completelly loaded to execute actions.
    /// </summary>
    /// <param name="level">Loaded level.</param>
    public void OnLevelWasLoaded(int level)
    {
        // On returning to the menu, replay the connected state so the freshly loaded menu reflects
        // an existing Google session.
        if (Singleton<REScenesManager>.Instance.IsMenuScene(level))
        {
            ARPlayerSettingsManager playerSettingsManager = Singleton<REPlayerSettingsManager>.Instance as ARPlayerSettingsManager;
            if (playerSettingsManager.UseGoogle() && m_googlePlayServicesInfos.IsConnected())
            {
                playerSettingsManager.OnGoogleConnected();
            }
        }
    }

    /// <summary>
    /// Start this instance and starts data saving. 
    /// </summary>
    private IEnumerator Start()
    {
        while (true)
        {
            if (MustSaveOnGoogle && Singleton<REPlayerSettingsManager>.Instance.UseGoogle() && Singleton<REScenesManager>.Instance.IsMenuScene(Application.loadedLevel))
            {
                bool isSaving = TrySaveGameOnGoogleCloud();
                m_lastGameGoogleSaveTime = Time.time;
                // Cleared only when the save was attempted, so a refused save is retried at the
                // next poll.
                MustSaveOnGoogle = !isSaving;
            }

            yield return new WaitForSeconds(m_minTimeBetweenGoogleAutoSaves);
        }
    }

    /// <summary>
    /// Initialize instance
    /// </summary>
    public override void Init()
    {
        // Push the stored opt-in choices into both network infos so they start in step with the
        // player settings.
        base.Init();

        bool hasUserAllowed = Singleton<REPlayerSettingsManager>.Instance.UseFacebook();
        m_facebookInfos.OnUserNetworkUseChanged(hasUserAllowed);

        bool hasUserAllowedGoogle = Singleton<REPlayerSettingsManager>.Instance.UseGoogle();
        m_googlePlayServicesInfos.OnUserNetworkUseChanged(hasUserAllowedGoogle);
    }

    /// <summary>
    /// Hook to <see cref="MonoBehaviour"/>'s OnApplicationPause.
    /// </summary>
    /// <param name="pause">Application pause flag.</param>
    public void OnApplicationPause(bool pause)
    {
        // Only on resume, not on pause. Example: with the default 30 s interval, a resume 31 s
        // after the last save triggers another one.
        if (!pause && Singleton<REPlayerSettingsManager>.Instance.UseGoogle() && Singleton<REScenesManager>.Instance.IsMenuScene(Application.loadedLevel))
        {
            if ((Time.time - m_lastGameGoogleSaveTime) > m_minTimeBetweenGoogleAutoSaves)
            {
                TrySaveGameOnGoogleCloud();
                m_lastGameGoogleSaveTime = Time.time;
            }
        }
    }

    /// <summary>
    /// Hook to <see cref="MonoBehaviour"/>'s OnApplicationQuit.
    /// </summary>
    public void OnApplicationQuit()
    {

    }

    /// <summary>
    /// Hook to <see cref="MonoBehaviour"/>'s OnDestroy.
    /// </summary>
    private void OnDestroy()
    {
        OnDestroyCommon();

        // Avoid any java callback being executed after object has been destoryed
        m_onGameOpened = null;
        // Stops the auto-save loop and any pending wait for the menu scene.
        StopAllCoroutines();
    }

    /// <summary>
    /// Starts reading the game saved status on Google's servers. Takes care of restarting the game to apply new loaded game settings.
    /// </summary>
    /// <param name="onGameOpened">Function to be executed after completion of the operation.</param>
    public override bool TryOpenGoogleCloudSave(System.Action<bool, bool> onGameOpened)
    {
        if (!base.TryOpenGoogleCloudSave(onGameOpened))
            return false;
        
        // Is there a pending operation?
        if (m_googlePlayServicesInfos.LastCloudSaveOperationInfo != null)
        {
            // Call completion function with error
            if (onGameOpened != null)
            {
                onGameOpened(false, false);
            }
            return false;
        }

        m_onGameOpened = onGameOpened;
        OpenGoogleSavedGame(m_googlePlayServicesInfos.MainSaveFileName, OnGoogleSaveConflicts, OnSavedGameOpened);
        return true;
    }

    /// <summary>
    /// Handles saved game read completion on Google.
    /// </summary>
    /// <param name="success">If game is succesfully opened.</param>
    /// <param name="data">Game data.</param>
    private void OnSavedGameOpened(bool success, byte[] data, ISavedGameMetadata saveMetadata)
    {
        // With no caller callback, fall back to the default handler, which offers a restart when
        // local saves were rewritten.
        if (m_onGameOpened == null)
        {
            m_onGameOpened = OnDefaultGoogleGameReadCompleted;
        }

        // Local saves are only overwritten when the cloud returned data; otherwise (none, or an
        // empty save) the callback reports that nothing was written.
        if (success && data != null && data.Length > 0)
        {
            // Can't leave a key empty on PlayerPrefs
            WriteOnLocalSaves(data, saveMetadata);
            m_onGameOpened(success, true);
            m_onGameOpened = null;
        }
        else
        {
            m_onGameOpened(success, false);
            m_onGameOpened = null;
        }
    }

    /// <summary>
    /// Manages conflicts between cloud save and loca local game.
    /// </summary>
    /// <param name="conflictData">Caonflict data.</param>
    private void OnGoogleSaveConflicts(GooglePlayGamesServicesInfos.ConflictData conflictData)
    {
        // The cloud copy has zero played time, so it carries no progress and the local copy is
        // kept without asking the player.
        if (conflictData.original.TotalTimePlayed.TotalSeconds == 0)
        {
            m_googlePlayServicesInfos.OnConflictChoiceConfirmed(false);
        }
        else
        {
            if (Singleton<REScenesManager>.Instance.IsGameScene(Application.loadedLevel))
            {
                int onlineSaveSeconds = Mathf.RoundToInt((float)conflictData.original.TotalTimePlayed.TotalSeconds);
                int localSaveSeconds = Mathf.RoundToInt((float)conflictData.unmerged.TotalTimePlayed.TotalSeconds);
                ARInGameUIManager manager = Singleton<REIInGameUIManager>.Instance as ARInGameUIManager;
                // data1 is the cloud save and data2 the local one; the player's choice goes
                // straight to OnConflictChoiceConfirmed.
                manager.DisplayCloudSavePopup(Utils.SecondsToHoursMinSecs(onlineSaveSeconds), conflictData.original.LastModifiedTimestamp.ToString(),            // data1
                                              Utils.SecondsToHoursMinSecs(localSaveSeconds), conflictData.unmerged.LastModifiedTimestamp.ToString(),    // data2
                                              m_googlePlayServicesInfos.OnConflictChoiceConfirmed);
                if (m_onGameOpened == null)
                {
                    m_onGameOpened = OnDefaultGoogleGameReadCompleted;
                }
            }
            else
            {
                ARMenuManager manager = Singleton<REMenuManager>.Instance as ARMenuManager;
                if (manager != null)
                {
                    if (m_onGameOpened == null)
                    {
                        m_onGameOpened = OnDefaultGoogleGameReadCompleted;
                    }

                    int onlineSaveSeconds = Mathf.RoundToInt((float)conflictData.original.TotalTimePlayed.TotalSeconds);
                    int localSaveSeconds = Mathf.RoundToInt((float)conflictData.unmerged.TotalTimePlayed.TotalSeconds);
                    manager.DisplayCloudSavePopup(Utils.SecondsToHoursMinSecs(onlineSaveSeconds), conflictData.original.LastModifiedTimestamp.ToString(),         // data1
                                                  Utils.SecondsToHoursMinSecs(localSaveSeconds), conflictData.unmerged.LastModifiedTimestamp.ToString(), // data2
                                                  m_googlePlayServicesInfos.OnConflictChoiceConfirmed);
                }
                else
                {
                    // Opening cloud saved game at the start of the game: menu scene was not properly loaded yet, so wait for menu scene to be loaded to open game
                    StartCoroutine(WaitForMenuSceneLoadedGoogle());

                    if (m_onGameOpened != null)
                    {
                        m_onGameOpened(false, false);
                        m_onGameOpened = null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handles operations to be done after completing a saved game read on Google.
    /// </summary>
    /// <param name="success">If game is succesfully opened.</param>
    /// <param name="hasLocalSavesBeenWritten">Has save data been written on local device playerprefs.</param>
    public void OnDefaultGoogleGameReadCompleted(bool success, bool hasLocalSavesBeenWritten)
    {
        if (success && hasLocalSavesBeenWritten)
        {
            ARMenuManager manager = Singleton<REMenuManager>.Instance as ARMenuManager;
            if (manager != null)
            {
                // Asks for a restart, because freshly written local saves only take effect after
                // the game reloads from the menu scene.
                manager.DisplayConfirmationPopup(ARMenuManager.ConfirmationPopupType.DEFAULT, (int)ARConfirmationPopup.Configurations.CLOUD_SAVE_RESTART, RestartGame, null);
            }
            else
            {
                ARInGameUIManager igManager = Singleton<REIInGameUIManager>.Instance as ARInGameUIManager;
                if (igManager != null)
                {
                    igManager.DisplayConfirmationPopup(0, (int)ARConfirmationPopup.Configurations.CLOUD_SAVE_RESTART, RestartGame, null);
                }
            }
        }
    }

    /// <summary>
    /// Waits until menu scene has been loaded to manage a Google save conflict.
    /// </summary>
    private IEnumerator WaitForMenuSceneLoadedGoogle()
    {
        ARMenuManager menuManager = Singleton<REMenuManager>.Instance as ARMenuManager;
        while (menuManager == null)
        {
            yield return null;
            menuManager = Singleton<REMenuManager>.Instance as ARMenuManager;
        }
        // The extra second after the menu manager appears gives the menu scene time to finish
        // loading before the popup is shown.
        yield return new WaitForSeconds(1);
        // Replays the conflict stored on the pending operation, so that operation must still be
        // set at this point.
        OnGoogleSaveConflicts(m_googlePlayServicesInfos.LastCloudSaveOperationInfo.m_conflictData);
    }

    /// <summary>
    /// Starts writing the game saved status on Google's servers.
    /// </summary>
    public override bool TrySaveGameOnGoogleCloud()
    {
        if (!base.TrySaveGameOnGoogleCloud())
            return false;
        
        // Is there a pending operation?
        if (m_googlePlayServicesInfos.LastCloudSaveOperationInfo != null)
            return false;

        // GetGameTime is taken as seconds, e.g. 3725 becomes 1 h 2 min 5 s.
        TimeSpan playedTime = new System.TimeSpan(0, 0, 0, Singleton<REStatsManager>.Instance.GetGameTime());
        WriteSaveOnGoogleCloud(m_googlePlayServicesInfos.MainSaveFileName, OnGoogleSaveConflicts, OnGoogleGameWritten,
                               Singleton<REPlayerSettingsManager>.Instance.ReadSavesBytes(), playedTime, 
                               System.DateTime.Now.ToString());
        return true;
    }

    /// <summary>
    /// Handles saved game write completion on Google.
    /// </summary>
    /// <param name="success">If save operation was successful.</param>
    /// <param name="data">Data to be saved.</param>
    public void OnGoogleGameWritten(bool success, byte[] data, ISavedGameMetadata saveMetadata)
    {
        if (success)
        {
            // Can't leave a key empty on PlayerPrefs
            if (data == null || data.Length == 0)
            {
                m_googlePlayServicesInfos.LastSaveGameTime = Mathf.RoundToInt((float)saveMetadata.TotalTimePlayed.TotalSeconds);
            }
            else
            {
                // Can't leave a key empty on PlayerPrefs
                WriteOnLocalSaves(data, saveMetadata);
                OnDefaultGoogleGameReadCompleted(true, true);
            }
        }
        else
        {
            OnDefaultGoogleGameReadCompleted(false, false);
        }
    }

    /// <summary>
    /// Handles operations to be done after completing a saved game read on iCloud.
    /// </summary>
    /// <param name="success">If game is succesfully opened.</param>
    /// <param name="hasLocalSavesBeenWritten">Has save data been written on local device playerprefs.</param>
    public void OnDefaultICloudGameReadCompleted(bool success, bool hasLocalSavesBeenWritten)
    {
        if (success && hasLocalSavesBeenWritten)
        {
            ARMenuManager manager = Singleton<REMenuManager>.Instance as ARMenuManager;
            if (manager != null)
            {
                manager.DisplayConfirmationPopup(ARMenuManager.ConfirmationPopupType.DEFAULT, (int)ARConfirmationPopup.Configurations.CLOUD_SAVE_RESTART, RestartGame, null);
            }
            else
            {
                ARInGameUIManager igManager = Singleton<REIInGameUIManager>.Instance as ARInGameUIManager;
                if (igManager != null)
                {
                    igManager.DisplayConfirmationPopup(0, (int)ARConfirmationPopup.Configurations.CLOUD_SAVE_RESTART, RestartGame, null);
                }
            }
        }
    }

    /// <summary>
    /// Waits until menu scene has been loaded to manage a iCloud save conflict.
    /// </summary>
    private IEnumerator WaitForMenuSceneLoadedICloud()
    {
        ARMenuManager menuManager = Singleton<REMenuManager>.Instance as ARMenuManager;
        while (menuManager == null)
        {
            yield return null;
            menuManager = Singleton<REMenuManager>.Instance as ARMenuManager;
        }
        yield return new WaitForSeconds(1);
        // This still replays the Google conflict; no iCloud-specific handling is done here.
        OnGoogleSaveConflicts(m_googlePlayServicesInfos.LastCloudSaveOperationInfo.m_conflictData);
    }

    /// <summary>
    /// Writes specific game data on local cache (playerprefs).
    /// </summary>
    /// <param name="data">Saves bytes data.</param>
    /// <param name="savedGameMetadata">Saved game metadata, in case secondary data from the saved game has to be parsed.</param>
    private void WriteOnLocalSaves(Byte[] data, ISavedGameMetadata savedGameMetadata)
    {
        Singleton<REPlayerSettingsManager>.Instance.WriteSavesBytes(data);
        // The played seconds are stored rounded to whole seconds.
        m_googlePlayServicesInfos.LastSaveGameTime = Mathf.RoundToInt((float)savedGameMetadata.TotalTimePlayed.TotalSeconds);
    }
    
    private void RestartGame()
    {
        ARMenuManager manager = Singleton<REMenuManager>.Instance as ARMenuManager;
        if (manager != null)
        {
            manager.DisplayLoadingPanel(false, null);
        }
        // Reloads the menu scene so every manager rereads the rewritten local saves.
        Singleton<REScenesManager>.Instance.LoadMenuScene(0, true);
    }

    /// <summary>
    /// Indicates if game data must be saved on Google cloud service.
    /// </summary>
    public bool MustSaveOnGoogle
    {
        get
        {
            return m_mustSaveOnGoogle;
        }
        set
        {
            m_mustSaveOnGoogle = value;
        }
    }

    /// <summary>
    /// Indicates if game data must be saved on iCloud.
    /// </summary>
    public bool MustSaveOnICloud
    {
        get
        {
            return m_mustSaveOnICloud;
        }
        set
        {
            m_mustSaveOnICloud = value;
        }
    }
}
