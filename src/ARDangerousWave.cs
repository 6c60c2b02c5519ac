/*
 * Moves a pooled wave object forward each frame, slows it after a kill, lets it regain full speed,
 * and keeps its height either on ground found by periodic raycasts or close to the camera height.
 * Init gives each death trigger OnCharacterDeath as its death delegate and CanWaveKill as its
 * validation delegate. CanWaveKill spaces kills apart in time, and OnCharacterDeath sets the
 * braking that UpdateWave then decays. UpdateWave also keeps the wave behind a living leader.
 * OnCharacterReborn brakes the wave again and places it behind the reborn character.
 */
using UnityEngine;

public class ARDangerousWave : ARIWave {
    /// <summary>
    /// Smallest x gap kept between the wave and a living leader; UpdateWave caps the wave's x at
    /// the leader's x minus this value.
    /// </summary>
    [SerializeField]
    private float m_maxLeaderOffsetX;

    /// <summary>
    /// Time.time of the last ground raycast. Init sets it to -1 so that the first UpdateWave
    /// raycasts at once.
    /// </summary>
    private float m_lastRaycastTime;
    private Vector3 m_lastHitPoint;
    /// <summary>
    /// Filled by reference by the ground raycast. After a hit UpdateWave rebuilds its y from the
    /// height gap, and it uses its x as a factor against the forward step.
    /// </summary>
    private Vector3 m_heightSmoothSpeed;
    /// <summary>
    /// Wave height without m_heightOffset. Each update builds the new height from it.
    /// </summary>
    private float m_lastHeight;

    [SerializeField, Header("Death")]
    private ARDeathTrigger2D[] m_deathTriggers;
    /// <summary>
    /// Time.time of the last kill that CanWaveKill allowed; Init resets it to 0.
    /// </summary>
    private float m_lastDeathTime;

    /// <summary>
    /// Braking applied on a kill or a reborn. At 0.8 the wave moves at 20% of m_speed. The
    /// coefficient then falls by m_accelerationCoef per second, so with the default 1.0 full speed
    /// returns after 0.8 s.
    /// </summary>
    [SerializeField, Header("Speed")]
    private float m_maxBrakingCoef = 0.8f;
    [SerializeField]
    private float m_accelerationCoef = 1.0f;
    private float m_currentBrakingCoef = 0.8f;


    /// <summary>
    /// When false, the height follows the game camera's y instead of ground raycasts.
    /// </summary>
    [SerializeField, Header("Height")]
    private bool m_useRaycastForHeight = true;
    [SerializeField]
    private float m_raycastTimeInterval = 0.2f;
    /// <summary>
    /// The raycast origin is lifted this far above the wave's current position.
    /// </summary>
    [SerializeField]
    private float m_raycastHeightOffset = 10.0f;
    [SerializeField]
    private float m_raycastDistance = 10.0f;
    [SerializeField]
    private float m_heightSmoothCoef = 0.3f;
    [SerializeField]
    private float m_heightOffset = 2.0f;

    /// <summary>
    /// CanWaveKill refuses any kill that comes within this many seconds of the last allowed one.
    /// </summary>
    [SerializeField]
    private float m_minTimeBetweenKills = 2.0f;

    /// <summary>
    /// Distance along -x behind the reborn character where the wave is placed.
    /// </summary>
    [SerializeField]
    private float m_rebornDistanceX = 3.0f;


    /// <summary>
    /// Clears the references in the trigger array and then drops the array; the triggers themselves
    /// are not destroyed here.
    /// </summary>
    private void OnDestroy()
    {
        OnDestroyCommon();

        if (null != m_deathTriggers)
		{
      		System.Array.Clear(m_deathTriggers, 0, m_deathTriggers.Length);
			m_deathTriggers = null;
		}
    }

