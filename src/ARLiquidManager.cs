/*
 * Holds one wave at a time, either a dangerous wave or a tsunami fetched from the pool by resource
 * id, together with the liquid planes that rise and sink with each landscape. UpdateManager steps
 * the held wave and moves every registered plane to a shared offset that travels between the start
 * and end values. Landscape start empties the plane list and starts the rise. Landscape end starts
 * the sinking and hides the wave, whose deactivation coroutine keeps updating it for a delay and
 * then releases it to the pool. Init, loading and game-end confirmation release the held wave
 * directly.
 */
using UnityEngine;
using System.Collections;

#pragma warning disable 0219

public class ARLiquidManager : Singleton<ARLiquidManager> {
	private ARDangerousWave m_dangerousWave;
	private ARTsunami m_tsunamiWave;
	/// <summary>
	/// Handles of the deactivation coroutines. Where one is set, Init and OnGameEnd call
	/// StopAllCoroutines, which ends every coroutine on this object.
	/// </summary>
	private IEnumerator m_deactivationRoutine;
	private IEnumerator m_tsunamiDeactivationRoutine;

    /// <summary>
    /// Filled through RegisterLiquidPlane. Created once in Init with m_maxLiquidPlanes capacity.
    /// </summary>
    [Header("Liquid Planes (water, lava, etc..)")]
    private FixedSizeArray<ARBottomPlane> m_liquidPlanes;
    [SerializeField]
    private float m_endOffsetY;
    private float m_currentOffsetY;
    /// <summary>
    /// Direction of plane motion: 1 rises toward m_endOffsetY, -1 sinks toward m_startOffsetY, and
    /// 0 is stopped.
    /// </summary>
    private int m_currentSpeed;

    [SerializeField]
    private float m_deactivationDelay = 2.0f;
    [SerializeField]
    private int m_maxLiquidPlanes = 10;
    [SerializeField]
    private float m_startOffsetY = -20.0f;
    [SerializeField]
    private float m_liquidPlanesSpeed = 1.0f;
    /// <summary>
    /// float.MinValue means not yet known. The first registered plane's y becomes the base height
    /// that all planes share.
    /// </summary>
    private float m_planeDefaultHeight = float.MinValue;

	/// <summary>
	/// A single id is kept for whichever wave is held, and every release uses it.
	/// </summary>
	private int m_lastWaveResourceID = -1;
    private bool m_isEnabled;

	private REGameCamera m_gameCamera;
    private ARCharactersManager m_charactersManager;

   	private void OnDestroy()
	{
		StopAllCoroutines();
		m_dangerousWave = null;
		m_tsunamiWave = null;
		m_gameCamera = null;
        m_charactersManager = null;
	}

	public void Init()
	{
		// Adopts this object as the singleton only when none is set.
		if (null == s_instance)
		{
			s_instance = this;
		}

		//stop last deactivation routine if running
		if (null != m_deactivationRoutine)
		{
			// StopAllCoroutines ends both deactivation coroutines, not only this one.
			StopAllCoroutines();
			m_deactivationRoutine = null;
		}

		if (null != m_tsunamiDeactivationRoutine)
		{
			StopAllCoroutines();
			m_tsunamiDeactivationRoutine = null;
		}

        //release wave
        if (null != m_dangerousWave)
        {
            (Singleton<REPoolsManager>.Instance as ARPoolsManager).ReleaseWave(m_dangerousWave, m_lastWaveResourceID);
            m_dangerousWave = null;
        }

        if (null != m_tsunamiWave)
        {
            (Singleton<REPoolsManager>.Instance as ARPoolsManager).ReleaseWave(m_tsunamiWave, m_lastWaveResourceID);
            m_tsunamiWave = null;
        }

        // Allocated once. Later Init calls keep the existing list and its contents.
        if (null == m_liquidPlanes)
            m_liquidPlanes = new FixedSizeArray<ARBottomPlane>(m_maxLiquidPlanes);

		if (null == m_gameCamera)
			m_gameCamera = Singleton<REGameCamera>.Instance;

        if (null == m_charactersManager)
            m_charactersManager = Singleton<ARCharactersManager>.Instance;

        // Stays disabled until DisplayWave.
        m_isEnabled = false;
	}

