using UnityEngine;

/// <summary>
/// The group of characters the player leads: spawning, the leader, touches to group jumps, speed, kills and deaths,
/// resurrection, skins and landscapes. It drives the group sounds, the waves and the flappy bat.
/// </summary>
public class ARCharactersManager : Singleton<ARCharactersManager>
{
	/// <summary>
	/// Death origins given by the death triggers: the values of ARPlayableCharacter.DeathOrigins, which reads them.
	/// </summary>
	public enum DeathTypes
	{
		VOID = (int)ARPlayableCharacter.DeathOrigins.VOID,
		WATERFALL = (int)ARPlayableCharacter.DeathOrigins.WATERFALL,
		OBSTACLE = (int)ARPlayableCharacter.DeathOrigins.OBSTACLE,
		GROUPOBJECT = (int)ARPlayableCharacter.DeathOrigins.GROUPOBJECT,
		LAVA_WAVE = (int)ARPlayableCharacter.DeathOrigins.LAVA_WAVE,
		AVALANCHE = (int)ARPlayableCharacter.DeathOrigins.AVALANCHE,
		TSUNAMI = (int)ARPlayableCharacter.DeathOrigins.TSUNAMI,
		ACCELERATOR = (int)ARPlayableCharacter.DeathOrigins.ACCELERATOR
	}

	#region Fields
	[Header("Group")]
	[SerializeField]
	private int[] m_startingCharactersTypes = { 0 };
	[SerializeField]
	private Vector3 m_startPosition;
	/// <summary>
	/// Distance between two characters of the group.
	/// </summary>
	[SerializeField]
	private float m_charactersSpacing = 1.5f;
	/// <summary>
	/// A follower runs faster or slower by this much per unit away from its place, up to m_maxCatchUpSpeed.
	/// </summary>
	[SerializeField]
	private float m_catchUpSpeedCoef = 1.0f;
	[SerializeField]
	private float m_maxCatchUpSpeed = 3.0f;
	[SerializeField]
	private int m_maxStoredJumps = 10;
	/// <summary>
	/// Time a dead character stays, for its death sound, before it goes back to the pool.
	/// </summary>
	[SerializeField]
	private float m_deadCharacterReleaseDelay = 1.0f;

	[Header("Resurrection")]
	[SerializeField]
	private float m_rebornRaycastHeight = 20.0f;
	[SerializeField]
	private float m_rebornRaycastLength = 60.0f;
	[SerializeField]
	private LayerMask m_rebornRaycastMask;
	[SerializeField]
	private float m_rebornHeightAboveGround = 1.0f;
	[SerializeField]
	private float m_rebornRunDelay = 1.0f;

	[Header("Gameplays")]
	[SerializeField]
	private ARGroupSoundsManager m_groupSoundsManager;
	/// <summary>
	/// Height of the flappy bat above the leader when it appears.
	/// </summary>
	[SerializeField]
	private float m_batBaseHeight = 8.0f;

	private FixedSizeArray<ARPlayableCharacterGroupInfo> m_groupInfo;
	private FixedSizeArray<ARPlayableCharacter> m_deadCharacters;
	private REGroupJumpManager m_groupJumpManager;
	private ARLiquidManager m_liquidManager;
	private ARWindBat m_bat;
	private ARWindBat m_hidingBat;
	private ARLandscapeInfo m_landscape;
	private ARInGameManager.GameplayTypes m_gameplay;
	private float m_currentSpeed;
	private float m_waveSpeedCoef;
	private int m_skinID;
	private int m_lastDeadCharacterType;
	private Vector3 m_lastLeaderPosition;
	private int m_slowDownsCnt;
	private float m_slowDownEndTime;
	private RaycastHit2D[] m_rebornHits;
	#endregion

