using System;
using UnityEngine;

/// <summary>
/// Custom InGameManager for AppRunner project
/// </summary>
public class ARInGameManager : REIInGameManager
{
	/// <summary>
	/// Delegate of the OnGameplayChangedEvent, which invokes any function subscribed to it.
	/// </summary>
	public delegate void OnGameplayChanged(GameplayTypes newGameplay);

	/// <summary>
	/// Event that is invoked when the Gameplay changes.
	/// </summary>
	public static event OnGameplayChanged OnGameplayChangedEvent;

	/// <summary>
	/// The enum containing all the different ways of playing the game, or "Gameplays"
	/// </summary>
	public enum GameplayTypes
	{
		NORMAL = 0,
		FLAPPY_BIRD,
		LAVA_WAVE,
		GRAVITY,
		SNOW_SLIDE,
		TSUNAMI,
		ICE_SPIKES,
		FLYING,
		SAMOURAI,
	}
	#region Public Properties
	[Header("Children Managers")]
	public ARCharactersManager m_charactersManager;
	public RESimpleTouchDetector m_simpleTouchDetector;

	[Header("Level scrolling")]
	public float m_difficultyTimeInfluence = 1.0f;
	public float m_difficultyCharactersNumberInfluence = 0.05f;
	public float m_objectsReleaseCheckTime = 0.2f;
	#endregion

	#region Private Variables
	[SerializeField]
	private ARLevelBuilder m_levelBuilder;

	[SerializeField]
	private ARJailManager m_jailManager;

	private ARInGameUIManager m_uiManager;
	private ARGroupTriggerableObjectsManager m_groupObjectsManager;
	private ARObstaclesManager m_obstaclesManager;
	private ARAcceleratorsManager m_acceleratorsManager;
	private ARCavePaintsManager m_cavePaintsManager;

	[SerializeField]
	private REScrollSpeedManager m_scrollSpeedManager;

	[SerializeField]
	private REDifficultyManager m_difficultyManager;

	[SerializeField]
	private RETextureScrollingManager m_scrollingTexturesManager;

	[SerializeField]
	private REBlendingMaterialsManager m_blendingMaterialsManager;

	[SerializeField]
	private REMusicManager m_musicManager;

	[SerializeField]
	private RECollectibleManager m_collectibleManager;

	private RESimpleTouchDetector.TouchInfo m_lastTouchInfo;
	private float m_currentCharacterSpeed;
	private Transform m_cameraTransform;
	private float m_currentLevelTime;
	private float m_lastObjectReleaseCheckTime;
	private int m_maxCharactersCnt;
	private int m_revivesCnt;
	private Vector3 m_lastCharacterDeathPosition;
	private int m_lastDeathOrigin;
	private GameplayTypes m_currentGameplay;
	private float m_gameplayBeginTime;
	private ARLandscapeInfo m_currentCameraLandscape;
	private float m_currentLandscapeMaxSpeed;
	private ARStatsManager.InGameStatsData m_ingameStatsData;
	private float m_currentScore;
	private float m_scoreMultiplier;
	private bool m_isTeamFull;
	private int m_lastJumpTouchIdx = -1;

	[SerializeField]
	private int m_gameMusicIdx;

	[SerializeField]
	private int m_resultMusicIdx = 1;

	[NonSerialized]
	private bool m_wasPrepared;
	#endregion

	#region Cleaning Functions
	private void OnDestroy()
	{
		m_lastTouchInfo = null;
		m_charactersManager = null;
		m_simpleTouchDetector = null;
		m_levelBuilder = null;
		m_jailManager = null;
		m_uiManager = null;
		m_cameraTransform = null;
		m_obstaclesManager = null;
		m_groupObjectsManager = null;
		m_collectibleManager = null;
		m_scrollingTexturesManager = null;
		m_difficultyManager = null;
		m_blendingMaterialsManager = null;
		m_acceleratorsManager = null;
		m_musicManager = null;
		m_cavePaintsManager = null;
		m_ingameStatsData = null;
		m_currentCameraLandscape = null;
	}
	#endregion

	/// <summary>
	/// Gets the name from gameplay identifier.
	/// </summary>
	/// <returns>The name from gameplay identifier.</returns>
	/// <param name="gameplayId">Gameplay identifier.</param>
	public static string GetNameFromGameplayId(int gameplayId)
	{
		string gameplayName = string.Empty;

		// Ids with no case here return an empty string.
		switch ((GameplayTypes)gameplayId)
		{
			case GameplayTypes.NORMAL:
				gameplayName = "Normal";
				break;

			case GameplayTypes.FLAPPY_BIRD:
				gameplayName = "Flappymoys";
				break;

			case GameplayTypes.LAVA_WAVE:
				gameplayName = "Runimoys";
				break;

			case GameplayTypes.GRAVITY:
				gameplayName = "Gravitymoys";
				break;

			case GameplayTypes.SNOW_SLIDE:
				gameplayName = "Skimoys";
				break;

			case GameplayTypes.TSUNAMI:
				gameplayName = "Surfymoys";
				break;

			case GameplayTypes.ICE_SPIKES:
				gameplayName = "Icymoys";
				break;

			case GameplayTypes.FLYING:
				gameplayName = "Bubblymoys";
				break;

			case GameplayTypes.SAMOURAI:
				gameplayName = "Brutalmoys";
				break;
		}
		return gameplayName;
	}

