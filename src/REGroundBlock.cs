/*
 * Pooled ground segment. Activate turns it on at a position and width: it enables colliders, wakes
 * the rigidbody, activates each additional part and initialises the death triggers. ResetObject
 * turns these off again and deactivates the GameObject. Additional parts are attached through
 * AddAdditionalPart and stay listed until reset, which deactivates them, returns them to
 * REPoolsManager and empties the list. The serialized collider, renderer and death trigger arrays
 * are looped over directly, so a prefab must assign them, even if empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class REGroundBlock : MonoBehaviour, IPoolableObject
{
    [Header("General")]
    public int m_blockID;

    /// <summary>
    /// Copy of the position given to Activate; it is applied as a local position, so it equals the
    /// world position only when the parent adds no offset, rotation or scale.
    /// </summary>
    [NonSerialized]
    public Vector3 m_worldPosition;
    [NonSerialized]
    public float m_width;

    [Header("Rendering")]
    public Renderer[] m_renderers;
    public MeshFilter[] m_meshFilters;

    [Header("Additional parts")]
    public Transform[] m_renderersParent;

    /// <summary>
    /// Created on the first AddAdditionalPart, then cleared rather than nulled on reset, so the
    /// same list is reused.
    /// </summary>
    protected List<REAdditionalGroundBlockPart> m_additionalParts;

    [SerializeField]
    [Header("Physics")]
    protected Collider2D[] m_colliders;
    [SerializeField]
    protected Rigidbody2D m_rigidbody;

    [SerializeField]
    protected REDeathTrigger[] m_deathTriggers;

    /// <summary>
    /// Level block that spawned this one, set by Activate and kept through reset.
    /// </summary>
    private RELevelBlockInfo m_spawnerLevelBlock;

    protected void OnDestroyCommon()
    {
        if (m_colliders != null)
        {
            Array.Clear(m_colliders, 0, m_colliders.Length);
            m_colliders = null;
        }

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

        if (m_renderersParent != null)
        {
            Array.Clear(m_renderersParent, 0, m_renderersParent.Length);
            m_renderersParent = null;
        }

        m_rigidbody = null;

        if(m_additionalParts != null)
        {
            m_additionalParts.Clear();
            m_additionalParts = null;
        }

        if(m_deathTriggers != null)
        {
            Array.Clear(m_deathTriggers, 0, m_deathTriggers.Length);
            m_deathTriggers = null;
        }

        m_spawnerLevelBlock = null;
    }

    #region GAME_BEHAVIOUR

    void OnDestroy()
    {
        OnDestroyCommon();
    }
    #endregion // GAME_BEHAVIOUR

    #region MODEL

    /// <summary>
    /// Sleeps the rigidbody so it stops simulating while pooled. Each part gets OnBlockDeactivation
    /// before it is released, so its pooled effects and audio are handed back first.
    /// </summary>
    public virtual void ResetObject()
    {
        if (m_rigidbody != null)
        {
            m_rigidbody.Sleep();
        }

        for (int i = 0; i < m_renderers.Length; ++i)
        {
            m_renderers[i].enabled = false;
        }

        for (int i = 0; i < m_colliders.Length; ++i)
        {
            m_colliders[i].enabled = false;
        }

        if(m_additionalParts != null)
        {
            REPoolsManager poolsManager = REPoolsManager.Instance;

            for (int i = 0; i < m_additionalParts.Count; ++i)
            {
                m_additionalParts[i].OnBlockDeactivation();
                poolsManager.ReleaseGroundBlockPart(m_additionalParts[i]);
            }

            // Emptied after the loop rather than inside it, so indexes stay valid while parts are
            // released.
            m_additionalParts.Clear();
        }

        for (int i = 0; i < m_deathTriggers.Length; ++i)
        {
            m_deathTriggers[i].ResetObject();
        }

        gameObject.SetActive(false);
    }

    /// <summary>
    /// The GameObject is activated before the rigidbody is woken and colliders are enabled. Only
    /// parts added before this call receive OnBlockActivation; parts added later do not.
    /// </summary>
    public virtual void Activate(Vector3 worldPosition, float width, RELevelBlockInfo levelBlockInfo)
    {
        m_spawnerLevelBlock = levelBlockInfo;

        gameObject.SetActive(true);

        m_width = width;
        transform.localPosition = worldPosition;

        if (m_rigidbody != null)
        {
            m_rigidbody.WakeUp();
        }

        m_worldPosition = worldPosition;

        for (int i = 0; i < m_colliders.Length; ++i)
        {
            m_colliders[i].enabled = true;
        }

        if(m_additionalParts != null)
        {
            for (int i = 0; i < m_additionalParts.Count; ++i)
            {
                m_additionalParts[i].OnBlockActivation();
            }
        }

        for (int i = 0; i < m_deathTriggers.Length; ++i)
        {
            m_deathTriggers[i].Init();
        }
    }

    public void AddAdditionalPart(REAdditionalGroundBlockPart additionalPart)
    {
        if (m_additionalParts == null)
            m_additionalParts = new List<REAdditionalGroundBlockPart>();

        m_additionalParts.Add(additionalPart);
    }

    /// <summary>
    /// A null mesh filter at an index means the renderer at that index is treated as a
    /// SkinnedMeshRenderer, so both arrays must line up.
    /// </summary>
    public void SetMesh(int meshIdx, Mesh mesh)
    {
        if(m_meshFilters[meshIdx] != null)
        {
            m_meshFilters[meshIdx].sharedMesh = mesh;
        }
        else
        {
            (m_renderers[meshIdx] as SkinnedMeshRenderer).sharedMesh = mesh;
        }
    }

    public RELevelBlockInfo SpawnerLevelBlockInfo
    {
        get { return m_spawnerLevelBlock; }
    }
    #endregion // MODEL
}