	#region MonoBehaviour
	private void OnDestroy()
	{
		m_groupInfo = null;
		m_deadCharacters = null;
		m_groupJumpManager = null;
		m_groupSoundsManager = null;
		m_liquidManager = null;
		m_bat = null;
		m_hidingBat = null;
		m_landscape = null;
		m_rebornHits = null;
	}
	#endregion

	#region Run
	/// <summary>
	/// Starts a run with an empty group of at most maxCharactersCnt characters.
	/// </summary>
	public void Init(int maxCharactersCnt)
	{
		if (m_groupInfo == null)
		{
			m_groupInfo = new FixedSizeArray<ARPlayableCharacterGroupInfo>(maxCharactersCnt);
			m_deadCharacters = new FixedSizeArray<ARPlayableCharacter>(maxCharactersCnt);
			m_groupJumpManager = new REGroupJumpManager(m_maxStoredJumps);
			m_rebornHits = new RaycastHit2D[3];
		}

		m_groupJumpManager.Init();
		m_groupSoundsManager.Init();
		m_liquidManager = Singleton<ARLiquidManager>.Instance;
		m_liquidManager.Init();

		m_landscape = null;
		m_gameplay = ARInGameManager.GameplayTypes.NORMAL;
		m_skinID = 0;
		m_lastDeadCharacterType = -1;
		m_lastLeaderPosition = m_startPosition;
		m_slowDownsCnt = 0;
		m_slowDownEndTime = -1.0f;
	}

	/// <summary>
	/// Spawns the starting characters in a row from m_startPosition, the leader first.
	/// </summary>
	public void LoadPlayableCharacters(float speed)
	{
		m_currentSpeed = speed;
		for (int i = 0; i < m_startingCharactersTypes.Length; ++i)
		{
			SpawnPlayableCharacter(m_startingCharactersTypes[i], speed, m_startPosition + Vector3.left * m_charactersSpacing * i, false, 0.0f);
		}
		Singleton<REGameCamera>.Instance.FocusTarget();
	}

	/// <summary>
	/// Every character, alive or dead, goes back to the pool.
	/// </summary>
	public void CleanAllCharacters()
	{
		REPoolsManager poolsManager = Singleton<REPoolsManager>.Instance;
		for (int i = m_groupInfo.Count - 1; i > -1; --i)
		{
			poolsManager.ReleasePlayableCharacter(m_groupInfo[i].character);
		}
		m_groupInfo.Clear();
		ReleaseDeadCharacters(true);

		HideBat();
		OnBatHidden();
	}

	public void UpdateManager(float deltaTime, Vector3 cameraPosition)
	{
		ReleaseDeadCharacters(false);

		ARPlayableCharacter leader = GetLeader();
		float speed = m_currentSpeed;
		if (m_slowDownsCnt > 0 || Time.time < m_slowDownEndTime)
		{
			speed *= 1.0f - m_landscape.GetSlownDownCoef();
		}

		// A character left too far from the camera is lost; landscapes without gameplay info give -1, no such death.
		float deathDistance = m_landscape.GetDeathDistance();
		float maxDistance = deathDistance + (Singleton<REGameCamera>.Instance as ARGameCamera).GetAdditionalDeathDistance();

		// Backwards, so a death, which shifts the followers after it, skips no one.
		for (int i = m_groupInfo.Count - 1; i > -1; --i)
		{
			ARPlayableCharacterGroupInfo info = m_groupInfo[i];
			Vector3 position = info.character.GetLocalPosition();
			if (deathDistance > 0.0f && new Vector2(cameraPosition.x - position.x, cameraPosition.y - position.y).magnitude > maxDistance)
			{
				TryKillCharacter(this, info.character, (int)ARPlayableCharacter.DeathOrigins.VOID, true);
				continue;
			}

			float catchUpSpeed = 0.0f;
			if (i > 0)
			{
				catchUpSpeed = Mathf.Clamp((leader.GetLocalPosition().x + info.defaultOffsetFromLeader.x - position.x) * m_catchUpSpeedCoef, -m_maxCatchUpSpeed, m_maxCatchUpSpeed);
			}
			info.character.UpdateCharacter(deltaTime, speed, catchUpSpeed, m_groupJumpManager);
		}

		m_lastLeaderPosition = GetLeaderPosition();
		m_groupSoundsManager.UpdateManager(m_groupInfo);
		if (m_bat != null)
		{
			m_bat.UpdateBat(m_lastLeaderPosition, deltaTime);
		}
		m_liquidManager.UpdateManager(deltaTime);
	}