	/// <summary>
	/// Inits the game level.
	/// </summary>
	public override void InitGameLevel()
	{
		// PrepareGameLevel runs a full init and then sets m_wasPrepared, so the next InitGameLevel
		// call only clears the flag and returns. The run that was already prepared is kept and not
		// built a second time.
		if (m_wasPrepared == true)
		{
			m_wasPrepared = false;
			return;
		}

		m_wasInit = true;

		Singleton<UnityCustom.Analytics.AnalyticsManager>.Instance.SendEvent("Game", "New Game", string.Empty, 0);

		m_revivesCnt = 0;
		// Stats are reset before OnLandscapeChanged, because the CurrentGameplay setter writes
		// entries into this object.
		m_ingameStatsData = (Singleton<REStatsManager>.Instance as ARStatsManager).ResetInGameData();
		// -1 is the "no gameplay timed yet" marker that CurrentGameplay and OnGameEndConfirmed
		// check. It must be reset before OnLandscapeChanged assigns the first gameplay.
		m_gameplayBeginTime = -1.0f;

		Singleton<UnityCustom.Sounds.SoundMixingManager>.Instance.OnSoundFxMute((Singleton<REPlayerSettingsManager>.Instance as ARPlayerSettingsManager).IsSoundFxMute());
		REAmbiantSoundsManager.Instance.Init();
		Singleton<REShopManager>.Instance.Init();
		ARPlayerPowersManager playerPowerManager = Singleton<REPlayerPowersManager>.Instance as ARPlayerPowersManager;
		playerPowerManager.ResetPowersCooldown();

		ARStatsManager statsManager = Singleton<REStatsManager>.Instance as ARStatsManager;
		statsManager.Init();
		m_ingameStatsData.m_lastBestScore = statsManager.GetBestScore();
		Singleton<REAchievementsManager>.Instance.Init();

		m_currentLevelTime = 0.0f;
		// A negative start makes the first release check in UpdateManager pass as soon as
		// Time.time is above zero.
		m_lastObjectReleaseCheckTime = -m_objectsReleaseCheckTime;
		m_cameraTransform = Singleton<REGameCamera>.Instance.transform;

		//Ressources
		InitGameSceneResources();

		ARResourcesManager resourceManager = Singleton<REResourcesManager>.Instance as ARResourcesManager;

		//my manager
		if (m_uiManager == null)
		{
			m_uiManager = Singleton<REIInGameUIManager>.Instance as ARInGameUIManager;
		}

		// Forcing the reset clears a full-team state and its UI left over from a previous run.
		OnTeamNotFull(true);
		m_uiManager.Init();

		//Touch system
		if (m_simpleTouchDetector == null)
		{
			m_simpleTouchDetector = GetComponent<RESimpleTouchDetector>();
		}
		m_simpleTouchDetector.Init();

		//Scroll speed manager
		if (m_scrollSpeedManager == null)
		{
			m_scrollSpeedManager = Singleton<REScrollSpeedManager>.Instance;
		}
		m_scrollSpeedManager.Init();
		m_currentLandscapeMaxSpeed = -1;
		m_currentCharacterSpeed = m_scrollSpeedManager.m_startingSpeed;

		if (m_difficultyManager == null)
		{
			m_difficultyManager = Singleton<REDifficultyManager>.Instance;
		}
		m_difficultyManager.Init();

		(Singleton<REGameCamera>.Instance as ARGameCamera).InitCamera(m_currentCharacterSpeed, 0);

		//LevelBuilder
		if (m_levelBuilder == null)
		{
			m_levelBuilder = Singleton<RELevelBuilder>.Instance as ARLevelBuilder;
		}
		m_levelBuilder.InitLevelBuilder();
		// The maximum group size equals the number of character factories. OnCharacterSpawned
		// compares against it to record a full team.
		m_maxCharactersCnt = resourceManager.m_charactersFactoryCenter.GetFactoriesCnt();

		//Characters
		if (m_charactersManager == null)
		{
			m_charactersManager = GetComponent<ARCharactersManager>();
		}
		m_charactersManager.Init(m_maxCharactersCnt);

		//Jail manager
		m_jailManager.Init();

		//Groupobjects manager
		if (m_groupObjectsManager == null)
		{
			m_groupObjectsManager = Singleton<ARGroupTriggerableObjectsManager>.Instance;
		}
		m_groupObjectsManager.InitManager();

		//Accelerators manager
		if (m_acceleratorsManager == null)
		{
			m_acceleratorsManager = Singleton<ARAcceleratorsManager>.Instance;
		}
		m_acceleratorsManager.Init();

		//ObstaclesManager
		if (m_obstaclesManager == null)
		{
			m_obstaclesManager = Singleton<REObstaclesManager>.Instance as ARObstaclesManager;
		}
		m_obstaclesManager.Init();

		//Collectible manager
		m_collectibleManager.Init();

		// The first blocks must exist before the current landscape ID is read below.
		m_levelBuilder.SpawnFirstBlocks();
		m_acceleratorsManager.TrySpawnAccelerator(m_currentCharacterSpeed);
		m_collectibleManager.OnBlockAdded();

		ARLandscapeInfo firstLandscape = Singleton<RELevelConfig>.Instance.GetLandscape(m_levelBuilder.GetCurrentLandscapeID()) as ARLandscapeInfo;
		// OnLandscapeChanged relies on the characters, scroll speed and UI managers set up above.
		// Characters are not loaded yet, so the leader coefficient is 1 here.
		OnLandscapeChanged(firstLandscape);
		m_currentCameraLandscape = firstLandscape;

		// Characters are loaded after the landscape is applied, so they start at the speed capped
		// by that landscape.
		LoadCharacters();
		m_jailManager.TrySpawnJail(m_charactersManager);

		m_currentScore = 0;
		m_uiManager.OnNewGame(m_charactersManager.GetGroupSize());

		//MusicManager
		if (m_musicManager == null)
		{
			m_musicManager = Singleton<REMusicManager>.Instance;
		}
		RESoundMixingManager soundManager = Singleton<UnityCustom.Sounds.SoundMixingManager>.Instance as RESoundMixingManager;
		soundManager.OnGameBegin((Singleton<REPlayerSettingsManager>.Instance as ARPlayerSettingsManager).IsMusicMute(), m_gameMusicIdx);

		if (m_blendingMaterialsManager == null)
		{
			m_blendingMaterialsManager = Singleton<REBlendingMaterialsManager>.Instance;
		}

		if (m_cavePaintsManager == null)
		{
			m_cavePaintsManager = Singleton<ARCavePaintsManager>.Instance;
		}
		m_cavePaintsManager.Init();
	}