    ////////////////////
    // IWaveInterface //
    ////////////////////
    public override void Init(Vector3 spawnPosition, Vector3 speed)
    {
        base.Init(spawnPosition, speed);

        //register death triggers
        for (int i = m_deathTriggers.Length - 1; i > -1; --i)
        {
            // Each trigger is initialised before its delegates are registered. m_deathTriggers
            // must be assigned, because a null array throws in this loop.
            m_deathTriggers[i].Init();
            m_deathTriggers[i].RegisterDeathDelegate(OnCharacterDeath);
            m_deathTriggers[i].RegisterDeathValidationDelegate(CanWaveKill);
        }

        if (null != m_idleAudioSource)
        {
            // A negative sound id means no idle sound, so the source is stopped instead.
            if (m_idleSoundId > -1)
            {
                m_idleAudioSource.clip = Singleton<REResourcesManager>.Instance.m_audioClipsResources.GetResource<AudioClip>(m_idleSoundId);
                m_idleAudioSource.Play();
            }
            else
                m_idleAudioSource.Stop();
        }

        m_speed = speed;
        // The wave starts at full speed with no braking; a kill or a reborn raises the coefficient
        // later.
        m_currentBrakingCoef = 0;
        m_lastDeathTime = 0;
        m_lastHeight = spawnPosition.y;
        // With the default interval of 0.2, Time.time + 1 already exceeds it, so the first update
        // raycasts immediately.
        m_lastRaycastTime = -1;

        // Re-arms killing for a reused pooled object, because CanWaveKill checks this flag first.
        m_canKill = true;
    }

    public override void ResetObject()
    {
        base.ResetObject();

        // The triggers are reset together with the base object, so a pooled wave's triggers start
        // from their reset state.
        for (int i = m_deathTriggers.Length - 1; i > -1; --i)
        {
            m_deathTriggers[i].ResetObject();
        }
    }
	///////////////////////

    public void UpdateWave(float deltaTime, Vector3 leaderPosition, bool isLeaderAlive)
    {
        // Braking decays linearly toward 0. With 0.8 and m_accelerationCoef 1.0 at 60 fps, each
        // frame removes about 0.0167, and Max keeps the value from going negative.
        if (0 != m_currentBrakingCoef)
        {
            m_currentBrakingCoef = Mathf.Max(0, m_currentBrakingCoef - m_accelerationCoef * deltaTime);
        }

        Vector3 currentPosition = transform.localPosition;
        // The frame step is scaled by the remaining speed fraction. For example, m_speed (10,0,0),
        // braking 0.5 and deltaTime 0.02 give a step of (0.1,0,0).
        Vector3 moveSpeed = m_speed * (1 - m_currentBrakingCoef) * deltaTime;

        Vector3 moveVec = currentPosition + moveSpeed;

        if (m_useRaycastForHeight)
        {
            // Raycasts run at most once per m_raycastTimeInterval. Between them, the last hit
            // point and smoothing vector are reused.
            if ((Time.time - m_lastRaycastTime) > m_raycastTimeInterval)
            {
                // Kept so that a miss can restore the previous ground height, whatever the call
                // left in m_lastHitPoint.
                Vector3 previousHitPoint = m_lastHitPoint;

                m_lastRaycastTime = Time.time;
                if (Singleton<REGlobalRaycastManager>.Instance.RaycastAgainstGroundNoTrigger(currentPosition + Vector3.up * m_raycastHeightOffset,
                                                                          ref m_lastHitPoint,
                                                                          ref m_heightSmoothSpeed,
                                                                          m_raycastDistance,
                                                                          false))
                {
                    Vector3 heightDiffVec = m_lastHitPoint - currentPosition;
                    // The y of the smoothing vector becomes (ground gap + offset) × interval.
                    // Ground 1 above the wave, offset 2 and interval 0.2 give y = 0.6.
                    m_heightSmoothSpeed.y = 0;
                    m_heightSmoothSpeed += (heightDiffVec.y + m_heightOffset) * Vector3.up * m_raycastTimeInterval;
                    // smoothing
                }
                else
                {
                    // On a miss the smoothing stops, and the hit point keeps the old ground height
                    // under the current x and z.
                    m_heightSmoothSpeed = Vector3.zero;
                    m_lastHitPoint = new Vector3(currentPosition.x, previousHitPoint.y, currentPosition.z);

                    // it is better to keep the height instead of falling down in case of MISSED raycast
                }
            }
            // Height = last base height − smoothing x × forward step + smoothing y × deltaTime +
            // offset. For example, last 5, x 0, y 0.6, deltaTime 0.02 and offset 2 give 7.012.
            moveVec.y = m_lastHeight - m_heightSmoothSpeed.x * moveSpeed.x + m_heightSmoothSpeed.y * deltaTime + m_heightOffset;
        }
        else
        {
            float cameraHeight = Singleton<REGameCamera>.Instance.transform.localPosition.y;

            // Moves a fixed fraction toward the camera height each frame, independent of
            // deltaTime. Last 0, camera 10 and coefficient 0.3 give 3 plus the offset.
            moveVec.y = Mathf.Lerp(m_lastHeight, cameraHeight, m_heightSmoothCoef) + m_heightOffset;
        }

        // Storing the base height stops the offset from piling up; without the subtraction, each
        // frame would add m_heightOffset again.
        m_lastHeight = moveVec.y - m_heightOffset; // substract because it will be added later

        //limiting wave offset
        if (isLeaderAlive)
        {
           // Applied only while the leader lives; otherwise x runs freely. With the leader at x 50
           // and an offset of 5, x is capped at 45.
           moveVec.x = Mathf.Min(moveVec.x, leaderPosition.x - m_maxLeaderOffsetX);
        }

        transform.localPosition = moveVec;
        
    }