	public void ChangeCharactersSpeed(float speed)
	{
		m_currentSpeed = speed;
	}

	public void OnPause()
	{
		m_groupSoundsManager.PauseAllPlayingSources();
	}

	public void OnResume()
	{
		m_groupSoundsManager.ResumeAllPlayingSources();
	}

	/// <summary>
	/// The last character is dead: the group falls silent and the bat flies away.
	/// </summary>
	public void OnGameEnd()
	{
		m_groupSoundsManager.StopAllSources();
		HideBat();
	}
	#endregion

	#region Group
	public int GetGroupSize()
	{
		return m_groupInfo.Count;
	}

	/// <summary>
	/// The first character of the group, null once the group is empty.
	/// </summary>
	public ARPlayableCharacter GetLeader()
	{
		return m_groupInfo.Count > 0 ? m_groupInfo[0].character : null;
	}

	/// <summary>
	/// Where the leader is, or was last.
	/// </summary>
	public Vector3 GetLeaderPosition()
	{
		return m_groupInfo.Count > 0 ? m_groupInfo[0].character.GetLocalPosition() : m_lastLeaderPosition;
	}

	public bool IsLeaderAlive()
	{
		return m_groupInfo.Count > 0;
	}

	public float GetLeaderXForTutorials()
	{
		return GetLeaderPosition().x;
	}