	/// <summary>
	/// Preparing for a new game, in a similar way as the init. Used for some tutorials.
	/// </summary>
	public override void PrepareGameLevel()
	{
		InitGameLevel();
		// This must be set after InitGameLevel. If it were set before, that same call would
		// consume the flag and skip the setup.
		m_wasPrepared = true;
	}

	/// <summary>
	/// Tells if the game needs to be prepared/restarted.
	/// </summary>
	/// <returns><c>true</c>, if game restarted or was prepared, <c>false</c> otherwise.</returns>
	public override bool MustBeInitialized()
	{
		// This stays true while a prepared level waits for its consuming InitGameLevel call, as
		// well as before the first init.
		return (m_wasInit == false || m_wasPrepared == true);
	}

	/// <summary>
	/// Inits the scene/ingame resources. Need to be called when going back from WorldSelection screen.
	/// </summary>
	public override void InitGameSceneResources()
	{
		ARResourcesManager resourceManager = Singleton<REResourcesManager>.Instance as ARResourcesManager;
		resourceManager.Init(true);

		//Object pools
		(Singleton<REPoolsManager>.Instance as ARPoolsManager).InitPools();


		RELevelBlocksPoolsManager blockPoolsManager = Singleton<RELevelBlocksPoolsManager>.Instance;
		if (!blockPoolsManager.IsInit())
		{
			blockPoolsManager.InitBlockPoolsManager();
		}
	}

	/// <summary>
	/// Restarting the level.
	/// </summary>
	public override void RestartGameLevel()
	{
		Singleton<UnityCustom.Analytics.AnalyticsManager>.Instance.SendEvent("Game", "Restart Clicked", string.Empty, 0);

		// Characters are cleaned before re-init, so that LoadCharacters starts from an empty
		// group.
		m_charactersManager.CleanAllCharacters();
		InitGameLevel();
	}

	/// <summary>
	/// Function that is called when the game is over.
	/// </summary>
	public void OnGameEnd()
	{
		// Every game over increments this count, and ReviveLastCharacter reports it to analytics.
		m_revivesCnt++;
		Singleton<REGameManager>.Instance.PauseGame(false, true);

		m_charactersManager.OnGameEnd();
		Singleton<REGameCamera>.Instance.OnGameEnd();

		m_musicManager.StopMusic();

		m_uiManager.DisplayGameOverPanel();
		RETutorialManager tutoManager = RETutorialManager.Instance;
		if (tutoManager != null)
		{
			tutoManager.OnGameEnd();
		}
		Singleton<ARLiquidManager>.Instance.OnGameEnd(m_uiManager.GetGameOverScreenDuration());
	}

	/// <summary>
	/// Functions that is called when all ending animations are over, after the death of the last character. Used to update some informations.
	/// </summary>
	public void OnGameEndConfirmed()
	{
		Singleton<ARLiquidManager>.Instance.OnGameEndConfirmed();

		m_ingameStatsData.m_lastGameFood = Mathf.RoundToInt(m_currentScore);
		// Time in the last gameplay is only added if one was started. The setter adds the earlier
		// segments.
		if (m_gameplayBeginTime > -1.0f)
		{
			m_ingameStatsData.m_worldStats[(int)m_currentGameplay].time += Mathf.RoundToInt(Time.time - m_gameplayBeginTime);
		}
		Singleton<REStatsManager>.Instance.OnGameEnd();
	}