    ////////////////////////
    // DEATH BEHAVIOURS   //
    ////////////////////////
    /// <summary>
    /// Wave colliders kill nothing here: kills go through the death triggers, throttled by CanWaveKill.
    /// </summary>
    public override void OnChildTriggerEnter2D(Collider2D other)
    {
    }

    /// <summary>
    /// Every trigger receives this method in Init. A kill sets maximum braking, which UpdateWave
    /// then decays.
    /// </summary>
    public void OnCharacterDeath(REIPlayableCharacter character)
    {
        m_currentBrakingCoef = m_maxBrakingCoef;
    }

    /// <summary>
    /// Allowing a kill stamps m_lastDeathTime, so each true answer also starts a new cooldown. With
    /// the default 2 s, a kill 1.5 s after the last one is refused, and right after Init nothing is
    /// allowed until Time.time passes 2 s.
    /// </summary>
    public bool CanWaveKill(REIPlayableCharacter character)
    {
        if (m_canKill && (Time.time - m_lastDeathTime > m_minTimeBetweenKills))
        {
            m_lastDeathTime = Time.time;
            return true;
        }
        else
        {
            return false;
        }
    }

	/// <summary>
	/// Brakes the wave, takes the new speed, and places the wave on the ground found
	/// m_rebornDistanceX behind the character.
	/// </summary>
	public void OnCharacterReborn(Vector3 characterPosition, Vector3 speed)
	{
		m_currentBrakingCoef = m_maxBrakingCoef;
        m_speed = speed;

        // This raycast runs whatever m_useRaycastForHeight and the interval say, and its origin is
        // not lifted by m_raycastHeightOffset.
        if (Singleton<REGlobalRaycastManager>.Instance.RaycastAgainstGroundNoTrigger(characterPosition - Vector3.right*m_rebornDistanceX,
                                                                                  ref m_lastHitPoint,
                                                                                  ref m_heightSmoothSpeed,
                                                                                  m_raycastDistance,
                                                                                  false))
        {
            Vector3 moveVec = m_lastHitPoint + m_heightOffset * Vector3.up;
            transform.localPosition = moveVec;
            m_lastHeight = moveVec.y - m_heightOffset;
        }
        else
        {
            // Without ground, the wave keeps the character's height plus the offset, and
            // m_lastHeight follows it.
            transform.localPosition = characterPosition - Vector3.right * m_rebornDistanceX + m_heightOffset * Vector3.up;
            m_lastHeight = characterPosition.y;
        }
	}
}
