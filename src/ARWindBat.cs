/*
 * Pooled bat that follows a leader along x and, on timers, blows squalls up or down on rigidbodies
 * inside its two trigger zones. Init shows it and starts a rising entrance. The owner then calls
 * UpdateBat each frame: it smooths the position, alternates rest and squall phases, blends the
 * pose between phases and applies force once a squall has prepared. Child trigger callbacks keep
 * one body list per zone. HideBat stops effects and starts a coroutine that raises the bat and
 * then calls back. ResetObject stops everything for pooling.
 */
using UnityEngine;
using System.Collections;
using UnityCustom;

public class ARWindBat : Trigger2DListener, IPoolableObject
{
    #region Types
    /// <summary>
    /// Holds one entry per WindDirection, indexed by its int value (NONE 0, UP 1, DOWN 2), so the
    /// array needs at least three entries. The offset is added to the position and xAngle tilts the
    /// renderers parent. Durations are in seconds from the squall start time.
    /// </summary>
    [System.Serializable]
    public struct BatPhaseInfo
    {
        public Vector3 m_offset;
        public float m_xAngle;
        public float m_preparationDuration;
        public float m_totalPhaseDuration;
        public float m_fxDuration;
        public float m_windForce;
    }
    #endregion

    #region Attributes
    [SerializeField][Header("Rendering")]
    private Renderer[] m_renderers;
    [SerializeField]
    private ParticleSystem[] m_windFX;
    [SerializeField]
    private Animator m_animator;

    [SerializeField][Header("Physics")]
    private Rigidbody2D m_rigidbody;
    [SerializeField]
    private Collider2D m_detectorTriggerDown;
    [SerializeField]
    private Collider2D m_detectorTriggerUp;

    [Header("Move")]
    [SerializeField]
    private Transform m_renderersParent;
    [SerializeField]
    private BatPhaseInfo[] m_batPhasesInfo;
    /// <summary>
    /// Fraction of the remaining distance covered on each update. It is not scaled by deltaTime, so
    /// 0.1 closes 10% per call whatever the frame length.
    /// </summary>
    [Range(0f, 1f)]
    [SerializeField]
    private float m_positionSmoothCoef;
    [SerializeField]
    private float m_heightAnimationOffset = 30f;
    [SerializeField]
    private float m_heightAnimationSpeed = 2f;
    [SerializeField]
    private float m_maxSpeedX = 10f;
    [SerializeField]
    private float m_placementChangeSpeed;
    /// <summary>
    /// Smoothed position carried between updates. After the entrance it excludes the phase offset,
    /// which is added only to the transform.
    /// </summary>
    private Vector3 m_lastPosition;
    private float m_baseHeight;
    /// <summary>
    /// Blend progress between the last and current pose, from 0 to 1.
    /// </summary>
    private float m_changePositionPercent;
    private bool m_isAppearing;

    [Header("Wind Squalls")]
    [SerializeField]
    private float m_windSquallInterval = 1f;
    private bool m_isPlayingSquallFx;
    /// <summary>
    /// Time.time mark that is reused: set when a squall pose is reached and again when a squall
    /// ends, so it times both the squall and the following rest.
    /// </summary>
    private float m_lastWindSquallStartTime;
    /// <summary>
    /// The pose actually reached. While it differs from m_currentWindDirection, a blend is in
    /// progress.
    /// </summary>
    private WindDirection m_lastWindDirection;
    private WindDirection m_currentWindDirection;
    /// <summary>
    /// Rigidbodies currently inside the up zone and the down zone. They are created with capacity
    /// 10 in Init and reused across pool cycles.
    /// </summary>
    private FixedSizeArray<Rigidbody2D> m_charactersBodiesUp;
    private FixedSizeArray<Rigidbody2D> m_charactersBodiesDown;