	/// <summary>
	/// Updating all relevant content each loop.
	/// </summary>
	/// <param name="deltaTime">Time delta/Frame renderin time.</param>
	public override void UpdateManager(float deltaTime)
	{
		m_currentLevelTime += Time.deltaTime;

		if (m_scrollingTexturesManager != null)
		{
			m_scrollingTexturesManager.UpdateManager();
		}

		if (m_blendingMaterialsManager != null)
		{
			m_blendingMaterialsManager.UpdateManager();
		}

		if (m_simpleTouchDetector.UpdateSingleTouch(out m_lastTouchInfo))
		{
			// Only a new input index forwards a touch. Holding the same finger down does not
			// re-trigger OnNewTouch, and releasing every touch resets the index to -1.
			if (m_lastJumpTouchIdx == -1 || (m_lastTouchInfo != null && m_lastTouchInfo.inputIdx != m_lastJumpTouchIdx))
			{
				m_lastJumpTouchIdx = m_lastTouchInfo.inputIdx;
				m_charactersManager.OnNewTouch(m_lastTouchInfo);
			}
		}
		else
		{
			m_lastJumpTouchIdx = -1;
		}

		Vector3 cameraPos = m_cameraTransform.localPosition;

		{
			REGroundBlock newBlock = m_levelBuilder.UpdateLevelBuilder(cameraPos);

			if (newBlock != null)
			{
				m_groupObjectsManager.OnBlockAdded(newBlock);

				m_obstaclesManager.OnBlockAdded(newBlock);

				m_collectibleManager.OnBlockAdded();

				m_acceleratorsManager.TrySpawnAccelerator(m_currentCharacterSpeed);

				m_jailManager.TrySpawnJail(m_charactersManager);

				m_cavePaintsManager.OnBlockAdded();
			}
		}

		float currentTime = Time.time;
		// The jail and accelerator release checks are throttled to once per
		// m_objectsReleaseCheckTime seconds instead of running every frame.
		if (currentTime - m_lastObjectReleaseCheckTime > m_objectsReleaseCheckTime)
		{
			m_jailManager.UpdateObjectsRelease(cameraPos);
			m_acceleratorsManager.UpdateObjectsRelease(cameraPos);

			m_lastObjectReleaseCheckTime = Time.time;
		}

		m_groupObjectsManager.UpdateManager(cameraPos, currentTime);

		m_collectibleManager.UpdateManager(cameraPos, currentTime);

		m_obstaclesManager.UpdateManager(cameraPos, currentTime);

		m_acceleratorsManager.UpdateAccelerators(deltaTime);


		m_charactersManager.UpdateManager(deltaTime, cameraPos);

		// The landscape cap is divided by the leader speed coefficient, so the camera speed, which
		// is newSpeed times the coefficient, stays at or below the cap. For example, a cap of 12
		// with a coefficient of 1.5 limits the characters to 8 while the camera moves at 12.
		if (m_difficultyManager.UpdateDifficulty(GetDifficultyCoef(), 1.0f))
		{
			float oldSpeed = m_scrollSpeedManager.CurrentSpeed;
			float newSpeed = oldSpeed;
			float leaderSpeedCoef = 1.0f;
			// When there is no leader, the coefficient stays at 1 and the cap applies directly.
			if (m_charactersManager.GetLeader() != null)
			{
				leaderSpeedCoef = m_charactersManager.GetLeader().SpeedCoef;
			}

			// -1 means the landscape has no speed cap.
			if (m_currentLandscapeMaxSpeed > -1)
			{
				newSpeed = Mathf.Min((m_currentLandscapeMaxSpeed / leaderSpeedCoef), newSpeed);
			}

			m_currentCharacterSpeed = newSpeed;
			m_charactersManager.ChangeCharactersSpeed(newSpeed);

			// The camera speed is left unchanged once the group is empty.
			if (m_charactersManager.GetGroupSize() != 0)
			{
				Singleton<REGameCamera>.Instance.ChangeSpeed(newSpeed * leaderSpeedCoef);
			}

			m_musicManager.OnGameSpeedChanged(newSpeed);
		}

		m_uiManager.UpdateUI();
	}

	private void LoadCharacters()
	{
		m_charactersManager.LoadPlayableCharacters(m_currentCharacterSpeed);
	}

	public override bool TryKillCharacter(UnityEngine.Object killer, REIPlayableCharacter deadCharacter, int deathOrigin = -1)
	{
		return m_charactersManager.TryKillCharacter(killer, deadCharacter, deathOrigin, false);
	}

	public Vector3 GetLastDeathPosition()
	{
		return m_lastCharacterDeathPosition;
	}

