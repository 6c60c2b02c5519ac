/*
 * Runs the extra effects and sound that go with a ground block piece. When the block activates, it
 * borrows particle effects from the shared pool and starts an audio clip. When the block
 * deactivates, it gives the effects back and stops everything. RELevelBuilder supplies the effect
 * and sound IDs for each m_partType, and m_fxVariant shifts the effect ID. Effects borrowed in
 * OnBlockActivation stay in m_fxInfos until ResetObject returns them, so every activation needs a
 * reset before the part is reused. The pause handler is only registered while the part is enabled
 * and has an audio source.
 */
using System;
using UnityCustom;
using UnityEngine;

public class REAdditionalGroundBlockPart : MonoBehaviour, IPoolableObject
{
    [Header("General")]
    public int m_partId;
    /// <summary>
    /// Key passed to RELevelBuilder to look up the effect and sound IDs that currently apply to
    /// this kind of part.
    /// </summary>
    public int m_partType;
    [NonSerialized]
    public int m_poolID;

    [Header("Rendering")]
    public Renderer[] m_renderers;
    public MeshFilter[] m_meshFilters;

    public PoolableParticleSystemInfo[] m_fxInfos;
    /// <summary>
    /// Added to the looked-up effect ID, so a base ID of 3 with variant 2 requests pooled effect 5.
    /// </summary>
    public int m_fxVariant;

    // AUDIO
    [SerializeField]
    [Header("Audio")]
    protected AudioSource m_audioSource;
    #region GAME_BEHAVIOURS
    private void OnDestroy()
    {
        OnDestroyCommon();
    }

    /// <summary>
    /// Clears each array before dropping it, so the destroyed object keeps no references to
    /// components.
    /// </summary>
    protected void OnDestroyCommon()
    {
        if (m_renderers != null)
        {
            Array.Clear(m_renderers, 0, m_renderers.Length);
            m_renderers = null;
        }

        if (m_meshFilters != null)
        {
            Array.Clear(m_meshFilters, 0, m_meshFilters.Length);
            m_meshFilters = null;
        }

        m_fxInfos = null;

        m_audioSource = null;
    }

    /// <summary>
    /// Subscribes only when an audio source exists, and OnDisable unsubscribes under the same test,
    /// so the two stay paired as long as m_audioSource does not change in between.
    /// </summary>
    void OnEnable()
    {
        if (m_audioSource != null)
            REAmbiantSoundsManager.OnPause += OnGamePaused;
    }

    void OnDisable()
    {
        if (m_audioSource != null)
            REAmbiantSoundsManager.OnPause -= OnGamePaused;
    }
    #endregion // GAME_BEHAVIOURS

    /// <summary>
    /// A negative effect ID from the level builder means no effects this time. Otherwise each slot
    /// flagged m_useFx gets a pooled particle system, placed at its local position converted to
    /// world space. For sound, a negative ID stops the source, while any other ID loads that clip
    /// and plays it.
    /// </summary>
    public virtual void OnBlockActivation()
    {
        int currentSFxId = RELevelBuilder.Instance.GetCurrentGroundBlockPartSFxID(m_partType);

        if (currentSFxId > -1)
        {
            currentSFxId += m_fxVariant;

            REPoolsManager poolsManager = REPoolsManager.Instance;

            for (int i = m_fxInfos.Length - 1; i > -1; --i)
            {
                if (m_fxInfos[i].m_useFx)
                {
                    m_fxInfos[i].m_particleSystem = poolsManager.GetGroundBlockPartFX(currentSFxId);
                    // The pool may hand back null, in which case the slot stays empty and
                    // ResetObject skips it.
                    if (m_fxInfos[i].m_particleSystem != null)
                        m_fxInfos[i].m_particleSystem.Init(transform.TransformPoint(m_fxInfos[i].position), m_fxInfos[i].rotation);
                }
            }
        }

        if (m_audioSource != null)
        {
            int soundIdx = RELevelBuilder.Instance.GetCurrentGroundBlockPartSoundId(m_partType);
            if (soundIdx < 0)
                m_audioSource.Stop();
            else
            {
                m_audioSource.clip = REResourcesManager.Instance.GetAudioClip(soundIdx);
                m_audioSource.enabled = true;
                m_audioSource.Play();
            }
        }
    }

    public void OnBlockDeactivation()
    {
        ResetObject();
    }

    /// <summary>
    /// Disabling the audio source here keeps OnGamePaused from restarting it on unpause. Each
    /// effect slot is nulled after release, so a second reset does not return the same effect
    /// twice.
    /// </summary>
    public void ResetObject()
    {
        for (int i = 0, count = m_renderers.Length; i < count; ++i)
        {
            m_renderers[i].enabled = false;
        }

        if (m_audioSource != null)
        {
            m_audioSource.Stop();
            m_audioSource.enabled = false;
        }

        if (m_fxInfos != null)
        {
            REPoolsManager poolsManager = REPoolsManager.Instance;

            for (int i = m_fxInfos.Length - 1; i > -1; --i)
            {
                if (m_fxInfos[i].m_particleSystem != null)
                {
                    poolsManager.ReleaseGroundBlockPartFX(m_fxInfos[i].m_particleSystem);
                    m_fxInfos[i].m_particleSystem = null;
                }
            }
        }

        // Detaches from the block it was parented to, so the part stops following that transform
        // while pooled.
        transform.parent = null;
    }

    /// <summary>
    /// Acts only on an enabled source, so a part that has been reset stays silent when the game
    /// resumes.
    /// </summary>
    void OnGamePaused(bool isPaused)
    {
        if (m_audioSource != null && m_audioSource.enabled)
        {
            if (isPaused)
                m_audioSource.Pause();
            else
                m_audioSource.Play();
        }
    }

    /// <summary>
    /// A null mesh filter at an index means the renderer at the same index is treated as a
    /// SkinnedMeshRenderer, so both arrays must line up index by index.
    /// </summary>
    public void SetMesh(int meshIdx, Mesh mesh)
    {
        if (m_meshFilters[meshIdx] != null)
        {
            m_meshFilters[meshIdx].sharedMesh = mesh;
        }
        else
        {
            (m_renderers[meshIdx] as SkinnedMeshRenderer).sharedMesh = mesh;
        }
    }
}