	public void UpdateManager(float deltaTime, bool isFinishing = false)
	{
		if (null != m_dangerousWave)
		{
			// The dangerous wave is limited each frame by the leader's position and whether the
			// leader is alive.
			m_dangerousWave.UpdateWave(deltaTime, m_charactersManager.GetLeaderPosition(), m_charactersManager.IsLeaderAlive());
		}

		if (null != m_tsunamiWave)
		{
			m_tsunamiWave.UpdateTsunami(deltaTime, isFinishing);
		}

        if (0 != m_currentSpeed)
        {
            // The offset moves m_liquidPlanesSpeed units per second in the current direction; from
            // -20 at speed 1, one second gives -19.
            m_currentOffsetY += m_currentSpeed * deltaTime * m_liquidPlanesSpeed;

            // Any overshoot is clamped, and motion stops at either end.
            if (m_currentSpeed > 0 && m_currentOffsetY > m_endOffsetY)
            {
                m_currentSpeed = 0;
                m_currentOffsetY = m_endOffsetY;
            }
            else if (m_currentSpeed < 0 && m_currentOffsetY < m_startOffsetY)
            {
                m_currentSpeed = 0;
                m_currentOffsetY = m_startOffsetY;
            }

            // Every plane gets the same y, the offset plus the first plane's height, so planes
            // registered at different heights end up level.
            for (int i = m_liquidPlanes.Count - 1; i > -1; --i)
            {
                Vector3 pos = m_liquidPlanes[i].transform.localPosition;
                pos.y = m_currentOffsetY + m_planeDefaultHeight;
                m_liquidPlanes[i].transform.localPosition = pos;
            }
        }
	}

	/// <summary>
	/// The old wave is released under the previous id before m_lastWaveResourceID is overwritten.
	/// </summary>
	public void LoadDangerousWave(int resourceID)
	{
	    //release any wave if exist
	    if (null != m_dangerousWave)
	    {
	        (Singleton<REPoolsManager>.Instance as ARPoolsManager).ReleaseWave(m_dangerousWave, m_lastWaveResourceID);
	        m_dangerousWave = null;
	    }
	    else if (null != m_tsunamiWave)
	    {
	        (Singleton<REPoolsManager>.Instance as ARPoolsManager).ReleaseWave(m_tsunamiWave, m_lastWaveResourceID);
	        m_tsunamiWave = null;
	    }
	    // The cast uses as, so a pooled object that is not an ARDangerousWave leaves the field
	    // null, and every null check then skips it.
	    m_dangerousWave = (Singleton<REPoolsManager>.Instance as ARPoolsManager).GetWave(resourceID) as ARDangerousWave;
		m_lastWaveResourceID = resourceID;
	}

	public void LoadTsunamiWave(int resourceID)
	{
        //release any wave if exist
        if (null != m_dangerousWave)
        {
            (Singleton<REPoolsManager>.Instance as ARPoolsManager).ReleaseWave(m_dangerousWave, m_lastWaveResourceID);
            m_dangerousWave = null;
        }
        else if (null != m_tsunamiWave)
        {
            (Singleton<REPoolsManager>.Instance as ARPoolsManager).ReleaseWave(m_tsunamiWave, m_lastWaveResourceID);
            m_tsunamiWave = null;
        }

	    m_tsunamiWave = (Singleton<REPoolsManager>.Instance as ARPoolsManager).GetWave(resourceID) as ARTsunami;
		m_lastWaveResourceID = resourceID;
	}

	public void DisplayWave(Vector3 position, Vector3 speed)
	{
        // Enabling happens even when no wave is loaded.
        IsEnabled = true;
		if (null != m_dangerousWave)
		{
			m_dangerousWave.Init(position, speed);
		}

		if (null != m_tsunamiWave)
		{
			m_tsunamiWave.Init(position, speed);
		}
	}

	/// <summary>
	/// Each wave sinks and gets its own coroutine, which makes only that wave inoffensive and
	/// releases it after the delay.
	/// </summary>
	private void HideBigWave()
	{
		if (null != m_dangerousWave)
		{
			m_dangerousWave.GoDown();
			m_deactivationRoutine = DeactivateWaves(m_deactivationDelay, true, false, true);
			StartCoroutine(m_deactivationRoutine);
		}

		if (null != m_tsunamiWave)
		{
			m_tsunamiWave.GoDown();
			m_tsunamiDeactivationRoutine = DeactivateWaves(m_deactivationDelay, false, true, true);
			StartCoroutine(m_tsunamiDeactivationRoutine);
		}
	}

	private IEnumerator DeactivateWaves(float deactivationTime, bool dangerousWaveInoffensive, bool tsunamiWaveInoffensive, bool onLandscapeEnd)
	{
		// Unscaled time keeps the delay independent of Time.timeScale.
		float startTime = Time.unscaledTime;

		//set inoffensive
		SetWavesInoffensive(dangerousWaveInoffensive, tsunamiWaveInoffensive);

		//update waves only for animation
		while (Time.unscaledTime - startTime < deactivationTime)
		{
			// The coroutine drives UpdateManager itself with isFinishing true, so waves and planes
			// keep animating during the delay.
			UpdateManager(Time.unscaledDeltaTime, true);
			yield return null;
		}

		// Only the landscape-end path releases waves here. The game-end path only makes them
		// inoffensive and keeps them until OnGameEndConfirmed or Init.
		if (onLandscapeEnd)
		{
			//release waves if inoffensive
			if (null != m_dangerousWave && m_dangerousWave.IsInoffensive())
			{
				(Singleton<REPoolsManager>.Instance as ARPoolsManager).ReleaseWave(m_dangerousWave, m_lastWaveResourceID);
				m_dangerousWave = null;
				m_deactivationRoutine = null;
			}

			if (null != m_tsunamiWave && m_tsunamiWave.IsInoffensive())
			{
				(Singleton<REPoolsManager>.Instance as ARPoolsManager).ReleaseWave(m_tsunamiWave, m_lastWaveResourceID);
				m_tsunamiWave = null;
				m_tsunamiDeactivationRoutine = null;
			}
		}

	}