	/// <summary>
	/// Called when [playable character death].
	/// </summary>
	/// <param name="deadCharacter">Dead character.</param>
	/// <param name="deathOrigin">Death origin.</param>
	/// <param name="killerId">Killer identifier.</param>
	public override void OnPlayableCharacterDeath(REIPlayableCharacter deadCharacter, int deathOrigin = -1, int killerId = -1)
	{
		int newGroupSize = m_charactersManager.OnPlayableCharacterDeath(deadCharacter, deathOrigin);

		m_uiManager.OnGroupSizeChanged(newGroupSize, false);

		// Deaths with no origin (-1) are not recorded in the stats.
		if (deathOrigin > -1)
		{
			TrySaveDeathInStats(deathOrigin, killerId);
		}

		// The death position and origin are only stored when the last character dies. Both
		// ReviveLastCharacter and the reborn power reuse them.
		if (newGroupSize == 0)
		{
			m_lastCharacterDeathPosition = (deadCharacter as ARPlayableCharacter).GetLocalPosition();
			m_lastDeathOrigin = deathOrigin;
			ARPlayerPowersManager playerPowersManager = (Singleton<REPlayerPowersManager>.Instance as ARPlayerPowersManager);
			// A reborn power, if available, resurrects the group without ending the game, so no
			// game over is counted.
			bool triggeredPower = playerPowersManager.TryTriggerRebornPower();

			//Try to revive first if power is available
			if (!triggeredPower)
			{
				// Distance is measured as the x position of the last death.
				m_ingameStatsData.m_distanceTraveled = m_lastCharacterDeathPosition.x;
				m_ingameStatsData.m_worldStats[(int)m_currentGameplay].gameovers++;

				OnGameEnd();
			}
			else
			{
				m_ingameStatsData.m_resurectCnt++;
				m_charactersManager.PrepareCharacterResurrection(m_lastCharacterDeathPosition, m_lastDeathOrigin);
			}
		}
	}

	public void ReviveLastCharacter()
	{
		Singleton<UnityCustom.Analytics.AnalyticsManager>.Instance.SendEvent("Video ads", "Revive confirmed", m_revivesCnt.ToString(), Mathf.RoundToInt(m_currentLevelTime));

		m_charactersManager.PrepareCharacterResurrection(m_lastCharacterDeathPosition, m_lastDeathOrigin);
		Singleton<REGameManager>.Instance.ResumeTime();
		Singleton<REGameManager>.Instance.UnPauseGame();

		m_musicManager.PlayMusic();
	}
	
	/// <summary>
	/// Tries to save death information in inGame stats.
	/// </summary>
	/// <param name="deathOrigin">Death origin.</param>
	/// <param name="killerId">Killer identifier.</param>
	private void TrySaveDeathInStats(int deathOrigin, int killerId = -1)
	{
		switch ((ARPlayableCharacter.DeathOrigins)deathOrigin)
		{
			case ARPlayableCharacter.DeathOrigins.OBSTACLE:
				switch ((ARObstaclesManager.ObstacleTypes)killerId)
				{
					case ARObstaclesManager.ObstacleTypes.ROCK:
						m_ingameStatsData.m_rockObstacleDeath++;
						break;

					case ARObstaclesManager.ObstacleTypes.WOOD:
						m_ingameStatsData.m_woodObstacleDeath++;
						break;

					case ARObstaclesManager.ObstacleTypes.ICE_SPIKES:
						m_ingameStatsData.m_iceSpikesDeath++;
						break;

					case ARObstaclesManager.ObstacleTypes.BIRD:
						m_ingameStatsData.m_birdDeath++;
						break;

					case ARObstaclesManager.ObstacleTypes.BUBBLE:
						// In FLAPPY_BIRD gameplay, bubble obstacles are counted as wood spikes.
						if (m_currentGameplay == GameplayTypes.FLAPPY_BIRD)
						{
							m_ingameStatsData.m_woodSpikesDeath++;
						}
						else
						{
							m_ingameStatsData.m_bubblesDeath++;
						}
						break;
				}
				break;

			case ARPlayableCharacter.DeathOrigins.GROUPOBJECT:
				m_ingameStatsData.m_plantDeath++;
				break;

			case ARPlayableCharacter.DeathOrigins.VOID:
				// Falls into the void during GRAVITY gameplay are counted separately.
				if (m_currentGameplay != GameplayTypes.GRAVITY)
				{
					m_ingameStatsData.m_voidDeath++;
				}
				else
				{
					m_ingameStatsData.m_gravityVoidDeath++;
				}
				break;

			case ARPlayableCharacter.DeathOrigins.LAVA_WAVE:
				m_ingameStatsData.m_lavaWaveDeath++;
				break;

			case ARPlayableCharacter.DeathOrigins.AVALANCHE:
				m_ingameStatsData.m_avalancheDeath++;
				break;

			case ARPlayableCharacter.DeathOrigins.TSUNAMI:
				m_ingameStatsData.m_sharkDeath++;
				break;

			case ARPlayableCharacter.DeathOrigins.ACCELERATOR:
				switch ((ARAcceleratorsManager.AcceleratorTypes)killerId)
				{
					case ARAcceleratorsManager.AcceleratorTypes.AXE:
						m_ingameStatsData.m_axeDeath++;
						break;

					case ARAcceleratorsManager.AcceleratorTypes.HAMMER:
						m_ingameStatsData.m_hammerDeath++;
						break;
				}

				break;
		}

		// Every recorded death counts here, even when the killer ID matches no case above.
		m_ingameStatsData.m_charactersDeaths++;
		m_ingameStatsData.m_worldStats[(int)m_currentGameplay].deaths++;
	}

	/// <summary>
	/// Called when [jail opened].
	/// </summary>
	/// <param name="openJail">Open jail.</param>
	public void OnJailOpened(ARCharacterJail openJail)
	{
		// Only a successful spawn counts as a freed character.
		if (m_charactersManager.SpawnPlayableCharacter(openJail.GetCharacterType(), m_currentCharacterSpeed, openJail.m_spawnPosition, true, 0.0f))
		{
			OnCharacterFreed();
		}
	}

