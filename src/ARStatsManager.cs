using UnityEngine;

/// <summary>
/// AR stats manager: hands a run its InGameStatsData and, when the run ends, folds it into the
/// saved stats, the best score and the money.
/// </summary>
public class ARStatsManager : REStatsManager
{
	/// <summary>
	/// m_id of the stat items this game writes (3 and 4 are ARAchievementsManager's missions stats).
	/// A gameplay's stats are WORLD_STATS + gameplay * 10 + WorldStatsIds. Stats the data does not
	/// hold are not kept, except best score, games count and game time, which must exist.
	/// </summary>
	public enum StatsIds
	{
		BEST_SCORE = 0,
		GAMES_CNT = 1,
		GAME_TIME = 2,
		TOTAL_FOOD = 5,
		FRUIT_FOOD,
		MEAT_FOOD,
		TOTAL_DISTANCE,
		BEST_DISTANCE,
		CHARACTERS_DEATHS,
		CHARACTERS_FREED,
		RESURRECTIONS,
		FULL_TEAM_GAMES,
		SHIELDS_USED,
		OBSTACLES_CUT,
		PLANTS_EATEN,
		SMALL_ANIMALS_EATEN,
		MEDIUM_ANIMALS_EATEN,
		LARGE_ANIMALS_EATEN,
		UNLOCKED_WORLDS,
		UNLOCKED_POWERS,
		UNLOCKED_SKINS,
		ROCK_DEATHS = 30,
		WOOD_DEATHS,
		ICE_SPIKES_DEATHS,
		BIRD_DEATHS,
		WOOD_SPIKES_DEATHS,
		BUBBLES_DEATHS,
		PLANT_DEATHS,
		VOID_DEATHS,
		GRAVITY_VOID_DEATHS,
		LAVA_WAVE_DEATHS,
		AVALANCHE_DEATHS,
		SHARK_DEATHS,
		AXE_DEATHS,
		HAMMER_DEATHS,
		WORLD_STATS = 100
	}

	public enum WorldStatsIds
	{
		TIME,
		GAMEOVERS,
		DEATHS,
		FRUITS,
		MEAT,
		ENTRIES
	}

	/// <summary>
	/// One run in one gameplay: seconds played, game overs, deaths, food eaten and times entered.
	/// </summary>
	public struct WorldStats
	{
		public int time;
		public int gameovers;
		public int deaths;
		public float fruits;
		public float meat;
		public int entries;
	}

	/// <summary>
	/// What one run collects; ARInGameManager fills it and OnGameEnd folds it.
	/// </summary>
	public class InGameStatsData
	{
		public int m_lastBestScore;
		public int m_lastGameFood;
		public float m_distanceTraveled;
		public bool m_hasGatheredFullTeam;
		public int m_resurectCnt;
		public int m_charactersDeaths;
		public int m_charactersFreed;
		public float m_fruitFoodCollected;
		public float m_meatFoodCollected;
		public int m_shieldUsed;
		public int m_obstaclesCutKatana;
		public int m_plantEaten;
		public int m_smallAnimalsEaten;
		public int m_mediumAnimalsEaten;
		public int m_largeAnimalsEaten;
		public int m_rockObstacleDeath;
		public int m_woodObstacleDeath;
		public int m_iceSpikesDeath;
		public int m_birdDeath;
		public int m_woodSpikesDeath;
		public int m_bubblesDeath;
		public int m_plantDeath;
		public int m_voidDeath;
		public int m_gravityVoidDeath;
		public int m_lavaWaveDeath;
		public int m_avalancheDeath;
		public int m_sharkDeath;
		public int m_axeDeath;
		public int m_hammerDeath;
		/// <summary>
		/// Indexed by (int)ARInGameManager.GameplayTypes.
		/// </summary>
		public WorldStats[] m_worldStats = new WorldStats[System.Enum.GetValues(typeof(ARInGameManager.GameplayTypes)).Length];
	}

