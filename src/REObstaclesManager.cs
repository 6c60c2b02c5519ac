/*
 * Queues obstacle spawns as ground blocks arrive, spawns queued ones once the reference position
 * is within m_spawnDistance, and returns active ones to REPoolsManager once they are more than
 * m_deactivationDistance behind it. Init must run first, since it builds both fixed-size arrays
 * and caches the type count. UpdateManager throttles the release and spawn passes with separate
 * timers. The type picked when queueing only drives preloading; SpawnObstacle picks again from
 * premadeChoice and the landscape.
 */
using UnityEngine;

/// <summary>
/// Manager for obstacles.
/// </summary>
public class REObstaclesManager : Singleton<REObstaclesManager>
{
	// STRUCTS ----------------------------------------------------
	public struct ObstacleToSpawn
	{
		public Vector3 worldPosition;
		public Vector3 groundNormal;
		public int landscapeID;
		public bool isInverted;
		public Transform parent;
		public int premadeChoice;
		/// <summary>
		/// Set by ChoseObstacleType when queued, -1 if nothing fit; only used for preloading.
		/// </summary>
		public int chosenObstacleType;

		public ObstacleToSpawn(Vector3 worldPosition, Vector3 groundNormal, int landscapeID, bool isInverted, int premadeChoice, int chosenObstacleType, Transform parent = null)
		{
			this.worldPosition = worldPosition;
			this.groundNormal = groundNormal;
			this.landscapeID = landscapeID;
			this.isInverted = isInverted;
			this.premadeChoice = premadeChoice;
			this.parent = parent;
			this.chosenObstacleType = chosenObstacleType;
		}
	}

	// FIELDS -----------------------------------------------------
	public int m_maxObstacles = 20;			// Max count of active obstacles

	// Spawn
	[Header("Spawn")]
	[SerializeField]
	protected float m_spawnProbability = 0.2f;		// Spawn probability

	/// <summary>
	/// For example a camera x of 100 releases an obstacle spawned at x 55, since 45 is more than
	/// 40.
	/// </summary>
	public float m_deactivationDistance = 40f;		// Relative distance behind the player to release an obstacle

	[SerializeField]
	protected float m_spawnDistance = 290f;			// Distance ahead the player to spawn the obstacle

	/// <summary>
	/// -1 marks the count as not yet read from the obstacle factory.
	/// </summary>
	protected int m_obstaclesTypesCnt = -1;

	protected FixedSizeArray<REObstacle> m_obstacles;

	[SerializeField]
	protected float m_minDistanceToSpawnObstacles = 150f;

	[SerializeField]
	private int m_maxObstaclesToSpawn = 20;
	/// <summary>
	/// Pending spawns whose x is still beyond m_spawnDistance or that found no pooled obstacle.
	/// </summary>
	private FixedSizeArray<ObstacleToSpawn> m_obstaclesToSpawn;

	[SerializeField]
	[Header("Tutorials")]
	protected RETutorialTriggerInfo[] m_tutorialsToTrigger;

	// Object pool
	[Header("Activation/Deactivation")]
	public float m_objectsReleaseCheckTime = 0.2f;
	private float m_lastObjectReleaseCheckTime = 0f;

	public float m_objectsSpawnCheckTime = 0.2f;
	private float m_lastObjectSpawnCheckTime = 0f;

	// METHODS ----------------------------------------------------
	/// <summary>
	/// Initializes the obstacles manager. Called when the level's ready.
	/// </summary>
	public void Init()
	{
		// Registers itself as the singleton only when none is set.
		if (s_instance == null)
		{
			s_instance = this;
		}

		if (m_obstacles == null)
		{
			// Capacity is fixed on the first Init; later changes to m_maxObstacles don't resize
			// it.
			m_obstacles = new FixedSizeArray<REObstacle>(m_maxObstacles);
		}
		else
		{
			// A repeated Init returns every active obstacle to the pool.
			ClearObstacles();
		}

		if (m_obstaclesTypesCnt < 0)
		{
			m_obstaclesTypesCnt = Singleton<REResourcesManager>.Instance.m_obstacleFactoryCenter.GetObstaclesCnt();
		}

		// Obstacles to spawn
		if (m_obstaclesToSpawn == null)
		{
			m_obstaclesToSpawn = new FixedSizeArray<ObstacleToSpawn>(m_maxObstaclesToSpawn);
		}
		else
		{
			m_obstaclesToSpawn.Clear();
		}

		if (m_tutorialsToTrigger != null)
		{
			for (int i = m_tutorialsToTrigger.Length - 1; i > -1; --i)
			{
				// Clears the pending flag of each tutorial trigger for the new run.
				m_tutorialsToTrigger[i].isPending = false;
			}
		}
	}

	private void OnDestroy()
	{
		if (m_obstacles != null)
		{
			m_obstacles.Clear();
			m_obstacles = null;
		}

		if (m_obstaclesToSpawn != null)
		{
			m_obstaclesToSpawn.Clear();
			m_obstaclesToSpawn = null;
		}

		if (m_tutorialsToTrigger != null)
		{
			System.Array.Clear(m_tutorialsToTrigger, 0, m_tutorialsToTrigger.Length);
			m_tutorialsToTrigger = null;
		}
	}