	/// <summary>
	/// Called when [character spawned].
	/// </summary>
	/// <param name="newCharacterId">New character identifier.</param>
	/// <param name="newCharactersCnt">New characters cnt.</param>
	public void OnCharacterSpawned(int newCharacterId, int newCharactersCnt)
	{
		// Once set, the full-team flag stays true for the rest of the run, even if the group
		// shrinks.
		if (newCharactersCnt == m_maxCharactersCnt)
		{
			m_ingameStatsData.m_hasGatheredFullTeam = true;
		}

		m_uiManager.OnGroupSizeChanged(m_charactersManager.GetGroupSize(), true);
	}

	/// <summary>
	/// Called when [character freed].
	/// </summary>
	private void OnCharacterFreed()
	{
		m_ingameStatsData.m_charactersFreed++;
	}

	/// <summary>
	/// Called when [fruit eaten].
	/// </summary>
	/// <param name="foodAdded">Food added.</param>
	private void OnFruitEaten(float foodAdded)
	{
		m_ingameStatsData.m_fruitFoodCollected += foodAdded;
		m_ingameStatsData.m_worldStats[(int)m_currentGameplay].fruits += foodAdded;
	}

	/// <summary>
	/// Called when [animal eaten].
	/// </summary>
	/// <param name="foodAdded">Food added.</param>
	private void OnAnimalEaten(float foodAdded)
	{
		m_ingameStatsData.m_meatFoodCollected += foodAdded;
		m_ingameStatsData.m_worldStats[(int)m_currentGameplay].meat += foodAdded;
	}

	/// <summary>
	/// Called when the powerup [shield] is activated.
	/// </summary>
	public void OnShieldUsed()
	{
		m_ingameStatsData.m_shieldUsed++;
	}

	/// <summary>
	/// Called when [obstacle cut].
	/// </summary>
	public void OnObstacleCut()
	{
		m_ingameStatsData.m_obstaclesCutKatana++;
	}

	/// <summary>
	/// Called when [plant eaten].
	/// </summary>
	public void OnPlantEaten()
	{
		m_ingameStatsData.m_plantEaten++;
	}

	/// <summary>
	/// Gets the last ingame stats data.
	/// </summary>
	/// <value>The last ingame stats data.</value>
	public ARStatsManager.InGameStatsData LastGameStatsData
	{
		get
		{
			return m_ingameStatsData;
		}
	}

	/// <summary>
	/// Players wants to slowdown.
	/// </summary>
	public override void ContinuousSlowDownPlayerBegin()
	{
		m_charactersManager.OnContinousSlowDownBegin();
	}

	/// <summary>
	/// Player released situation where he wanted to slow down.
	/// </summary>
	public override void ContinuousSlowDownPlayerEnd()
	{
		m_charactersManager.OnContinousSlowDownEnd();
	}

	/// <summary>
	/// Gets the difficulty coef.
	/// </summary>
	/// <returns>The difficulty coef.</returns>
	private float GetDifficultyCoef()
	{
		// Difficulty grows with both run time and group size. For example, 10 characters with an
		// influence of 0.05 gives 1.5, and after 60 seconds with a time influence of 1 the
		// coefficient is 90.
		return ((m_charactersManager.GetGroupSize() * m_difficultyCharactersNumberInfluence + 1.0f) * m_currentLevelTime * m_difficultyTimeInfluence);
	}

	/// <summary>
	/// Raises the landscape changed event.
	/// </summary>
	/// <param name="newLandscape">New landscape.</param>
	public override void OnLandscapeChanged(RELandscapeInfo newLandscape)
	{
		ARLandscapeInfo newARLandscape = newLandscape as ARLandscapeInfo;

		GameplayTypes gameplay = newARLandscape.GetGameplayType();
		CurrentGameplay = gameplay;

		m_currentLandscapeMaxSpeed = newARLandscape.GetCharactersMaxSpeed();

		bool hasChangedCameraView = (Singleton<REGameCamera>.Instance as ARGameCamera).ChangeView(newARLandscape.GetViewID());

		m_charactersManager.OnLandscapeChanged(newARLandscape, hasChangedCameraView);

		// The gameplay panel shows either on landscape entry or on camera detection, never both.
		// OnCameraLandscapeChanged handles the other case.
		if (gameplay != GameplayTypes.NORMAL && newARLandscape.DisplayGameplayChangePanelWithCameraDetection() == false)
		{
			(Singleton<REIInGameUIManager>.Instance as ARInGameUIManager).DisplayGameplayChangePanel(gameplay);
		}

		//Character skin change
		if (newARLandscape.m_specialSkinID > -1 && newARLandscape.m_changeSkinWithCameraDetection == false)
		{
			m_charactersManager.ChangeAllCharactersSkin(newLandscape);
		}

		float leaderSpeedCoef = 1.0f;
		if (m_charactersManager.GetLeader() != null)
		{
			leaderSpeedCoef = m_charactersManager.GetLeader().SpeedCoef;
		}

		// The speed is recomputed from the scroll speed, so a lower cap from the previous
		// landscape does not carry over.
		m_currentCharacterSpeed = m_scrollSpeedManager.CurrentSpeed;
		if (m_currentLandscapeMaxSpeed > -1)
		{
			m_currentCharacterSpeed = Mathf.Min(m_currentLandscapeMaxSpeed / leaderSpeedCoef, m_currentCharacterSpeed);
		}

		// The camera always gets the capped character speed times the leader coefficient, even
		// when the group is empty.
		Singleton<REGameCamera>.Instance.ChangeSpeed(m_currentCharacterSpeed * leaderSpeedCoef);
		
		(REAmbiantSoundsManager.Instance as ARAmbiantSoundsManager).OnLandscapeChanged(newARLandscape);

		m_scoreMultiplier = newARLandscape.GetScoreMultiplier();
		m_uiManager.ChangeScoreMultiplier(m_scoreMultiplier);
	}