    ///////////////
    // GAME END  //
    ///////////////
    public void OnGameEndConfirmed()
    {
        // Releases the held wave and resets every plane, but does not empty the plane list.
        if (null != m_dangerousWave)
        {
            (Singleton<REPoolsManager>.Instance as ARPoolsManager).ReleaseWave(m_dangerousWave, m_lastWaveResourceID);
            m_dangerousWave = null;
        }
        else if (null != m_tsunamiWave)
        {
            (Singleton<REPoolsManager>.Instance as ARPoolsManager).ReleaseWave(m_tsunamiWave, m_lastWaveResourceID);
            m_tsunamiWave = null;
        }

        if (null != m_liquidPlanes)
        {
            for (int i = m_liquidPlanes.Count - 1; i > -1; --i)
            {
                m_liquidPlanes[i].ResetObject();
            }
        }
    }

	public void OnGameEnd(float additionalTime)
	{
		//waves deactivation
		if (null != m_dangerousWave)
		{
			//stop in case of already running
			if (m_deactivationRoutine != null)
			{
				StopAllCoroutines();
			}

			// Game end makes the waves inoffensive and keeps updating them for additionalTime
			// without releasing them.
			m_deactivationRoutine = DeactivateWaves(additionalTime, true, true, false);
			StartCoroutine(m_deactivationRoutine);
		}
		else if (null != m_tsunamiWave)
		{
			if (m_tsunamiDeactivationRoutine != null)
			{
				StopAllCoroutines();
			}

			m_tsunamiDeactivationRoutine = DeactivateWaves(additionalTime, true, true, false);
			StartCoroutine(m_tsunamiDeactivationRoutine);
		}
	}


    public void OnLandscapeBeginCamera(bool isNormalGameplay = false)
    {
        // Runs Init lazily if a landscape begins before Init was called.
        if (null == m_liquidPlanes)
        {
            Init();
        }

        // The list and base height are cleared so that the new landscape's planes register from
        // scratch. The offset restarts at the bottom and rises.
        m_liquidPlanes.Clear();
        m_planeDefaultHeight = float.MinValue;

        m_currentOffsetY = m_startOffsetY;
        m_currentSpeed = 1;

        if (isNormalGameplay)
            IsEnabled = false;
    }

    public void OnLandscapeEndCharacters(bool isNormalGameplay = false)
    {
        // Outside normal gameplay, sinking always starts. In normal gameplay it starts only once
        // the planes have fully risen to m_endOffsetY.
        if (!isNormalGameplay || m_currentOffsetY == m_endOffsetY)
        {
            m_currentSpeed = -1;
            HideBigWave();
            IsEnabled = false;
        }
    }

    public void OnCharacterReborn(Vector3 characterPosition, Vector3 speed)
    {
        if (null != m_dangerousWave)
        {
            m_dangerousWave.OnCharacterReborn(characterPosition, speed);
        }
    }

    public Vector3 RegisterLiquidPlane(ARBottomPlane plane, Vector3 position)
    {
        m_liquidPlanes.Add(plane);
        if (m_planeDefaultHeight == float.MinValue)
            m_planeDefaultHeight = position.y;

        // Returns the current offset so the caller can place a plane that registers mid-rise.
        return Vector3.up * m_currentOffsetY;
    }

    public void UnRegisterLiquidPlane(ARBottomPlane plane)
    {
        if (null != m_liquidPlanes)
        {
            // Removal swaps with the last entry, so plane order is not kept; a plane that is not
            // in the list is ignored.
            int toRemoveIdx = m_liquidPlanes.Find(plane);

            if (toRemoveIdx > -1)
            {
                m_liquidPlanes.SwapWithLast(toRemoveIdx);
                m_liquidPlanes.RemoveLast();
            }
        }
    }

    /////////////
    // GETTERS //
	/////////////
    public bool IsEnabled
    {
        get {
            return m_isEnabled;
        }
        set {
            m_isEnabled = value;
        }
    }

	public ARTsunami TsunamiWave
	{
		get {
			return m_tsunamiWave;
		}
	}

	public ARDangerousWave DangerousWave
	{
		get {
			return m_dangerousWave;
		}
	}

	public void SetWavesInoffensive(bool dangerousWaveInoffensive, bool tsunamiWaveInoffensive)
	{
		// Each flag applies only when that wave is held.
		if (null != m_dangerousWave && dangerousWaveInoffensive)
		{
			m_dangerousWave.SetInoffensive();
		}

		if (null != m_tsunamiWave && tsunamiWaveInoffensive)
		{
			m_tsunamiWave.SetInoffensive();
		}
	}

    public bool HasLiquidPlanes()
    {
        return null != m_liquidPlanes && m_liquidPlanes.Count > 0;
    }
}