	/// <summary>
	/// Releases the obstacles that are too far behind the reference position.
	/// </summary>
	private void UpdateObjectsRelease(Vector3 cameraPosition)
	{
		REPoolsManager poolsManager = REPoolsManager.Instance;

		// Swap with last and remove last, no shift
		for (int i = m_obstacles.Count - 1; i > -1; --i)
		{
			REObstacle obstacle = m_obstacles.Get(i);
			float distToCharacter = cameraPosition.x - obstacle.m_spawnPosition.x;

			if (distToCharacter > m_deactivationDistance)
			{
				// Swapping with the last entry and removing it avoids shifting; going backwards
				// means the swapped-in entry was already checked.
				m_obstacles.SwapWithLast(i);
				m_obstacles.RemoveLast();
				poolsManager.ReleaseObstacle(obstacle.m_obstacleID, obstacle);
			}
		}
	}

	/// <summary>
	/// Spawns the pending obstacles that are close enough to the reference position.
	/// </summary>
	/// <param name="referencePosition">Reference position.</param>
	private void UpdateObjectSpawn(Vector3 referencePosition)
	{
		for (int i = m_obstaclesToSpawn.Count - 1; i > -1; --i)
		{
			ObstacleToSpawn obstacleToSpawn = m_obstaclesToSpawn[i];
			float distToSpawnPoint = obstacleToSpawn.worldPosition.x - referencePosition.x;
			// For example a queued x of 500 and a reference x of 220 give 280, below 290, so it
			// spawns.
			if (distToSpawnPoint < m_spawnDistance)
			{
				// On failure the loop stops, leaving this and the lower entries queued for the
				// next pass.
				if (SpawnObstacle(m_obstaclesToSpawn[i]))
				{
					m_obstaclesToSpawn.SwapWithLast(i);
					m_obstaclesToSpawn.RemoveLast();
				}
				else
				{
					// No pooled object available, break loop
					break;
				}
			}
		}
	}

	public void UpdateManager(Vector3 referencePosition, float currentTime)
	{
		// With 0.2 the release pass runs at most about five times a second; spawn uses its own
		// timer below.
		if (currentTime - m_lastObjectReleaseCheckTime > m_objectsReleaseCheckTime)
		{
			UpdateObjectsRelease(referencePosition);
			m_lastObjectReleaseCheckTime = currentTime;
		}

		if (currentTime - m_lastObjectSpawnCheckTime > m_objectsSpawnCheckTime)
		{
			UpdateObjectSpawn(referencePosition);
			m_lastObjectSpawnCheckTime = currentTime;
		}
	}

	protected void ClearObstacles()
	{
		REPoolsManager poolsManager = REPoolsManager.Instance;
		for (int i = m_obstacles.Count - 1; i > -1; --i)
		{
			// Each obstacle goes back under its own m_obstacleID before the array is cleared.
			poolsManager.ReleaseObstacle(m_obstacles.Get(i).m_obstacleID, m_obstacles.Get(i));
		}
		m_obstacles.Clear();
	}

	/// <summary>
	/// Called everytime a REGroundBlock is added to the game. Use this function to spawn a new obstacle.
	/// </summary>
	/// <param name="groundBlock">Ground block.</param>
	public void OnBlockAdded(REGroundBlock groundBlock)
	{
		Transform parent;
		RELevelBuilder levelBuilder = Singleton<RELevelBuilder>.Instance;
		REBlockElementSpawnInfo[] obstaclesSpawnInfo = levelBuilder.GetObstaclesSpawnInfo(out parent);

		int obstaclesCnt = obstaclesSpawnInfo.Length;
		REPoolsManager poolsManager = REPoolsManager.Instance;

		int currentLandscapeID = levelBuilder.GetCurrentLandscapeID();

		for (int i = 0; i < obstaclesCnt; ++i)
		{
			float prob = UnityEngine.Random.Range(0f, 1f);
			// About a fifth of spawn points pass with the default 0.2.
			if (prob > m_spawnProbability)
			{
				continue;
			}

			REObstacleSpawnInfo spawnInfo = obstaclesSpawnInfo[i] as REObstacleSpawnInfo;
			Vector3 spawnWorldPosition = parent.TransformPoint(spawnInfo.position);
			// This is an absolute world x, not a distance from the player.
			if (spawnWorldPosition.x < m_minDistanceToSpawnObstacles)
			{
				continue;
			}
			
			Transform obstacleParent = null;
			// Attaches to the block's first renderer parent only when the spawn info asks and one
			// exists.
			if (spawnInfo.attachToRendererParent && groundBlock.m_renderersParent != null && groundBlock.m_renderersParent.Length > 0)
			{
				obstacleParent = groundBlock.m_renderersParent[0];
			}

			int chosenObstacleType = ChoseObstacleType(currentLandscapeID, spawnInfo.PremadeChoice, poolsManager);

			if (chosenObstacleType > -1 && poolsManager.IsObstacleAvailable(chosenObstacleType))
			{
				// Preloads sounds on the pooled instance the type would currently hand out.
				poolsManager.WatchObstacle(chosenObstacleType).PreloadSounds();
			}

			// Queued even when no type was chosen; SpawnObstacle chooses again.
			m_obstaclesToSpawn.Add(new ObstacleToSpawn(spawnWorldPosition, spawnInfo.groundNormal, currentLandscapeID,
				spawnInfo.isInverted, spawnInfo.PremadeChoice, chosenObstacleType, obstacleParent));

			if (chosenObstacleType > -1)
			{
				Singleton<REResourcesManager>.Instance.m_obstacleFactoryCenter.PreloadConfigResources(chosenObstacleType, currentLandscapeID);
			}
		}
	}