	public override void OnCameraLandscapeChanged(RELandscapeInfo newLandscape)
	{
		ARLandscapeInfo newARLandscape = newLandscape as ARLandscapeInfo;

		GameplayTypes gameplay = newARLandscape.GetGameplayType();

		Singleton<ARLiquidManager>.Instance.OnLandscapeBeginCamera(gameplay == GameplayTypes.NORMAL);

		if (gameplay != GameplayTypes.NORMAL && newARLandscape.DisplayGameplayChangePanelWithCameraDetection())
		{
			(Singleton<REIInGameUIManager>.Instance as ARInGameUIManager).DisplayGameplayChangePanel(gameplay);
		}
		//Character skin change
		if (newARLandscape.m_specialSkinID > -1 && newARLandscape.m_changeSkinWithCameraDetection)
		{
			m_charactersManager.ChangeAllCharactersSkin(newLandscape);
		}

		// The camera landscape is tracked apart from the gameplay landscape and can lag behind it.
		m_currentCameraLandscape = newLandscape as ARLandscapeInfo;
	}

	/// <summary>
	/// Gets the current lanscape camera.
	/// </summary>
	/// <returns>The current lanscape camera.</returns>
	public ARLandscapeInfo GetCurrentLanscapeCamera()
	{
		return m_currentCameraLandscape;
	}

	/// <summary>
	/// Gets the landscape max speed.
	/// </summary>
	/// <returns>The landscape max speed.</returns>
	public float GetLandscapeMaxSpeed()
	{
		return m_currentLandscapeMaxSpeed;
	}

	/// <summary>
	/// Raises the collectible collected event.
	/// </summary>
	/// <param name="collectible">Collectible.</param>
	public override void OnCollectibleCollected(RECollectible collectible)
	{
		m_charactersManager.OnCollectibleCollected(collectible);
		OnScoreChanged((Singleton<REAwardManager>.Instance as ARAwardManager).GetCollectibleAward(), true);
	}

	/// <summary>
	/// Raises the group object collected event.
	/// </summary>
	/// <param name="groupObjectType">Group object type.</param>
	/// <param name="category">Category.</param>
	public void OnGroupObjectCollected(int groupObjectType, ARGroupTriggerableObject.GroupObjectCategory category)
	{
		// Only big and small plants count as fruit. Every other category is recorded as meat.
		bool isFruit = category == ARGroupTriggerableObject.GroupObjectCategory.BIG_PLANT || category == ARGroupTriggerableObject.GroupObjectCategory.SMALL_PLANT;
		OnScoreChanged((Singleton<REAwardManager>.Instance as ARAwardManager).GetGroupObjectAward(groupObjectType), isFruit);

		switch (category)
		{
			case ARGroupTriggerableObject.GroupObjectCategory.SMALL_PLANT:
			case ARGroupTriggerableObject.GroupObjectCategory.BIG_PLANT:
				OnPlantEaten();
				break;

			case ARGroupTriggerableObject.GroupObjectCategory.SMALL_ANIMAL:
				m_ingameStatsData.m_smallAnimalsEaten++;
				break;

			case ARGroupTriggerableObject.GroupObjectCategory.MEDIUM_ANIMAL:
				m_ingameStatsData.m_mediumAnimalsEaten++;
				break;

			case ARGroupTriggerableObject.GroupObjectCategory.LARGE_ANIMAL:
				m_ingameStatsData.m_largeAnimalsEaten++;
				break;
		}
	}