	/// <summary>
	/// True for a character of the group, or one just dead and not yet back in the pool.
	/// </summary>
	public bool IsCharacterInGame(int characterType)
	{
		for (int i = m_groupInfo.Count - 1; i > -1; --i)
		{
			if (m_groupInfo[i].character.m_characterID == characterType)
			{
				return true;
			}
		}
		for (int i = m_deadCharacters.Count - 1; i > -1; --i)
		{
			if (m_deadCharacters[i].m_characterID == characterType)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Adds the character characterType at the end of the group. It fails when the group is full or the character is
	/// already in the game. The character starts running after runDelay seconds.
	/// </summary>
	public bool SpawnPlayableCharacter(int characterType, float speed, Vector3 position, bool playSpawnSound, float runDelay)
	{
		if (m_groupInfo.Count == m_groupInfo.GetCapacity() || IsCharacterInGame(characterType))
		{
			return false;
		}

		ARPlayableCharacter character = Singleton<REPoolsManager>.Instance.GetPlayableCharacter(characterType) as ARPlayableCharacter;
		character.Init(this, position, speed, GetLastJumpIDBefore(position.x), m_landscape, m_skinID, playSpawnSound, runDelay);
		m_groupInfo.Add(new ARPlayableCharacterGroupInfo(character, Vector2.zero));
		OnGroupChanged(m_groupInfo.Count == 1);

		ARInGameManager inGameManager = Singleton<REIInGameManager>.Instance as ARInGameManager;
		inGameManager.OnCharacterSpawned(characterType, m_groupInfo.Count);
		if (m_groupInfo.Count == m_groupInfo.GetCapacity())
		{
			inGameManager.OnTeamFull();
		}
		return true;
	}

	/// <summary>
	/// Places of the followers behind the leader, and the camera on the leader when it changed.
	/// </summary>
	private void OnGroupChanged(bool hasLeaderChanged)
	{
		for (int i = m_groupInfo.Count - 1; i > -1; --i)
		{
			m_groupInfo[i].defaultOffsetFromLeader = Vector2.left * m_charactersSpacing * i;
		}

		if (hasLeaderChanged && m_groupInfo.Count > 0)
		{
			Singleton<REGameCamera>.Instance.SetMainTarget(GetLeader().transform);
		}
		m_groupSoundsManager.OnGroupSizeChanged(m_groupInfo.Count);
	}

	/// <summary>
	/// The last group jump made behind x: a character placed at x takes the jumps after it.
	/// </summary>
	private int GetLastJumpIDBefore(float x)
	{
		REJumpInfo[] jumps = m_groupJumpManager.m_jumps;
		// Before any jump, the last slot, so that GetNextJump gives slot 0 once it is used.
		int jumpID = m_groupJumpManager.m_lastJumpID < 0 ? m_maxStoredJumps - 1 : m_groupJumpManager.m_lastJumpID;
		for (int i = 1; i < m_maxStoredJumps && jumps[jumpID].jumpStartTime > 0.0f && jumps[jumpID].jumpStartPosition.x > x; ++i)
		{
			jumpID = (jumpID + m_maxStoredJumps - 1) % m_maxStoredJumps;
		}
		return jumpID;
	}
	#endregion

	#region Jumps
	/// <summary>
	/// The leader jumps at once and the followers where it did. Holding the touch makes the jump longer.
	/// </summary>
	public void OnNewTouch(RESimpleTouchDetector.TouchInfo touchInfo)
	{
		ARPlayableCharacter leader = GetLeader();
		if (leader == null || !leader.CanJump())
		{
			return;
		}

		m_groupJumpManager.AddJump(leader.transform.position, touchInfo, !leader.IsOnTheGround, leader);
		REJumpInfo jump = m_groupJumpManager.GetLastJump();
		touchInfo.m_onTouchEndDelegate = OnTouchEnd;

		if (leader.Jump(jump, m_currentSpeed * leader.SpeedCoef))
		{
			m_groupSoundsManager.OnDoubleJump(m_groupInfo);
		}
		else
		{
			m_groupSoundsManager.OnJumpBegin();
		}
		jump.StartJump();
	}

	private void OnTouchEnd(RESimpleTouchDetector.TouchInfo touchInfo)
	{
		m_groupJumpManager.ComputeJumpFromInputIdx(touchInfo.inputIdx);
	}

	public void OnCharacterJumpEnd(ARPlayableCharacter character)
	{
		if (character == GetLeader())
		{
			m_groupSoundsManager.OnJumpEnd(m_groupInfo.Count);
		}
	}
	#endregion

	#region Deaths
	/// <summary>
	/// Kills the character. In the samourai gameplay an obstacle is cut instead, unless the kill is forced.
	/// </summary>
	public bool TryKillCharacter(UnityEngine.Object killer, REIPlayableCharacter deadCharacter, int deathOrigin, bool forceKill)
	{
		ARPlayableCharacter character = deadCharacter as ARPlayableCharacter;
		if (!character.m_isAlive)
		{
			return false;
		}

		ARInGameManager inGameManager = Singleton<REIInGameManager>.Instance as ARInGameManager;
		REObstacle obstacle = killer as REObstacle;
		if (obstacle != null && !forceKill && m_gameplay == ARInGameManager.GameplayTypes.SAMOURAI)
		{
			obstacle.DestroyBeforeKilling();
			character.SamouraiSlash();
			inGameManager.OnObstacleCut();
			return false;
		}

		character.Kill();
		inGameManager.OnPlayableCharacterDeath(character, deathOrigin, obstacle != null ? obstacle.m_obstacleID : -1);
		return true;
	}

	/// <summary>
	/// Takes the dead character out of the group and returns the new group size.
	/// </summary>
	public int OnPlayableCharacterDeath(REIPlayableCharacter deadCharacter, int deathOrigin)
	{
		ARPlayableCharacter character = deadCharacter as ARPlayableCharacter;
		int groupIdx = 0;
		while (m_groupInfo[groupIdx].character != character)
		{
			++groupIdx;
		}

		m_groupInfo.RemoveWithShifting(groupIdx);
		m_deadCharacters.Add(character);
		m_lastDeadCharacterType = character.m_characterID;
		if (groupIdx == 0)
		{
			m_lastLeaderPosition = character.GetLocalPosition();
		}
		OnGroupChanged(groupIdx == 0);
		(Singleton<REIInGameManager>.Instance as ARInGameManager).OnTeamNotFull();
		return m_groupInfo.Count;
	}

	/// <summary>
	/// Brings back the last dead character on the ground ahead of position: farther after a fall.
	/// </summary>
	public void PrepareCharacterResurrection(Vector3 position, int deathOrigin)
	{
		ReleaseDeadCharacters(true);

		bool hasFallen = deathOrigin == (int)ARPlayableCharacter.DeathOrigins.VOID || deathOrigin == (int)ARPlayableCharacter.DeathOrigins.WATERFALL;
		Vector3 rebornPosition = position + Vector3.right * (hasFallen ? m_landscape.m_fallRebornRaycastOffset : m_landscape.m_defaultRebornRaycastOffset);
		rebornPosition.y += m_rebornRaycastHeight;

		int hitsCnt = Physics2D.RaycastNonAlloc(rebornPosition, Vector2.down, m_rebornHits, m_rebornRaycastLength, m_rebornRaycastMask.value);
		for (int i = 0; i < hitsCnt; ++i)
		{
			if (!m_rebornHits[i].collider.isTrigger)
			{
				rebornPosition = (Vector3)m_rebornHits[i].point + Vector3.up * m_rebornHeightAboveGround;
				break;
			}
		}

		SpawnPlayableCharacter(m_lastDeadCharacterType, m_currentSpeed, rebornPosition, true, m_rebornRunDelay);

		float speed = m_currentSpeed * GetLeader().SpeedCoef;
		REGameCamera gameCamera = Singleton<REGameCamera>.Instance;
		gameCamera.ChangeSpeed(speed);
		gameCamera.FocusTarget();
		m_liquidManager.OnCharacterReborn(rebornPosition, Vector3.right * speed * m_waveSpeedCoef);
	}

	/// <summary>
	/// Dead characters go back to the pool after m_deadCharacterReleaseDelay, or at once when forced.
	/// </summary>
	private void ReleaseDeadCharacters(bool force)
	{
		REPoolsManager poolsManager = Singleton<REPoolsManager>.Instance;
		for (int i = m_deadCharacters.Count - 1; i > -1; --i)
		{
			if (force || Time.time - m_deadCharacters[i].m_deathTime > m_deadCharacterReleaseDelay)
			{
				poolsManager.ReleasePlayableCharacter(m_deadCharacters.SwapWithLastAndRemove(i));
			}
		}
	}
	#endregion

	#region Landscapes
	/// <summary>
	/// The first character entered a new landscape: the gameplays of the group change (footsteps, bat, waves).
	/// </summary>
	public void OnLandscapeChanged(ARLandscapeInfo newLandscape, bool hasCameraViewChanged)
	{
		ARInGameManager.GameplayTypes lastGameplay = m_gameplay;
		if (m_landscape != null)
		{
			m_liquidManager.OnLandscapeEndCharacters(lastGameplay == ARInGameManager.GameplayTypes.NORMAL);
		}

		m_landscape = newLandscape;
		m_gameplay = newLandscape.GetGameplayType();
		m_groupSoundsManager.OnLandscapeChanged(newLandscape.m_landscapeID, m_groupInfo.Count);

		if (m_gameplay != ARInGameManager.GameplayTypes.FLAPPY_BIRD)
		{
			HideBat();
		}

		Vector3 leaderPosition = GetLeaderPosition();
		ARILandscapeGameplayInfo gameplayInfo = newLandscape.m_specificGameplayInfo;
		switch (m_gameplay)
		{
			case ARInGameManager.GameplayTypes.FLAPPY_BIRD:
				if (m_bat == null)
				{
					m_bat = (Singleton<REPoolsManager>.Instance as ARPoolsManager).GetBat();
					m_bat.Init(leaderPosition, leaderPosition.y + m_batBaseHeight);
				}
				break;

			case ARInGameManager.GameplayTypes.LAVA_WAVE:
				ARLavawaveGameplayInfo lavaInfo = gameplayInfo as ARLavawaveGameplayInfo;
				m_liquidManager.LoadDangerousWave(lavaInfo.m_bigWaveResourceID);
				DisplayWave(leaderPosition + lavaInfo.m_lavaOffset, lavaInfo.m_waveSpeedCoef);
				break;

			case ARInGameManager.GameplayTypes.SNOW_SLIDE:
				ARSnowSlideGameplayInfo snowInfo = gameplayInfo as ARSnowSlideGameplayInfo;
				m_liquidManager.LoadDangerousWave(snowInfo.m_bigWaveResourceID);
				DisplayWave(leaderPosition + snowInfo.m_snowWaveStartingOffset, snowInfo.m_waveSpeedCoef);
				break;

			case ARInGameManager.GameplayTypes.TSUNAMI:
				ARTsunamiGameplayInfo tsunamiInfo = gameplayInfo as ARTsunamiGameplayInfo;
				m_liquidManager.LoadTsunamiWave(tsunamiInfo.m_tsunamiResourceID);
				DisplayWave(leaderPosition + tsunamiInfo.m_waveStartingOffset, 1.0f);
				break;
		}
	}

	private void DisplayWave(Vector3 position, float speedCoef)
	{
		m_waveSpeedCoef = speedCoef;
		m_liquidManager.DisplayWave(position, Vector3.right * m_currentSpeed * speedCoef);
	}

	/// <summary>
	/// The bat flies away, and goes back to its pool once out of sight.
	/// </summary>
	private void HideBat()
	{
		if (m_bat != null)
		{
			m_hidingBat = m_bat;
			m_bat = null;
			m_hidingBat.HideBat(OnBatHidden);
		}
	}

	private void OnBatHidden()
	{
		if (m_hidingBat != null)
		{
			(Singleton<REPoolsManager>.Instance as ARPoolsManager).ReleaseBat(m_hidingBat);
			m_hidingBat = null;
		}
	}

	/// <summary>
	/// Dresses every character, and the ones to come, in the landscape's skin.
	/// </summary>
	public void ChangeAllCharactersSkin(RELandscapeInfo landscape)
	{
		m_skinID = landscape.m_specialSkinID;
		for (int i = m_groupInfo.Count - 1; i > -1; --i)
		{
			m_groupInfo[i].character.ChangeSkin(m_skinID);
		}
	}
	#endregion

	#region Pickups and traps
	/// <summary>
	/// The leader eats what the group collected; the collectible plays its own sound.
	/// </summary>
	public void OnCollectibleCollected(RECollectible collectible)
	{
		ARPlayableCharacter leader = GetLeader();
		if (leader != null)
		{
			leader.OnEat(collectible, false);
		}
	}

	/// <summary>
	/// While a character stands in a slowing trap, and for the landscape's slow-down duration after, the group runs
	/// slower by the landscape's slow-down coefficient.
	/// </summary>
	public void OnContinousSlowDownBegin()
	{
		++m_slowDownsCnt;
	}

	public void OnContinousSlowDownEnd()
	{
		m_slowDownsCnt = Mathf.Max(0, m_slowDownsCnt - 1);
		m_slowDownEndTime = Time.time + m_landscape.GetSlownDownDuration();
	}

	/// <summary>
	/// The leader slashes what is in front of the group.
	/// </summary>
	public void UseSamouraiSlash()
	{
		GetLeader().SamouraiSlash();
	}
	#endregion
}
