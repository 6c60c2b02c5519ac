/*
 * Connects the game to Google Play Games for sign-in, leaderboard scores, achievements and cloud
 * saved games. Every public request first makes sure the platform is initialized. If the player is
 * not authenticated, the request is stored as a pending task with its data and Login is started.
 * Once login is confirmed, TryLaunchPendingTask runs one task, and the completion handlers call it
 * again, so queued work runs one after another. Caller callbacks sit in one field per kind of
 * request and are cleared after one use. Cloud save work shares one m_lastCloudSaveOperation
 * object, which goes from opening, through optional conflict resolution, to reading or writing,
 * and is cleared when its completion delegate reports success or failure.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace UnityCustom.Social
{
    /// <summary>
    /// Implementation of the social network for Google Play Games Services operations.
    /// </summary>
    [System.Serializable]
    public class GooglePlayGamesServicesInfos : SocialNetworkInfos
    {
        #region privateFields
        /// <summary>
        /// Set when Authenticate is started and cleared when the result is confirmed. While it is
        /// true, Login returns at once without storing the new callback, so that callback is never
        /// called.
        /// </summary>
        private bool m_isWaitingForLogin = false;
        /// <summary>
        /// Unscaled time is used for this window, so a paused game with Time.timeScale at 0 still
        /// times out.
        /// </summary>
        [SerializeField]
        private float m_loginCompletedRetryDelay = 10f;
        /// <summary>
        /// The check uses &gt;=, so an interval of 0 re-checks authentication on every frame.
        /// </summary>
        [SerializeField]
        private float m_loginCompletedRetryInterval = 0.2f;
        /// <summary>
        /// Passed to the saved game selection UI as its allow-create flag.
        /// </summary>
        [SerializeField]
        private bool m_allowCreateNewSaves;
        /// <summary>
        /// The main save name is only exposed through MainSaveFileName. The open, save and read
        /// methods take the save name as a parameter instead.
        /// </summary>
        [Header("Cloud Saves")]
        [SerializeField]
        private string m_mainSaveName = "mainSave";
        /// <summary>
        /// PlayerPrefs key for LastSaveGameTime, a whole number of played seconds that
        /// IsLocalSaveOutOfDate compares with the cloud save's played time.
        /// </summary>
        [SerializeField]
        private string m_lastSaveGameTimeKey = "googleSaveGameTime";
        /// <summary>
        /// Cast to uint for the selection UI, so it must stay non-negative.
        /// </summary>
        [SerializeField]
        private int m_maxSavesNumberToDisplay =  5;
        [SerializeField]
        private bool m_allowDeleteSaves = true;
        /// <summary>
        /// Minimum played seconds for a write. With the default of 60, a save that carries 45
        /// seconds of play time is refused by CanSave and reported as a failure.
        /// </summary>
        [SerializeField]
        private int m_minTimeForCloudSave =  60;
        /// <summary>
        /// The one cloud operation in flight. The open, save and read requests only create a new
        /// one when this is null. Otherwise they reuse the existing object with its original name,
        /// type, callbacks and data, and their own arguments are ignored. It is set back to null
        /// when the operation completes or fails.
        /// </summary>
        private GoogleCloudSaveOperationsParams m_lastCloudSaveOperation;
        /// <summary>
        /// Seconds OpenGameSaveDelayed waits before opening. It uses WaitForSeconds, so it runs on
        /// scaled time and stalls while Time.timeScale is 0.
        /// </summary>
        private float m_saveOpeningDelay = 5f;
        #endregion

        #region pendingTasksManagement        
        /// <summary>
        /// Login and logout codes share the integer task-type space with GooglePendingOperation,
        /// whose values start at 10, so the codes never collide.
        /// </summary>
        private const int LOGIN_TASK = 0;
        private const int LOGOUT_TASK = 1;

        /// <summary>
        /// Codes are grouped in tens by feature. Each code's payload is a LeaderboardScoreSendInfo,
        /// a leaderboard index, an achievement id string, null, or the shared cloud operation
        /// object.
        /// </summary>
        public enum GooglePendingOperation
        {
            SEND_LEADERBOARD_SCORE = 10,
            DISPLAY_LEADERBOARD = 11,
            SEND_ACHIEVEMENT = 20,
            SHOW_ACHIEVEMENTS = 21,
            SHOW_SAVES = 30,
            OPEN_SAVED_GAMES = 31,
            WRITE_SAVED_GAME = 32,
            READ_SAVED_GAME = 33
        };

        /// <summary>
        /// Payload for a deferred score. It is boxed into the pending task when the player is not
        /// signed in and unboxed again when the task is replayed.
        /// </summary>
        public struct LeaderboardScoreSendInfo
        {
            public long score;
            public int leaderboardIdx;
            public LeaderboardScoreSendInfo(long score, int leaderboardIdx)
            {
                this.score = score;
                this.leaderboardIdx = leaderboardIdx;
            }
        }

        /// <summary>
        /// Launches the next pending task, if any.
        /// </summary>
        protected override void TryLaunchPendingTask()
        {
            // The empty-queue return lets every completion handler call this method without
            // checking the queue first.
            if (m_tasksQueue == null || m_tasksQueue.Count == 0)
            {
                return;
            }

            // Only one task is dispatched per call. The dispatched operation's completion handler
            // calls back here, so the queue drains in series. Replays pass null callbacks, so the
            // callbacks stored in fields when the request was first queued are still the ones
            // invoked.
            PendingSocialTaskInfo task = DequeueLastTask();
            switch (task.m_taskType)
            {
                case LOGIN_TASK:
                    // Passing null keeps any callback already stored in m_onLoginCompleted.
                    Login(null);
                    break;
                case LOGOUT_TASK:
                    Logout();
                    break;
                case (int)GooglePendingOperation.SEND_LEADERBOARD_SCORE:
                    // The cast must match the payload queued in SendScore. A task code not listed
                    // in this switch is dequeued and silently dropped.
                    LeaderboardScoreSendInfo scoreInfo = (LeaderboardScoreSendInfo)task.m_data;
                    SendScore(scoreInfo.score, scoreInfo.leaderboardIdx, null);
                    break;
                case (int)GooglePendingOperation.DISPLAY_LEADERBOARD:
                    DisplayLeaderboard((int)task.m_data, null);
                    break;
                case (int)GooglePendingOperation.SEND_ACHIEVEMENT:
                    SendAchievementUnlocked((string)task.m_data, null);
                    break;
                case (int)GooglePendingOperation.SHOW_ACHIEVEMENTS:
                    DisplayAchievements(null);
                    break;
                case (int)GooglePendingOperation.SHOW_SAVES:
                    // The replay always uses the default title, because the title of the original
                    // request is not stored in the task.
                    DisplaySavedGameSelection(null, "Select saved game");
                    break;
                case (int)GooglePendingOperation.OPEN_SAVED_GAMES:
                    // The parameterless overloads work on m_lastCloudSaveOperation rather than
                    // task.m_data. Both refer to the same object when the task was queued.
                    OpenGameSave();
                    break;
                case (int)GooglePendingOperation.WRITE_SAVED_GAME:
                    SaveGame();
                    break;
                case (int)GooglePendingOperation.READ_SAVED_GAME:
                    ReadSavedGame();
                    break;
            }
        }
        #endregion

        #region delegates
        /// <summary>
        /// One slot per request kind. The most recent non-null caller callback replaces any earlier
        /// one, and it is cleared after being invoked once.
        /// </summary>
        System.Action<bool> m_onScoreSent = null;
        System.Action<bool> m_onLeaderboardDisplayed = null;
        System.Action<bool> m_onAchievementUnlockedSent = null;
        System.Action<bool> m_onAchievementDisplayed = null;
        System.Action<bool> m_onSavedGamesDisplayed = null;
        #endregion

        #region constructorDestructor
        /// <summary>
        /// Initializes a new instance of the <see cref="GooglePlayGamesServicesInfos"/> class.
        /// </summary>
        public GooglePlayGamesServicesInfos()
        {

        }
        #endregion

        #region logging in
        /// <summary>
        /// Inits the network.
        /// </summary>
        public override void Init()
        {
           // Init runs its setup only once, guarded by m_wasInitialized. Logout resets that flag
           // so the next call initializes again.
           if (!IsNetworkUsed())
            {
                OnNetworkNotUsed();
                return;
            }

            if (!m_wasInitialized)
            {
                PlayGamesClientConfiguration playGamesConfig;
                // The saved games API is enabled in the configuration only when cloud saving is in
                // use. The PlayGamesPlatform.Instance.SavedGame calls made by the cloud save
                // methods depend on this setting.
                if (IsUsingCloudSave())
                {
                    playGamesConfig = new PlayGamesClientConfiguration.Builder()
                    .EnableSavedGames()
                    .Build();
                }
                else
                {
                    playGamesConfig = new PlayGamesClientConfiguration.Builder()
                    .Build();
                }
                
                // The configuration must be installed before Activate so the activated platform
                // uses it.
                PlayGamesPlatform.InitializeInstance(playGamesConfig);

                // Activate the Google Play Games platform
                PlayGamesPlatform.Activate();

                m_isWaitingForLogin   = false;
                m_wasInitialized      = true;
            }
        }

        /// <summary>
        /// Tries to log into the network.
        /// </summary>
        /// <param name="onLoginCompleted">The delegate to call once the operation is completed.</param>
		public override void Login(System.Action <bool> onLoginCompleted)
        {
            // When the network is unused, the caller still gets an immediate false, so code
            // waiting on the callback is not left hanging.
            if (!IsNetworkUsed())
            {
                OnNetworkNotUsed();
                if (onLoginCompleted != null)
                    onLoginCompleted(false);
                return;
            }

            if (m_isWaitingForLogin)
            {
                return;
            }

            if (!m_wasInitialized)
            {
                Init();
            }

            m_isWaitingForLogin = true;
            
            // A null callback keeps the one stored earlier, so a replayed Login(null) still
            // reports to the original caller.
            if (onLoginCompleted != null)
                m_onLoginCompleted = onLoginCompleted;
            
            // The second argument false asks the plugin for a non-silent sign-in. OnLoginCompleted
            // is the plugin's completion handler.
            PlayGamesPlatform.Instance.Authenticate(OnLoginCompleted, false);
        }

        /// <summary>
        /// Called when the login process is completed.
        /// </summary>
        /// <param name="success">Wheter the login was successful or not.</param>
        public void OnLoginCompleted(bool success)
        {
            // If it lied about logging in completely, we add a coroutine to wait more and return the real login result
            if (!PlayGamesPlatform.Instance.IsAuthenticated())
            {
                // When the plugin reports completion but IsAuthenticated is still false, the
                // result is re-polled for up to m_loginCompletedRetryDelay seconds before the
                // callback sees it. With the defaults, it is checked every 0.2 seconds for up to 10
                // seconds of real time.
                Singleton<SocialNetworksManager>.Instance.StartCoroutine(OnLoginCompletedConfirmed());
            }
            else
            {
                // The plugin already reports authenticated, so its success value is confirmed
                // without polling.
                OnLoginCompletedConfirmed(success);
            }
        }

        /// <summary>
        /// Gets wheter the player is connected to social network or not.
        /// </summary>
        /// <returns></returns>
        public bool IsConnected()
        {
            // Reads the plugin's state directly. It is not affected by m_isWaitingForLogin.
            return PlayGamesPlatform.Instance.IsAuthenticated();
        }

        /// <summary>
        /// Coroutine used to wait for the login to be completed before confirming.
        /// </summary>
        /// <returns></returns>
        System.Collections.IEnumerator OnLoginCompletedConfirmed()
        {
            // lastTryTime starts equal to startTime, so the first check happens one interval after
            // the coroutine starts.
            float startTime = Time.unscaledTime;
            float lastTryTime = startTime;

            while (Time.unscaledTime - startTime < m_loginCompletedRetryDelay)
            {
                // Authentication is checked each time the interval has passed, and read once more
                // after the loop.
                if (Time.unscaledTime - lastTryTime >= m_loginCompletedRetryInterval)
                {
                    if (PlayGamesPlatform.Instance.IsAuthenticated())
                    {
                        break;
                    }
                    lastTryTime = Time.unscaledTime;
                }
                yield return null;
            }
            
            // Read again here, so a timeout still reports whatever state the plugin reached by the
            // last frame.
            bool success = PlayGamesPlatform.Instance.IsAuthenticated();
            OnLoginCompletedConfirmed(success);
        }

        /// <summary>
        /// Called when the login process has been confirmed.
        /// </summary>
        /// <param name="success"></param>
        void OnLoginCompletedConfirmed(bool success)
        {
            // Cleared before the callback runs, so the callback can start a new Login without
            // being ignored as a duplicate.
            m_isWaitingForLogin = false;

            if (m_onLoginCompleted != null)
            {
                // The caller's callback runs before any queued task is launched.
                m_onLoginCompleted.Invoke(success);
                m_onLoginCompleted = null;
            }
            
            // On failure every queued request is discarded rather than retried; of the callers
            // waiting on queued work, only the cloud save operation's is answered, and cleared.
            if (success)
            {
                TryLaunchPendingTask();
            }
            else
            {
                if (m_tasksQueue != null)
                {
                    m_tasksQueue.Clear();
                }
                OnCloudSaveFailure();
            }
        }

        /// <summary>
        /// Tries to logout from that network.
        /// </summary>
        public override void Logout()
        {
            // The network-unused check and lazy Init mirror Login, so Logout works even before any
            // login.
            if (!IsNetworkUsed())
            {
                OnNetworkNotUsed();
                return;
            }
            if (!m_wasInitialized)
            {
                Init();
            }
           
            if (m_wasInitialized)
            {
                // The queue is cleared only when a signed-in player signs out. Otherwise queued
                // tasks stay in place.
                if (PlayGamesPlatform.Instance.IsAuthenticated())
                {
                    PlayGamesPlatform.Instance.SignOut();
                    if (m_tasksQueue != null)
                        m_tasksQueue.Clear();
                }
                // Resetting the flag forces the next request to run Init again, which
                // re-initializes and re-activates the platform.
                m_wasInitialized = false;
            }
        }
        #endregion

        #region leaderboards
        /// <summary>
        /// Send a score to the network.
        /// </summary>
        /// <param name="score">Score.</param>
        /// <param name="leaderboardIdx">Leaderboard index.</param>
        /// <param name="onScoreSent">Callback to call once the operation is completed.</param>
        public override void SendScore(long score, int leaderboardIdx, System.Action<bool> onScoreSent)
        {
            if (!IsNetworkUsed())
            {
                OnNetworkNotUsed();
                if (onScoreSent != null)
                    onScoreSent(false);
                return;
            }

            // The callback is stored before the authentication check, so a score deferred behind
            // login still reports to this caller.
            if (onScoreSent != null)
            {
                m_onScoreSent = onScoreSent;
            }

            if (!m_wasInitialized)
            {
                Init();
            }

			if (!PlayGamesPlatform.Instance.IsAuthenticated())
            {
                AddTask(new PendingSocialTaskInfo((int) GooglePendingOperation.SEND_LEADERBOARD_SCORE, new LeaderboardScoreSendInfo(score, leaderboardIdx)));
                Login(null);
            }
            else
            {
                // leaderboardIdx must be a valid index into m_leaderboardsIds. OnScoreSent reports
                // the result and then advances the queue.
                PlayGamesPlatform.Instance.ReportScore(score, m_leaderboardsIds[leaderboardIdx], OnScoreSent);
            }
        }

        /// <summary>
        /// Called when the score is sent.
        /// </summary>
        /// <param name="success">Whether the score sending was a success or not.</param>
        private void OnScoreSent(bool success)
        {
            if(m_onScoreSent!=null)
            {
                m_onScoreSent(success);
                m_onScoreSent = null;
            }
            TryLaunchPendingTask();
        }

        /// <summary>
        /// Displays the leaderboard.
        /// </summary>
        /// <param name="leaderboardIdx">Leaderboard index.</param>
        /// <param name="onLeaderboardDisplayed">Callback to call once the operation is completed.</param>
        public void DisplayLeaderboard(int leaderboardIdx, System.Action<bool> onLeaderboardDisplayed)
        {
            // There is no network-unused check here, so this goes straight to Init and the
            // authentication check.
            if (onLeaderboardDisplayed != null)
            {
                m_onLeaderboardDisplayed = onLeaderboardDisplayed;
            }

            if (!m_wasInitialized)
            {
                Init();
            }

            if (!PlayGamesPlatform.Instance.IsAuthenticated())
            {
                AddTask(new PendingSocialTaskInfo((int)GooglePendingOperation.DISPLAY_LEADERBOARD, leaderboardIdx));
                Login(null);
            }
            else
            {
                // The caller gets true right after the UI is requested, with no result read back
                // from the plugin.
                PlayGamesPlatform.Instance.ShowLeaderboardUI(m_leaderboardsIds[leaderboardIdx]);
                // The queue is advanced before the caller's callback runs.
                TryLaunchPendingTask();

                if (m_onLeaderboardDisplayed != null)
                {
                    m_onLeaderboardDisplayed(true);
                    m_onLeaderboardDisplayed = null;
                }
            }
        }

        #endregion

        #region achievementsGestion
        /// <summary>
        /// Sends the achievement unlocked.
        /// </summary>
        /// <param name="achievementId">Achievement identifier.</param>
        /// <param name="onAcheviementUnlockedSent">Callback to call once the operation is completed.</param>
        public void SendAchievementUnlocked(string achievementId, System.Action<bool> onAcheviementUnlockedSent)
        {
            if (onAcheviementUnlockedSent != null)
            {
                m_onAchievementUnlockedSent = onAcheviementUnlockedSent;
            }

            if (!m_wasInitialized)
            {
                Init();
            }

            if (!PlayGamesPlatform.Instance.IsAuthenticated())
            {
                AddTask(new PendingSocialTaskInfo((int)GooglePendingOperation.SEND_ACHIEVEMENT, achievementId));
                Login(null);
            }
            else
            {
                // A progress of 100.0 reports the achievement as fully unlocked. The plugin calls
                // OnAchievementUnlockedSent with the result.
                PlayGamesPlatform.Instance.ReportProgress(achievementId, 100.0, OnAchievementUnlockedSent);
            }
        }

        /// <summary>
        /// Called when the operation is completed.
        /// </summary>
        /// <param name="success">Whether the message was sent successfully or not.</param>
        public void OnAchievementUnlockedSent(bool success)
        {
            if(m_onAchievementUnlockedSent!=null)
            {
                m_onAchievementUnlockedSent(success);
                m_onAchievementUnlockedSent = null;
            }
            TryLaunchPendingTask();
        }

        /// <summary>
        /// Displays the achievements.
        /// </summary>
        /// <param name="onAchievementsDisplayed">Callback to call once the operation is completed.</param>
        public void DisplayAchievements(System.Action<bool> onAchievementsDisplayed)
        {
            if (onAchievementsDisplayed != null)
            {
                m_onAchievementDisplayed = onAchievementsDisplayed;
            }

            if (!m_wasInitialized)
            {
                Init();
            }

            if (!PlayGamesPlatform.Instance.IsAuthenticated())
            {
                AddTask(new PendingSocialTaskInfo((int)GooglePendingOperation.SHOW_ACHIEVEMENTS, null));
                Login(null);
            }
            else
            {
                PlayGamesPlatform.Instance.ShowAchievementsUI();
                TryLaunchPendingTask();

                if (m_onAchievementDisplayed != null)
                {
                    m_onAchievementDisplayed(true);
                    m_onAchievementDisplayed = null;
                }
            }
        }
        #endregion

        #region cloudSaves

        /// <summary>
        /// Call this method if any error in the cloud save process occurs.
        /// </summary>
        private void OnCloudSaveFailure()
        {
            // Queued open, read and write tasks are removed so they cannot run after the shared
            // operation is cleared. Other queued requests stay in place.
            if (m_tasksQueue != null)
            {
                RemoveTask((int)GooglePendingOperation.OPEN_SAVED_GAMES);
                RemoveTask((int)GooglePendingOperation.READ_SAVED_GAME);
                RemoveTask((int)GooglePendingOperation.WRITE_SAVED_GAME);
            }

            if (m_lastCloudSaveOperation != null)
            {
                // The completion delegate is called without a null check, so each cloud request
                // must pass one. It receives false, with no data and no metadata.
                m_lastCloudSaveOperation.m_onOperationCompleted(false, null, null);
                m_lastCloudSaveOperation = null;
            }         
        }

        /// <summary>
        /// Displays the game saves.
        /// </summary>
        /// <param name="onSavedGamesDisplayed">Callback to call once the operation is completed.</param>
        /// <param name="panelTitle">Title of the selection panel.</param>
        public void DisplaySavedGameSelection(System.Action<bool> onSavedGamesDisplayed, string panelTitle = "Select saved game")
        {
            if (onSavedGamesDisplayed != null)
            {
                m_onSavedGamesDisplayed = onSavedGamesDisplayed;
            }

            if (!m_wasInitialized)
            {
                Init();
            }

            if (!PlayGamesPlatform.Instance.IsAuthenticated())
            {
                AddTask(new PendingSocialTaskInfo((int)GooglePendingOperation.SHOW_SAVES, null));
                Login(null);
            }
            else
            {
                // Depends on saved games having been enabled in Init, which happens only when
                // IsUsingCloudSave returns true.
                ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
                savedGameClient.ShowSelectSavedGameUI(panelTitle, (uint)m_maxSavesNumberToDisplay, m_allowCreateNewSaves, m_allowDeleteSaves, OnSavedGameSelected);
            }
        }

        /// <summary>
        /// Called when the displaying of save games is completed.
        /// </summary>
        /// <param name="status">Status of the selection.</param>
        /// <param name="game">Metadata of the selected saved game.</param>
        private void OnSavedGameSelected(SelectUIStatus status, ISavedGameMetadata game)
        {
            // The queue is advanced before the selection result is reported.
            TryLaunchPendingTask();
           
            bool success = false;
            // Only an actual selection counts as success. Closing the UI or any other status
            // reports false.
            if (status == SelectUIStatus.SavedGameSelected)
            {
                success = true;
            }
            else
            {
                success = false;
            }

            if (m_onSavedGamesDisplayed != null)
            {
                m_onSavedGamesDisplayed(success);
                m_onSavedGamesDisplayed = null;
            }
        }

        /// <summary>
        /// The conflict delegate receives both candidate versions so the game can ask the player.
        /// The completion delegate receives the success flag, the bytes read (only on a successful
        /// read) and the resulting metadata (after a successful read or write).
        /// </summary>
        public delegate void OnGameSaveConflictDelegate(ConflictData conflictData);
        public delegate void OnCloudOperationCompleted(bool success, byte[] data, ISavedGameMetadata saveMetadata);

        /// <summary>
        /// Carries one cloud operation across the plugin's asynchronous callbacks. The two conflict
        /// flags record that the player was asked once and has answered, and m_hasChosenCloudSave
        /// holds that answer for conflicts that follow.
        /// </summary>
        public class GoogleCloudSaveOperationsParams
        {
            public SaveOperationType m_currentOperationType;
            public string m_saveName;
            public OnGameSaveConflictDelegate m_onConflictDelegate;
            public bool m_hasEnconteredConflict;
            public bool m_hasResolvedConflict;
            public bool m_hasChosenCloudSave;
            public ConflictData m_conflictData;
            public ISavedGameMetadata m_openedGameSaveMetadata;
            public byte[] m_gameSaveData;
            public OnCloudOperationCompleted m_onOperationCompleted;
            /// <summary>
            /// The played time written into the save metadata on commit, and checked by CanSave
            /// against m_minTimeForCloudSave.
            /// </summary>
            public TimeSpan m_gameTime;
            public string m_saveDescription;

            public GoogleCloudSaveOperationsParams(string saveName, SaveOperationType operationType, OnGameSaveConflictDelegate conflictDelegate, OnCloudOperationCompleted onOperationCompleted)
            {
                m_currentOperationType = operationType;
                m_saveName = saveName;
                m_onConflictDelegate = conflictDelegate;
                m_hasResolvedConflict = false;
                m_hasEnconteredConflict = false;
                m_openedGameSaveMetadata = null;
                m_gameSaveData = null;
                m_onOperationCompleted = onOperationCompleted;
            }
            

            /// <summary>
            /// Only writes call this. For opens and reads, the data and description stay unset.
            /// </summary>
            public void SetWritingData(byte[] data, TimeSpan gameTime, string description)
            {
                m_gameSaveData = data;
                m_gameTime = gameTime;
                m_saveDescription = description;
            }
        }

        /// <summary>
        /// An OPEN only checks freshness, WRITING commits data after the open, and READING reads
        /// data after the open. OnSavedGameOpened turns OPEN or WRITING into READING when the local
        /// save is out of date.
        /// </summary>
        public enum SaveOperationType
        {
            OPEN,WRITING,READING
        }

        private struct GameSaveParams
        {
            public byte[] saveData;
            public TimeSpan gameTime;
            public string description;
            public GameSaveParams(byte[] saveData,TimeSpan gameTime,string description)
            {
                this.saveData = saveData;
                this.gameTime = gameTime;
                this.description = description;
            }
        }

        /// <summary>
        /// Holds both conflicting versions with their data, plus the resolver that must be told
        /// which version wins.
        /// </summary>
        public struct ConflictData
        {
            public IConflictResolver resolver;
            public ISavedGameMetadata original;
            public byte[] originalData;
            public ISavedGameMetadata unmerged;
            public byte[] unmergedData;
            public ConflictData(IConflictResolver resolver,ISavedGameMetadata original,byte[] originalData,ISavedGameMetadata unmerged,byte[] unmergedData)
            {
                this.resolver = resolver;
                this.original = original;
                this.originalData = originalData;
                this.unmerged = unmerged;
                this.unmergedData = unmergedData;
            }
        }

        public void OpenGameSave(string saveName, OnGameSaveConflictDelegate onConflictDelegate, OnCloudOperationCompleted onGameSavedDelegate)
        {
            if (!m_wasInitialized)
            {
                Init();
            }
            // An operation already in flight keeps its own name and callbacks, and this call only
            // drives it forward.
            if(m_lastCloudSaveOperation == null)
            {
                m_lastCloudSaveOperation = new GoogleCloudSaveOperationsParams(saveName, SaveOperationType.OPEN, onConflictDelegate, onGameSavedDelegate);
            }
          
            if (!PlayGamesPlatform.Instance.IsAuthenticated())
            {
                // The open is deferred behind login. After login succeeds, the queue replays it
                // through the parameterless OpenGameSave.
                InsertTaskAtStart(new PendingSocialTaskInfo((int)GooglePendingOperation.OPEN_SAVED_GAMES, m_lastCloudSaveOperation));
                Login(null);
            }
            else
            {
                OpenGameSave();
            }
        }

        /// <summary>
        /// Shared by the public requests and the queue replay. It returns silently when no
        /// operation exists, and fails the operation if the player is still not authenticated.
        /// </summary>
        protected void OpenGameSave()
        {
            if (!m_wasInitialized)
            {
                Init();
            }
            if(m_lastCloudSaveOperation == null)
            {
                return;
            }
            if (!PlayGamesPlatform.Instance.IsAuthenticated())
            {
                OnCloudSaveFailure();
            }
            else
            {
                // The coroutine runs on the SocialNetworksManager singleton, so it stops if that
                // object is disabled or destroyed.
                Singleton<SocialNetworksManager>.Instance.StartCoroutine(OpenGameSaveDelayed());
            }
        }

        protected System.Collections.IEnumerator OpenGameSaveDelayed()
        {
            yield return new WaitForSeconds(m_saveOpeningDelay);
            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
            // ReadNetworkOnly fetches the save from the server. Prefetch true gives the conflict
            // callback both versions' bytes. Conflicts go to AskUserConflictCallback, and the
            // final result goes to OnSavedGameOpened.
            savedGameClient.OpenWithManualConflictResolution(m_lastCloudSaveOperation.m_saveName, DataSource.ReadNetworkOnly, true, AskUserConflictCallback, OnSavedGameOpened);
        }

        private void OnSavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game)
        {
            if (status == SavedGameRequestStatus.Success)
            {
                // Stored so the later read or commit can target the opened save.
                m_lastCloudSaveOperation.m_openedGameSaveMetadata = game;
                if (m_lastCloudSaveOperation.m_currentOperationType == SaveOperationType.OPEN)
                {
                    // A plain open whose cloud copy differs from the local record becomes a read,
                    // so the caller's completion receives the cloud bytes. Otherwise the caller
                    // gets success with no data.
                    if (IsLocalSaveOutOfDate(m_lastCloudSaveOperation.m_openedGameSaveMetadata))
                    {
                        m_lastCloudSaveOperation.m_currentOperationType = SaveOperationType.READING;
                        InsertTaskAtStart(new PendingSocialTaskInfo((int)GooglePendingOperation.READ_SAVED_GAME, m_lastCloudSaveOperation));
                        TryLaunchPendingTask();
                        return;
                    }
                    else
                    {
                        m_lastCloudSaveOperation.m_onOperationCompleted(true, null, null);
                        m_lastCloudSaveOperation = null;
                    }
                }
                else if(m_lastCloudSaveOperation.m_currentOperationType == SaveOperationType.WRITING)
                {
                    // A write never overwrites a cloud save that differs from the local record. It
                    // becomes a read instead, so the caller receives the cloud data and metadata
                    // rather than a write result.
                    if (IsLocalSaveOutOfDate(m_lastCloudSaveOperation.m_openedGameSaveMetadata))
                    {
                        m_lastCloudSaveOperation.m_currentOperationType = SaveOperationType.READING;
                        InsertTaskAtStart(new PendingSocialTaskInfo((int)GooglePendingOperation.READ_SAVED_GAME, m_lastCloudSaveOperation));
                        TryLaunchPendingTask();
                        return;
                    }
                    else
                    {
                        // The local save is current, so the commit is queued and launched.
                        InsertTaskAtStart(new PendingSocialTaskInfo((int)GooglePendingOperation.WRITE_SAVED_GAME, m_lastCloudSaveOperation));
                        TryLaunchPendingTask();
                        return;
                    }
                }
            }
            else
            {
                m_lastCloudSaveOperation.m_openedGameSaveMetadata = null;
                OnCloudSaveFailure();
               
            }
            // Reached after an up-to-date OPEN, after a failure, or for an operation already in
            // READING. In the last case this launches the queued READ_SAVED_GAME.
            TryLaunchPendingTask();
        }

        public void AskUserConflictCallback(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData)
        {
            if(m_lastCloudSaveOperation == null)
            {
                return;
            }
            // The first conflict is stored and handed to the game without being resolved. The
            // plugin waits until OnConflictChoiceConfirmed tells the resolver which version to
            // keep.
            if (!m_lastCloudSaveOperation.m_hasEnconteredConflict)
            {
                m_lastCloudSaveOperation.m_hasEnconteredConflict = true;
                m_lastCloudSaveOperation.m_conflictData = new ConflictData(resolver,original,originalData,unmerged,unmergedData);
                if (m_lastCloudSaveOperation.m_onConflictDelegate != null)
                {
                    m_lastCloudSaveOperation.m_onConflictDelegate(m_lastCloudSaveOperation.m_conflictData);
                }
                
            }
            else if (m_lastCloudSaveOperation.m_hasResolvedConflict)
            {
                // Each conflict callback brings its own resolver and data, so they are refreshed
                // before the stored choice is applied again automatically. A conflict that arrives
                // after the first one but before the player answers matches neither branch and is
                // ignored.
                m_lastCloudSaveOperation.m_conflictData = new ConflictData(resolver, original, originalData, unmerged, unmergedData);
                OnConflictChoiceConfirmed(m_lastCloudSaveOperation.m_hasChosenCloudSave);
            }
        }

        public void OnConflictChoiceConfirmed(bool hasChosenCloudSave)
        {
            // Only the first answer is recorded. Later calls reuse the stored choice and ignore
            // their argument. This requires m_lastCloudSaveOperation to be non-null and to hold
            // conflict data.
            if (!m_lastCloudSaveOperation.m_hasResolvedConflict)
            {
                m_lastCloudSaveOperation.m_hasResolvedConflict = true;
                m_lastCloudSaveOperation.m_hasChosenCloudSave = hasChosenCloudSave;
            }

            // True keeps the original metadata, false keeps the unmerged one.
            if (m_lastCloudSaveOperation.m_hasChosenCloudSave)
            {
                m_lastCloudSaveOperation.m_conflictData.resolver.ChooseMetadata(m_lastCloudSaveOperation.m_conflictData.original);
            }
            else
            {
                m_lastCloudSaveOperation.m_conflictData.resolver.ChooseMetadata(m_lastCloudSaveOperation.m_conflictData.unmerged);
            }
        }

        public void SaveGame(string saveName, OnGameSaveConflictDelegate onConflictDelegate, OnCloudOperationCompleted onGameSavedDelegate, byte[] savedData,TimeSpan totalPlaytime, string description)
        {
            if (!m_wasInitialized)
            {
                Init();
            }
            // The data, played time and description are stored only when the operation is created.
            // Otherwise the existing operation's data is the data that gets written.
            if (m_lastCloudSaveOperation == null)
            {
                m_lastCloudSaveOperation = new GoogleCloudSaveOperationsParams(saveName, SaveOperationType.WRITING, onConflictDelegate, onGameSavedDelegate);
                m_lastCloudSaveOperation.SetWritingData(savedData,totalPlaytime,description);
            }

            if (!PlayGamesPlatform.Instance.IsAuthenticated())
            {
                // Only the open is queued. After login, OnSavedGameOpened sees WRITING and queues
                // the commit itself.
                InsertTaskAtStart(new PendingSocialTaskInfo((int)GooglePendingOperation.OPEN_SAVED_GAMES, m_lastCloudSaveOperation));
                Login(null);
            }
            else if(m_lastCloudSaveOperation.m_openedGameSaveMetadata == null)
            {
                // No opened save yet, so the open runs first and the write follows through
                // OnSavedGameOpened.
                OpenGameSave();
            }
            else
            {
                SaveGame();
            }
        }

        private void SaveGame()
        {
            // A refused save is routed through OnSavedGameWritten with InternalError, so the
            // caller gets the same failure path as a rejected commit.
            if (CanSave(m_lastCloudSaveOperation))
            {
                ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
                SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
                // The committed played time is what IsLocalSaveOutOfDate later compares with
                // LastSaveGameTime. That property is only read in this class.
                builder = builder.WithUpdatedPlayedTime(m_lastCloudSaveOperation.m_gameTime).WithUpdatedDescription(m_lastCloudSaveOperation.m_saveDescription);
                SavedGameMetadataUpdate updatedMetadata = builder.Build();

                savedGameClient.CommitUpdate(m_lastCloudSaveOperation.m_openedGameSaveMetadata, updatedMetadata, m_lastCloudSaveOperation.m_gameSaveData, OnSavedGameWritten);
            }
            else
            {
                OnSavedGameWritten(SavedGameRequestStatus.InternalError, null);
            }
        }

        private void OnSavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
        {
            bool success = false;
            if (status == SavedGameRequestStatus.Success)
            {
                success = true;
            }
            else
            {
                success = false;
            }

            if (success)
            {
                // On success the caller gets the metadata returned for the written save, and the
                // shared operation is released for the next request.
                m_lastCloudSaveOperation.m_onOperationCompleted(true, null, game);
                m_lastCloudSaveOperation = null;
            }
            else
            {
                OnCloudSaveFailure();
            }
            TryLaunchPendingTask();
        }

        public void ReadSavedGame(string saveName, OnGameSaveConflictDelegate onConflictDelegate, OnCloudOperationCompleted onGameReadDelegate)
        {
            if (!m_wasInitialized)
            {
                Init();
            }
            if (m_lastCloudSaveOperation == null)
            {
                // The operation is created as READING, so when an open is needed OnSavedGameOpened
                // only records the metadata and the queued READ_SAVED_GAME runs next.
                m_lastCloudSaveOperation = new GoogleCloudSaveOperationsParams(saveName, SaveOperationType.READING, onConflictDelegate, onGameReadDelegate);
            }

            if (!PlayGamesPlatform.Instance.IsAuthenticated())
            {
                // Both the read and the open are queued before login, because the read needs the
                // opened metadata first.
                InsertTaskAtStart(new PendingSocialTaskInfo((int)GooglePendingOperation.READ_SAVED_GAME, m_lastCloudSaveOperation));
                InsertTaskAtStart(new PendingSocialTaskInfo((int)GooglePendingOperation.OPEN_SAVED_GAMES, m_lastCloudSaveOperation));
                Login(null);
            }
            else if (m_lastCloudSaveOperation.m_openedGameSaveMetadata == null)
            {
                InsertTaskAtStart(new PendingSocialTaskInfo((int)GooglePendingOperation.READ_SAVED_GAME, m_lastCloudSaveOperation));
                OpenGameSave();
            }
            else
            {
                // The save is already open, so its metadata is read immediately.
                ReadSavedGame();
            }
        }

        /// <summary>
        /// Requires an operation with opened metadata. There is no authentication or null check
        /// here.
        /// </summary>
        protected void ReadSavedGame()
        {
            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
            savedGameClient.ReadBinaryData(m_lastCloudSaveOperation.m_openedGameSaveMetadata, OnSavedGameDataRead);
        }

        private void OnSavedGameDataRead(SavedGameRequestStatus status, byte[] data)
        {
            bool success;
            if (status == SavedGameRequestStatus.Success)
            {
                success = true;
            }
            else
            {
                success = false;
            }

            // Empty data counts as a failure when the metadata shows played time. For example, 120
            // seconds played with 0 bytes fails, while a fresh save with 0 seconds played and no
            // bytes succeeds.
            if(m_lastCloudSaveOperation.m_openedGameSaveMetadata.TotalTimePlayed.TotalSeconds!=0 && data.Length == 0)
            {
                success = false;
            }

            if(success)
            {
                // The caller gets the bytes together with the metadata they came from.
                m_lastCloudSaveOperation.m_onOperationCompleted(true, data, m_lastCloudSaveOperation.m_openedGameSaveMetadata);
                m_lastCloudSaveOperation = null;
            }
            else
            {
                OnCloudSaveFailure();
            }
            TryLaunchPendingTask();
        }

        public string MainSaveFileName { get { return m_mainSaveName; } }

        /// <summary>
        /// Returns -1 when the key was never written. The setter calls PlayerPrefs.Save, so the
        /// value is written to disk immediately.
        /// </summary>
        public int LastSaveGameTime
        {
            get
            {
                return PlayerPrefs.GetInt(m_lastSaveGameTimeKey, -1);
            }
            set
            {
                PlayerPrefs.SetInt(m_lastSaveGameTimeKey, value);
                PlayerPrefs.Save();
            }
        }

        public bool IsLocalSaveOutOfDate(ISavedGameMetadata gameSaveMetadata)
        {
            // Played time comes from the current operation's opened metadata, which is what both
            // callers pass in. It is rounded to whole seconds, so 3599.6 becomes 3600.
            int saveTime = Mathf.RoundToInt((float)m_lastCloudSaveOperation.m_openedGameSaveMetadata.TotalTimePlayed.TotalSeconds);

            // A save with no played time is never treated as out of date. Otherwise any mismatch
            // counts: a stored -1 against a cloud value of 3600 means the cloud copy is read.
            if (saveTime == 0)
            {
                return false;
            }
            else
            {
                return LastSaveGameTime != saveTime;
            }
        }

        /// <summary>
        /// Null when no cloud operation is in flight.
        /// </summary>
        public GoogleCloudSaveOperationsParams LastCloudSaveOperationInfo { get { return m_lastCloudSaveOperation; } }

        private bool CanSave(GoogleCloudSaveOperationsParams saveParams)
        {
            // A write needs at least m_minTimeForCloudSave seconds of play time and a non-empty
            // byte array. For example, 90 seconds of play with 0 bytes is refused.
            return saveParams.m_gameTime.TotalSeconds >= m_minTimeForCloudSave && m_lastCloudSaveOperation.m_gameSaveData.Length>0;
        }
        #endregion
    }
}