	/// <summary>
	/// Function that checks if the group object will be destroyed directly or not (based on player powers).
	/// </summary>
	/// <returns><c>true</c>, if group object is destroyed, <c>false</c> otherwise.</returns>
	public bool IsGroupOjectImmediatlyDestroyed()
	{
		// Calling this in SAMOURAI gameplay also triggers the slash, so it acts once per call and
		// is not a pure query.
		if (m_currentGameplay == GameplayTypes.SAMOURAI)
		{
			m_charactersManager.UseSamouraiSlash();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Adds to the hero's score. Used for tutorials
	/// </summary>
	/// <param name="scoreAdded">Score added.</param>
	/// <param name="isFruit">If set to <c>true</c> is fruit.</param>
	public void AddToScore(int scoreAdded, bool isFruit)
	{
		OnScoreChanged(scoreAdded, isFruit);
	}

	/// <summary>
	/// Raises the score changed event.
	/// </summary>
	/// <param name="scoreAdded">Score added.</param>
	/// <param name="isFruit">If set to <c>true</c> is fruit.</param>
	private void OnScoreChanged(float scoreAdded, bool isFruit)
	{ 
		// The landscape multiplier applies first, then a full team doubles the result. For
		// example, 10 points times 1.5 with a full team gives 30. The stats and UI receive this
		// final value.
		scoreAdded *= m_scoreMultiplier;

		if (m_isTeamFull)
		{
			scoreAdded *= 2.0f;
		}

		// The score accumulates as a float and is only rounded when it is stored as m_lastGameFood
		// at the end of the run.
		m_currentScore += scoreAdded;
		
		if (isFruit)
		{
			OnFruitEaten(scoreAdded);
		}
		else
		{
			OnAnimalEaten(scoreAdded);
		}

		m_uiManager.OnScoreChanged(scoreAdded);
	}

	/// <summary>
	/// Raises the team full event.
	/// </summary>
	public void OnTeamFull()
	{
		m_isTeamFull = true;
		m_uiManager.OnTeamFull();
	}

	/// <summary>
	/// Raises the team not full event.
	/// </summary>
	/// <param name="forceReset">If set to <c>true</c> forces reset.</param>
	public void OnTeamNotFull(bool forceReset = false)
	{
		// forceReset updates the UI even when the team was not marked full.
		if (m_isTeamFull || forceReset)
		{
			m_isTeamFull = false;
			m_uiManager.OnTeamNotFull();
		}
	}

	/// <summary>
	/// Gets the current x for tutorials.
	/// </summary>
	/// <returns>The current x for tutorials.</returns>
	public override float GetCurrentXForTutorials()
	{
		return m_charactersManager.GetLeaderXForTutorials();
	}

	/// <summary>
	/// Raises the pause event.
	/// </summary>
	/// <param name="pauseMusic">If set to <c>true</c> pause music.</param>
	public override void OnPause(bool pauseMusic = true)
	{
		m_charactersManager.OnPause();
	}

	/// <summary>
	/// Raises the resume event.
	/// </summary>
	public override void OnResume()
	{
		m_charactersManager.OnResume();
		RESoundMixingManager soundManager = Singleton<UnityCustom.Sounds.SoundMixingManager>.Instance as RESoundMixingManager;
		// The sound mixer may be missing at this point, so it is checked before use.
		if (soundManager != null)
		{
			soundManager.OnGameUnpaused();
		}
	}

	/// <summary>
	/// Starts the music of the results screen.
	/// </summary>
	public void OnResultDisplayed()
	{
		RESoundMixingManager soundManager = Singleton<UnityCustom.Sounds.SoundMixingManager>.Instance as RESoundMixingManager;
		soundManager.OnGameEnd(Singleton<REPlayerSettingsManager>.Instance.IsMusicMute(), m_resultMusicIdx);
	}

	/// <summary>
	/// Gets the current gameplay.
	/// </summary>
	/// <value>The current gameplay.</value>
	public GameplayTypes CurrentGameplay
	{
		get
		{
			return m_currentGameplay;
		}

		set
		{
			// Gameplay time and entry stats are only touched when the gameplay really changes.
			// They are also touched when m_gameplayBeginTime is below zero, which InitGameLevel
			// forces with -1. That makes the first landscape of each run count as an entry even if
			// it has the same gameplay as the previous run.
			if (m_currentGameplay != value || m_gameplayBeginTime < 0.0f)
			{
				if (m_gameplayBeginTime > -1.0f)
				{
					// The time spent is rounded to whole seconds and credited to the gameplay
					// being left. For example, a start at 10.0 and a switch at 42.6 adds 33.
					m_ingameStatsData.m_worldStats[(int)m_currentGameplay].time += Mathf.RoundToInt(Time.time - m_gameplayBeginTime);
				}
				m_gameplayBeginTime = Time.time;
				m_ingameStatsData.m_worldStats[(int)value].entries++;
			}
			m_currentGameplay = value;

			// The event fires on every assignment, including when the value is unchanged.
			if (OnGameplayChangedEvent != null)
			{
				OnGameplayChangedEvent(m_currentGameplay);
			}
		}
	}

	/// <summary>
	/// Gets the current characters speed.
	/// </summary>
	/// <value>The current characters speed.</value>
	public float CurrentCharactersSpeed
	{
		get
		{
			return m_currentCharacterSpeed;
		}
	}

	/// <summary>
	/// Gets the revives cnt.
	/// </summary>
	/// <value>The revives cnt.</value>
	public int RevivesCnt
	{
		get
		{
			return m_revivesCnt;
		}
	}

	/// <summary>
	/// Gets the current game time.
	/// </summary>
	/// <value>The current game time.</value>
	public float CurrentGameTime
	{
		get
		{
			return m_currentLevelTime;
		}
	}

	/// <summary>
	/// Gets the speed percent.
	/// </summary>
	/// <returns>The speed percent.</returns>
	public float GetSpeedPercent()
	{
		return m_scrollSpeedManager.GetSpeedPercent(m_currentCharacterSpeed);
	}

	/// <summary>
	/// Gets the max characters cnt.
	/// </summary>
	/// <returns>The max characters cnt.</returns>
	public int GetMaxCharactersCnt()
	{
		return m_maxCharactersCnt;
	}
}
