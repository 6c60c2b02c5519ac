using UnityEngine;

/// <summary>
/// Accelerator/decelerator manager, responsible for the accelerator's lifecycle and updates.
/// </summary>
public class ARAcceleratorsManager : Singleton<ARAcceleratorsManager>
{
    /// <summary>
    /// Accelerator types, in the order of the accelerators resource list (the killer id of an
    /// accelerator death).
    /// </summary>
    public enum AcceleratorTypes
    {
        AXE = 0,
        HAMMER = 1
    }

    /// <summary>
    /// Fixed accelerators array.
    /// </summary>
    private FixedSizeArray<ARAccelerator> m_activeAccelerators;

    /// <summary>
    /// Maximum number of accelerators which can be alive at the same time.
    /// </summary>
    public int m_maxAccelerators = 10;

    /// <summary>
    /// Base probability to spawn an accelerator.
    /// </summary>
    [SerializeField]
    private float m_spawnProbability = 0.2f;

    /// <summary>
    /// Distance from the level camera after which the accelerator is disabled.
    /// </summary>
    public float m_deactivationDistance = 40.0f;

    /// <summary>
    /// Min/Max limit for the negative speed coefficient (i.e. decelerator).
    /// Set a 0 to disable deceleration completely.
    /// </summary>
    [SerializeField]
    [Header("Accelerator Speeds")]
    public Vector2 m_negativeSpeedCoefRange = new Vector2(-1.0f, -0.2f);

    /// <summary>
    /// Min/Max limit for the positive speed coefficient (i.e. accelerator).
    /// </summary>
    [SerializeField]
    public Vector2 m_positiveSpeedCoefRange = new Vector2(0.1f, 0.5f);

    /// <summary>
    /// Number of accelerators.
    /// </summary>
    private int m_acceleratorsTypesCnt = -1;

    /// <summary>
    /// Initialize the manager.
    /// </summary>
    public void Init()
    {
        // Registers itself as the singleton only if no instance is set yet.
        if (Singleton<ARAcceleratorsManager>.s_instance == null)
        {
            Singleton<ARAcceleratorsManager>.s_instance = this;
        }

        if (m_activeAccelerators == null)
        {
            // Capacity is fixed at the first Init; later changes to m_maxAccelerators have no
            // effect on it.
            m_activeAccelerators = new FixedSizeArray<ARAccelerator>(m_maxAccelerators);
        }
        else
        {
            // On re-init, live accelerators go back to the pool instead of leaking.
            ClearAccelerators();
        }

        if (m_acceleratorsTypesCnt < 0)
        {
            // The type count is cached once; it gives the range used when picking a random
            // accelerator type.
            m_acceleratorsTypesCnt = (Singleton<REResourcesManager>.Instance as ARResourcesManager).m_acceleratorsInfos.GetResourcesCount();
        }
    }

    /// <summary>
    /// Called when this manager is destroyed, then sets all array to null.
    /// </summary>
    private void OnDestroy()
    {
        if (m_activeAccelerators != null)
        {
            m_activeAccelerators.Clear();
            m_activeAccelerators = null;
        }
    }

    /// <summary>
    /// Updates the release of accelerator, at each update we check if we can release an accelerator.
    /// If it's the case the accelerator is released.
    /// </summary>
    /// <param name="cameraPosition">Level camera position.</param>
    public void UpdateObjectsRelease(Vector3 cameraPosition)
    {
        ARPoolsManager arPoolsManager = Singleton<REPoolsManager>.Instance as ARPoolsManager;

        var count = m_activeAccelerators.Count;

        // Going backwards keeps SwapWithLast safe: the element moved into slot i has already been
        // checked.
        for (int i = count - 1; i > -1; --i)
        {
            var accelerator = m_activeAccelerators.Get(i);

            // Only the x axis counts, so the level is assumed to scroll along +x with the camera
            // ahead of spawns.
            var distanceToCamera = cameraPosition.x - accelerator.m_spawnPosition.x;

            // Example: camera at x=100 with a pad at x=55 gives 45 > 40, so it is released.
            if (distanceToCamera > m_deactivationDistance)
            {
                m_activeAccelerators.SwapWithLast(i);
                m_activeAccelerators.RemoveLast();

                arPoolsManager.ReleaseAccelerator(accelerator.m_acceleratorID, accelerator);
            }
        }
    }


    /// <summary>
    /// Update all active accelerators.
    /// </summary>
    /// <param name="deltaTime">Delta time between this and the previous frame.</param>
    public void UpdateAccelerators(float deltaTime)
    {
        for (int i = 0, iMax = m_activeAccelerators.Count; i < iMax; ++i)
        {
            m_activeAccelerators[i].UpdateAccelerator(deltaTime);
        }
    }

    /// <summary>
    /// Try to spawn an accelerator.
    /// </summary>
    /// <param name="currentCharactersSpeed">Current speed of the player's character.</param>
    public void TrySpawnAccelerator(float currentCharactersSpeed)
    {
        Transform blockTransform;
        ARAcceleratorSpawnInfo[] spawnInfos = (Singleton<RELevelBuilder>.Instance as ARLevelBuilder).GetAcceleratorsSpawnInfo(out blockTransform);

        if (spawnInfos == null || spawnInfos.Length == 0)
        {
            return;
        }

        // Each spawn point is tried on its own, with m_spawnProbability (0.2 by default) as its
        // chance.
        for (int i = 0, iMax = spawnInfos.Length; i < iMax; ++i)
        {
            float probability = UnityEngine.Random.Range(0f, 1.0f);

            if (probability > m_spawnProbability)
            {
                continue;
            }

            // Spawn info positions are local to the returned transform and are turned into world
            // space here.
            Vector3 worldPosition = blockTransform.TransformPoint(spawnInfos[i].position);

            int acceleratorType = UnityEngine.Random.Range(0, m_acceleratorsTypesCnt);
            ARAccelerator accelerator = (Singleton<REPoolsManager>.Instance as ARPoolsManager).GetAccelerator(acceleratorType);

            if (accelerator == null)
            {
                //Failed to get accelerator.
                return;
            }

            float speedCoef = spawnInfos[i].speedCoef;

            // A zero coefficient in the spawn info means pick one at random, with equal odds of
            // speeding up or slowing down.
            if (speedCoef == 0)
            {
                bool boostSpeed = UnityEngine.Random.Range(0f, 1.0f) < 0.5f;

                if (boostSpeed)
                {
                    speedCoef = UnityEngine.Random.Range(m_positiveSpeedCoefRange.x, m_positiveSpeedCoefRange.y);
                }
                else
                {
                    speedCoef = UnityEngine.Random.Range(m_negativeSpeedCoefRange.x, m_negativeSpeedCoefRange.y);
                }
            }

            // The accelerator's speed is fixed from the character speed at spawn time and does not
            // change later.
            accelerator.Init(worldPosition, currentCharactersSpeed, speedCoef);

            // This assumes fewer than m_maxAccelerators are live; how a full array behaves depends
            // on FixedSizeArray.
            m_activeAccelerators.Add(accelerator);
        }
    }

    /// <summary>
    /// Clears all active accelerators.
    /// </summary>
    private void ClearAccelerators()
    {
        ARPoolsManager arPoolsManager = Singleton<REPoolsManager>.Instance as ARPoolsManager;

        var count = m_activeAccelerators.Count;

        for (int i = count - 1; i > -1; --i)
        {
            arPoolsManager.ReleaseAccelerator(m_activeAccelerators.Get(i).m_acceleratorID, m_activeAccelerators.Get(i));
        }

        m_activeAccelerators.Clear();
    }
}