	private InGameStatsData m_inGameData;

	// Seconds of this session already added to the game time item at a game end.
	private int m_foldedSessionTime;

	void OnDestroy()
	{
		OnDestroyCommon();
		m_inGameData = null;
	}

	/// <summary>
	/// The game time item keeps the earlier sessions and this one up to its last game end, so the
	/// rest of the running session is written to its key alone, to be read at the next start.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			SaveGameTime();
		}
	}

	void OnApplicationQuit()
	{
		SaveGameTime();
	}

	private void SaveGameTime()
	{
		int gameTime = GetGameTime();
		PlayerPrefs.SetInt(m_statsItemsById[(int)StatsIds.GAME_TIME].SaveKey, gameTime);
		PlayerPrefs.Save();
	}

	#region Game Events
	public InGameStatsData ResetInGameData()
	{
		m_inGameData = new InGameStatsData();
		return m_inGameData;
	}

	public int GetGameTimeStatsId()
	{
		return (int)StatsIds.GAME_TIME;
	}

	// The menu reads these before anything else has run Init, hence Init first.
	public override int GetBestScore()
	{
		Init();
		return GetStatsValue((int)StatsIds.BEST_SCORE);
	}

	public override int GetGamesCnt()
	{
		Init();
		return GetStatsValue((int)StatsIds.GAMES_CNT);
	}

	/// <summary>
	/// Seconds played, this session included.
	/// </summary>
	public override int GetGameTime()
	{
		Init();
		return GetStatsValue((int)StatsIds.GAME_TIME) + Mathf.RoundToInt(Time.time) - m_foldedSessionTime;
	}

	/// <summary>
	/// Folds the run from the last ResetInGameData: counts and totals are added, best score and
	/// best distance replaced only when beaten, the food eaten added to the money; then missions
	/// are checked against the new stats.
	/// </summary>
	public override void OnGameEnd()
	{
		Init();
		InGameStatsData data = m_inGameData;

		AddStatsValue((int)StatsIds.GAMES_CNT, 1);
		int sessionTime = Mathf.RoundToInt(Time.time) - m_foldedSessionTime;
		AddStatsValue((int)StatsIds.GAME_TIME, sessionTime);
		m_foldedSessionTime += sessionTime;
		if (data.m_lastGameFood > GetStatsValue((int)StatsIds.BEST_SCORE))
		{
			SetStatsNewValue((int)StatsIds.BEST_SCORE, data.m_lastGameFood);
		}
		int distance = Mathf.RoundToInt(data.m_distanceTraveled);
		REStatsItem bestDistance;
		if (m_statsItemsById.TryGetValue((int)StatsIds.BEST_DISTANCE, out bestDistance) && distance > bestDistance.GetStatsValue())
		{
			bestDistance.SetStatsValue(distance);
		}

		AddRunValue(StatsIds.TOTAL_FOOD, data.m_lastGameFood);
		AddRunValue(StatsIds.FRUIT_FOOD, Mathf.RoundToInt(data.m_fruitFoodCollected));
		AddRunValue(StatsIds.MEAT_FOOD, Mathf.RoundToInt(data.m_meatFoodCollected));
		AddRunValue(StatsIds.TOTAL_DISTANCE, distance);
		AddRunValue(StatsIds.CHARACTERS_DEATHS, data.m_charactersDeaths);
		AddRunValue(StatsIds.CHARACTERS_FREED, data.m_charactersFreed);
		AddRunValue(StatsIds.RESURRECTIONS, data.m_resurectCnt);
		AddRunValue(StatsIds.FULL_TEAM_GAMES, data.m_hasGatheredFullTeam ? 1 : 0);
		AddRunValue(StatsIds.SHIELDS_USED, data.m_shieldUsed);
		AddRunValue(StatsIds.OBSTACLES_CUT, data.m_obstaclesCutKatana);
		AddRunValue(StatsIds.PLANTS_EATEN, data.m_plantEaten);
		AddRunValue(StatsIds.SMALL_ANIMALS_EATEN, data.m_smallAnimalsEaten);
		AddRunValue(StatsIds.MEDIUM_ANIMALS_EATEN, data.m_mediumAnimalsEaten);
		AddRunValue(StatsIds.LARGE_ANIMALS_EATEN, data.m_largeAnimalsEaten);
		AddRunValue(StatsIds.ROCK_DEATHS, data.m_rockObstacleDeath);
		AddRunValue(StatsIds.WOOD_DEATHS, data.m_woodObstacleDeath);
		AddRunValue(StatsIds.ICE_SPIKES_DEATHS, data.m_iceSpikesDeath);
		AddRunValue(StatsIds.BIRD_DEATHS, data.m_birdDeath);
		AddRunValue(StatsIds.WOOD_SPIKES_DEATHS, data.m_woodSpikesDeath);
		AddRunValue(StatsIds.BUBBLES_DEATHS, data.m_bubblesDeath);
		AddRunValue(StatsIds.PLANT_DEATHS, data.m_plantDeath);
		AddRunValue(StatsIds.VOID_DEATHS, data.m_voidDeath);
		AddRunValue(StatsIds.GRAVITY_VOID_DEATHS, data.m_gravityVoidDeath);
		AddRunValue(StatsIds.LAVA_WAVE_DEATHS, data.m_lavaWaveDeath);
		AddRunValue(StatsIds.AVALANCHE_DEATHS, data.m_avalancheDeath);
		AddRunValue(StatsIds.SHARK_DEATHS, data.m_sharkDeath);
		AddRunValue(StatsIds.AXE_DEATHS, data.m_axeDeath);
		AddRunValue(StatsIds.HAMMER_DEATHS, data.m_hammerDeath);

		for (int i = data.m_worldStats.Length - 1; i > -1; --i)
		{
			StatsIds worldId = StatsIds.WORLD_STATS + i * 10;
			AddRunValue(worldId + (int)WorldStatsIds.TIME, data.m_worldStats[i].time);
			AddRunValue(worldId + (int)WorldStatsIds.GAMEOVERS, data.m_worldStats[i].gameovers);
			AddRunValue(worldId + (int)WorldStatsIds.DEATHS, data.m_worldStats[i].deaths);
			AddRunValue(worldId + (int)WorldStatsIds.FRUITS, Mathf.RoundToInt(data.m_worldStats[i].fruits));
			AddRunValue(worldId + (int)WorldStatsIds.MEAT, Mathf.RoundToInt(data.m_worldStats[i].meat));
			AddRunValue(worldId + (int)WorldStatsIds.ENTRIES, data.m_worldStats[i].entries);
		}

		REPlayerSettingsManager.Instance.AddMoney(data.m_lastGameFood);
		REAchievementsManager.Instance.TryValidateMissions();
	}

	// Purchases count in the unlocked stats, which missions may follow.
	public override void OnWorldUnlocked()
	{
		OnUnlocked(StatsIds.UNLOCKED_WORLDS);
	}

	public override void OnPowerUnlocked()
	{
		OnUnlocked(StatsIds.UNLOCKED_POWERS);
	}

	public override void OnSkinUnlocked()
	{
		OnUnlocked(StatsIds.UNLOCKED_SKINS);
	}
	#endregion

	private void OnUnlocked(StatsIds statsId)
	{
		Init();
		AddRunValue(statsId, 1);
		REAchievementsManager.Instance.TryValidateMissions();
	}

	/// <summary>
	/// Adds to the stat when the data holds it; a zero is skipped to spare a disk write.
	/// </summary>
	private void AddRunValue(StatsIds statsId, int addedValue)
	{
		REStatsItem statsItem;
		if (addedValue != 0 && m_statsItemsById.TryGetValue((int)statsId, out statsItem))
		{
			statsItem.AddValue(addedValue);
		}
	}
}