	/// <summary>
	/// A premade choice is returned unchecked. Otherwise it takes a random landscape type; with
	/// none allowed, a random type or the most available one. An unavailable allowed type falls
	/// back to the most available allowed type, unless exactly one is allowed, giving -1.
	/// </summary>
	protected int ChoseObstacleType(int landscapeID, int premadeChoice, REPoolsManager poolsManager)
	{
		RELevelConfig levelConfig = RELevelConfig.Instance;
		RELandscapeInfo landscape = levelConfig.GetLandscapeInfo(landscapeID);

		int chosenObstacleType = premadeChoice;

		// Get random allowed obstacle
		if (chosenObstacleType < 0)
		{
			chosenObstacleType = landscape.GetRandomAllowedObstacle();
			
		}
		else
		{
			return premadeChoice;
		}

		if (chosenObstacleType < 0)
		{
			// No random landscape allowed types, choose randomly at any case (if there's an available obstacle)
			chosenObstacleType = UnityEngine.Random.Range(0, m_obstaclesTypesCnt);
			// The integer Range gives 0 to m_obstaclesTypesCnt - 1.
			bool isObstacleTypeAvailable = poolsManager.IsObstacleAvailable(chosenObstacleType);
			if (!isObstacleTypeAvailable)
			{
				chosenObstacleType = poolsManager.GetMostAvailableObstacleType();
				if (chosenObstacleType < 0)
				{
					return -1;
				}
			}
		}
		else
		{
			// Random allowed obstacle available
			bool isObstacleTypeAvailable = poolsManager.IsObstacleAvailable(chosenObstacleType);
			if (!isObstacleTypeAvailable)
			{
				int[] allowedObstacles = landscape.m_allowedObstaclesIDs;
				if (allowedObstacles.Length != 1)
				{
					chosenObstacleType = Singleton<REPoolsManager>.Instance.GetMostAvailableObstacleType(allowedObstacles);
					if (chosenObstacleType < 0)
					{
						return -1;
					}
				}
				else
				{
					// Wait for recycled obstacle
					return -1;
				}
			}
		}

		return chosenObstacleType;
	}

	/// <summary>
	/// Returns false to keep the entry queued; on success the pooled obstacle is initialised and
	/// tracked.
	/// </summary>
	protected virtual bool SpawnObstacle(ObstacleToSpawn obstacleToSpawn)
	{
		RELevelConfig levelConfig = RELevelConfig.Instance;
		RELandscapeInfo landscape = levelConfig.GetLandscapeInfo(obstacleToSpawn.landscapeID);

		int chosenObstacleType = obstacleToSpawn.premadeChoice;

		// Get random allowed obstacle
		if (chosenObstacleType < 0)
		{
			chosenObstacleType = landscape.GetRandomAllowedObstacle();
		}

		REObstacle obstacle = null;
		if (chosenObstacleType < 0)
		{
			// No random landscape allowed types, choose randomly at any case (if there's an available obstacle)
			chosenObstacleType = Random.Range(0, m_obstaclesTypesCnt);
			// Null when that type's pool has nothing free.
			obstacle = REPoolsManager.Instance.GetObstacle(chosenObstacleType);
			if (obstacle == null)
			{
				obstacle = REPoolsManager.Instance.GetMostAvailableObstacle();
				if (obstacle == null)
				{
					return false;
				}
			}
		}
		else
		{
			// Random allowed obstacle available
			obstacle = REPoolsManager.Instance.GetObstacle(chosenObstacleType);
			if (obstacle == null)
			{
				int[] allowedObstacles = landscape.m_allowedObstaclesIDs;
				if (allowedObstacles.Length != 1)
				{
					obstacle = REPoolsManager.Instance.GetMostAvailableObstacle(allowedObstacles);
					if (obstacle == null)
					{
						return false;
					}
				}
				else
				{
					// Wait for recycled obstacle
					return false;
				}
			}
		}

		obstacle.Init(obstacleToSpawn.worldPosition, obstacleToSpawn.groundNormal, 
							   obstacleToSpawn.isInverted, obstacleToSpawn.parent);

		// Tracked here so UpdateObjectsRelease can return it to the pool.
		m_obstacles.Add(obstacle);
		return true;
	}
}