    [Header("Sound")]
    [SerializeField]
    private AudioSource m_windAudioSource;
    #endregion
    #region Delegates
    public delegate void OnBatHiddenDelegate();
    #endregion
    #region MonoBehaviour
    void OnDestroy()
    {
        if(m_renderers != null)
        {
            System.Array.Clear(m_renderers, 0, m_renderers.Length);
            m_renderers = null;
        }

        if(m_windFX != null)
        {
            System.Array.Clear(m_windFX, 0, m_windFX.Length);
            m_windFX = null;
        }

        m_animator = null;
        m_batPhasesInfo = null;

        if(m_charactersBodiesUp != null)
        {
            m_charactersBodiesUp.Clear();
            m_charactersBodiesUp = null;
        }

        if (m_charactersBodiesDown != null)
        {
            m_charactersBodiesDown.Clear();
            m_charactersBodiesDown = null;
        }

        m_renderersParent = null;
        m_rigidbody = null;
        m_detectorTriggerDown = null;
        m_detectorTriggerUp = null;
        m_windAudioSource = null;
    }
    #endregion
    #region Public Methods
    /// <summary>
    /// Returns the bat to an idle pooled state. It stops coroutines, so a hide in progress is
    /// cancelled without calling back. It also hides the renderers, stops and clears the effects,
    /// disables both detectors, sleeps the body and empties the zone lists.
    /// </summary>
    public void ResetObject()
    {
        StopAllCoroutines();
        int i;

        for(i = m_renderers.Length - 1; i > -1; i--)
        {
            m_renderers[i].enabled = false;
        }

        m_animator.enabled = false;

        for (i = m_windFX.Length - 1; i > -1; i--)
        {
            m_windFX[i].Stop();
            m_windFX[i].Clear();
        }

        m_detectorTriggerDown.enabled = false;
        m_detectorTriggerUp.enabled = false;

        if(m_rigidbody != null) m_rigidbody.Sleep();

        if(m_charactersBodiesUp != null)
        {
            m_charactersBodiesUp.Clear();
        }
        if (m_charactersBodiesDown != null)
        {
            m_charactersBodiesDown.Clear();
        }
    }
    //--------------------------------------------------------------//
    public void Init(Vector3 position, float baseHeight)
    {
        int i;

        for (i = m_renderers.Length - 1; i > -1; i--)
        {
            m_renderers[i].enabled = true;
        }

        m_animator.enabled = true;
        m_baseHeight = baseHeight;
        
        // Starts at rest with both directions equal, so no blend runs on the first updates.
        m_currentWindDirection = WindDirection.NONE;
        m_lastWindDirection = m_currentWindDirection;
        m_renderersParent.localEulerAngles = m_batPhasesInfo[(int)m_currentWindDirection].m_xAngle * Vector3.right;
        // Starts below the resting height. For example, base 0, offset 30 and a NONE offset y of 2
        // place the bat at y = -28.
        m_lastPosition = new Vector3(position.x, m_baseHeight - m_heightAnimationOffset, 0f) + m_batPhasesInfo[(int)m_currentWindDirection].m_offset;
        transform.localPosition = m_lastPosition;
        m_changePositionPercent = 0f;
        m_isAppearing = true;
        // The lists are allocated only on the first Init; later pool cycles reuse them.
        if (m_charactersBodiesUp == null)
        {
            m_charactersBodiesUp = new FixedSizeArray<Rigidbody2D>(10);
        }
        if (m_charactersBodiesDown == null)
        {
            m_charactersBodiesDown = new FixedSizeArray<Rigidbody2D>(10);
        }

        m_detectorTriggerDown.enabled = true;
        m_detectorTriggerUp.enabled = true;
        if (m_rigidbody != null) m_rigidbody.WakeUp();
    }
    //--------------------------------------------------------------//
    public void UpdateBat(Vector3 leaderPosition, float deltaTime)
    {
        Vector3 targetPosition;

        // Entrance: the height rises by speed times deltaTime (speed 2, dt 0.5 gives +1 per call)
        // until it is clamped at base height plus the rest offset y, which ends the entrance.
        if (m_isAppearing)
        {
            float height = transform.localPosition.y;
            height += m_heightAnimationSpeed * deltaTime;
            if (height >= m_baseHeight + m_batPhasesInfo[0].m_offset.y)
            {
                height = m_baseHeight + m_batPhasesInfo[0].m_offset.y;
                m_isAppearing = false;
            }

            // X is smoothed toward the leader plus the rest offset; y is then replaced by the
            // climbing height.
            targetPosition = Vector3.Lerp(m_lastPosition, new Vector3(leaderPosition.x, 0f, 0f) + m_batPhasesInfo[0].m_offset, m_positionSmoothCoef);
            targetPosition.y = height;
            m_lastPosition = targetPosition;
            transform.localPosition = targetPosition;
        }
        else
        {
            // After the entrance, smoothing targets the leader x at base height, and the phase
            // offset is added afterwards.
            targetPosition = Vector3.Lerp(m_lastPosition, new Vector3(leaderPosition.x, m_baseHeight, 0f), m_positionSmoothCoef);

            // Clamps only forward steps. With a max of 10 and dt 0.02, x advances at most 0.2 per
            // call.
            if (targetPosition.x - m_lastPosition.x > m_maxSpeedX * deltaTime)
            {
                targetPosition.x = m_lastPosition.x + m_maxSpeedX * deltaTime;
            }

            m_lastPosition = targetPosition;

            if (m_lastWindDirection != m_currentWindDirection)
            {
                m_changePositionPercent += m_placementChangeSpeed * deltaTime;
                Vector3 subOffset;
                float newAngleX;

                // When the blend completes, the pose snaps to the target. Arriving at UP or DOWN
                // restarts the squall timer and plays the effects; arriving back at NONE does
                // neither.
                if (m_changePositionPercent >= 1f)
                {
                    subOffset = m_batPhasesInfo[(int)m_currentWindDirection].m_offset;
                    newAngleX = m_batPhasesInfo[(int)m_currentWindDirection].m_xAngle;
                    m_lastWindDirection = m_currentWindDirection;

                    if (m_currentWindDirection != WindDirection.NONE)
                    {
                        m_lastWindSquallStartTime = Time.time;
                        StartWindSquall();
                    }
                }
                else
                {
                    // Partial blend. At 0.25 progress from an angle of 0 to 40, the tilt is 10.
                    subOffset = Vector3.Lerp(m_batPhasesInfo[(int)m_lastWindDirection].m_offset, m_batPhasesInfo[(int)m_currentWindDirection].m_offset, m_changePositionPercent);
                    newAngleX = Mathf.Lerp(m_batPhasesInfo[(int)m_lastWindDirection].m_xAngle, m_batPhasesInfo[(int)m_currentWindDirection].m_xAngle, m_changePositionPercent);
                }

                targetPosition += subOffset;
                m_renderersParent.localEulerAngles = Vector3.right * newAngleX;
            }
            else
            {
                // Steady pose: the full offset of the current direction applies.
                targetPosition += m_batPhasesInfo[(int)m_currentWindDirection].m_offset;

                if (m_currentWindDirection != WindDirection.NONE)
                {
                    // Effects stop after fxDuration. After totalPhaseDuration the direction
                    // returns to NONE, which starts a blend back and restarts the timer for the
                    // rest interval.
                    if (m_isPlayingSquallFx && Time.time - m_lastWindSquallStartTime > m_batPhasesInfo[(int)m_currentWindDirection].m_fxDuration)
                    {
                        EndWindSquallFX();
                    }

                    if (Time.time - m_lastWindSquallStartTime > m_batPhasesInfo[(int)m_currentWindDirection].m_totalPhaseDuration)
                    {

                        m_changePositionPercent = 0f;
                        m_currentWindDirection = WindDirection.NONE;
                        m_lastWindSquallStartTime = Time.time;
                    }
                }
                else if (Time.time - m_lastWindSquallStartTime > m_windSquallInterval)
                {
                    m_changePositionPercent = 0f;

                    // After the rest interval, picks UP or DOWN with equal odds, since Range(0,
                    // 100) yields 0 to 99. The timer is not reset here; it restarts when the new
                    // pose is reached.
                    if (UnityEngine.Random.Range(0, 100) < 50)
                    {
                        m_currentWindDirection = WindDirection.UP;
                    }
                    else
                    {
                        m_currentWindDirection = WindDirection.DOWN;
                    }
                    m_windAudioSource.Play();
                }
            }
            transform.localPosition = targetPosition;
            // Force begins only once the new pose is reached and the preparation time has passed
            // after the squall started.
            if (m_currentWindDirection != WindDirection.NONE && m_lastWindDirection == m_currentWindDirection && Time.time - m_lastWindSquallStartTime > m_batPhasesInfo[(int)m_currentWindDirection].m_preparationDuration)
            {
                ApplySqualForce(deltaTime);
            }
        }
    }
    //--------------------------------------------------------------//
    private void ApplySqualForce(float deltaTime)
    {
        // Force is world up scaled by windForce and deltaTime and negated for DOWN. A windForce of
        // 500 with dt 0.02 gives 10 units this frame.
        Vector2 vForceAfterFrame = Vector2.up * m_batPhasesInfo[(int)m_currentWindDirection].m_windForce * deltaTime;
        int i;

        // DOWN pushes the down-zone bodies downward; any other direction pushes the up-zone bodies
        // upward.
        if (m_currentWindDirection == WindDirection.DOWN)
        {
            for (i = m_charactersBodiesDown.Count - 1; i > -1; i--)
            {
                m_charactersBodiesDown[i].AddForce(-vForceAfterFrame, ForceMode2D.Force);
            }
        }
        else
        {
            for (i = m_charactersBodiesUp.Count - 1; i > -1; i--)
            {
                m_charactersBodiesUp[i].AddForce(vForceAfterFrame, ForceMode2D.Force);
            }
        }
    }
    //--------------------------------------------------------------//
    private void StartWindSquall()
    {
        int i;
        for (i = m_windFX.Length - 1; i > -1; i--)
        {
            m_windFX[i].Play();
        }

        // Lets UpdateBat stop the effects only once, after fxDuration.
        m_isPlayingSquallFx = true;
    }
    //--------------------------------------------------------------//
    private void EndWindSquallFX()
    {
        int i;

        for (i = m_windFX.Length - 1; i > -1; i--)
        {
            m_windFX[i].Stop();
        }

        m_isPlayingSquallFx = false;
    }
    //--------------------------------------------------------------//
    public void HideBat(OnBatHiddenDelegate onHiddenDelegate)
    {
        // The effects are stopped only if a squall direction is currently set.
        if (m_currentWindDirection != WindDirection.NONE)
        {
            EndWindSquallFX();
        }

        StartCoroutine(HideBatRoutine(onHiddenDelegate));
    }
    //--------------------------------------------------------------//
    private IEnumerator HideBatRoutine(OnBatHiddenDelegate onHiddenDelegate)
    {
        // Waits one frame before reading the tilt it will ease from.
        yield return null;

        float startAngleX = m_renderersParent.localEulerAngles.x;
        // The angle reads back from 0 to 360, so a tilt of -30 reads 330; it eases back from -30.
        if (startAngleX > 180f)
        {
            startAngleX -= 360f;
        }
        float angle, deltaTime, deltaHeight, height;
        m_changePositionPercent = 0f;

        while (true)
        {
            deltaTime = Time.deltaTime;

            // An exact start angle of 0 skips the tilt blend; otherwise the tilt eases toward the
            // rest angle at the placement speed.
            if (startAngleX != 0f)
            {
                m_changePositionPercent += m_placementChangeSpeed * deltaTime;

                if (m_changePositionPercent >= 1f)
                {
                    angle = m_batPhasesInfo[0].m_xAngle;
                }
                else
                {
                    angle = Mathf.Lerp(startAngleX, m_batPhasesInfo[0].m_xAngle, m_changePositionPercent);
                }
                m_renderersParent.localEulerAngles = Vector3.right * angle;
            }

            height = transform.localPosition.y;
            deltaHeight = m_heightAnimationSpeed * deltaTime;

            // Ends when the next step would reach base height plus the animation offset: the
            // callback runs and the loop exits. With a null delegate the loop does not exit and
            // the bat keeps rising until the coroutine is stopped, as ResetObject does.
            if (height + deltaHeight >= m_baseHeight + m_heightAnimationOffset)
            {
                if (onHiddenDelegate != null)
                {
                    onHiddenDelegate();
                    break;
                }
            }

            m_lastPosition += Vector3.up * deltaHeight;
            // The transform is the accumulated position plus the rest offset, so the bat rises
            // while keeping its rest placement.
            transform.localPosition = m_lastPosition + m_batPhasesInfo[0].m_offset;

            yield return null;
        }
    }
    //--------------------------------------------------------------//
    //ON TRIGGER DETECTED
    //--------------------------------------------------------------//
    public override void OnChildTriggerEnter2D(Collider2D caller, Collider2D other)
    {
        // Colliders without an attached rigidbody are ignored, because force can only be applied
        // to bodies.
        if (other.attachedRigidbody == null)
        {
            return;
        }

        FixedSizeArray<Rigidbody2D> list;
        // Any caller other than the up detector is treated as the down detector.
        if (caller == m_detectorTriggerUp)
        {
            list = m_charactersBodiesUp;
        }
        else
        {
            list = m_charactersBodiesDown;
        }

        // A body is added only if it is not already listed, so repeated enters do not create
        // duplicates.
        int index = list.Find(other.attachedRigidbody);
        if (index < 0)
        {
            list.Add(other.attachedRigidbody);
        }
    }
    //--------------------------------------------------------------//
    public override void OnChildTriggerExit2D(Collider2D caller, Collider2D other)
    {
        if (other.attachedRigidbody == null)
        {
            return;
        }

        FixedSizeArray<Rigidbody2D> list;
        if (caller == m_detectorTriggerUp)
        {
            list = m_charactersBodiesUp;
        }
        else
        {
            list = m_charactersBodiesDown;
        }

        int index = list.Find(other.attachedRigidbody);
        // Removes the body only if it was listed; an exit with no matching enter does nothing.
        if (index > -1)
        {
            list.SwapWithLastAndRemove(index);
        }
    }
    //--------------------------------------------------------------//
    public enum WindDirection
    {
        /// <summary>
        /// These values double as indices into m_batPhasesInfo.
        /// </summary>
        NONE = 0,
        UP = 1,
        DOWN = 2
    }
    //--------------------------------------------------------------//
    public void SetRendererMaterial(int rendererIdx, Material newMaterial) {
        // Assigning sharedMaterial changes the material asset used by this renderer rather than a
        // per-instance copy. rendererIdx must be within the renderers array.
        m_renderers[rendererIdx].sharedMaterial = newMaterial;
    }
    #endregion
}
