using System;
using UnityEngine;

/// <summary>
/// Accelerator/Decelerator for the AR mode. It literally changes the current speed of the player's character
/// depending on its specified speed coefficient.
/// </summary>
public class ARAccelerator : MonoBehaviour, IPoolableObject
{
    /// <summary>
    /// This accelerator's identifier.
    /// </summary>
    public int m_acceleratorID;

    /// <summary>
    /// The speed's coefficient, which represents the ratio between the accelerator's speed
    /// and the level scrolling speed. It's used to speed up or slowdown the character.
    /// </summary>
    public float m_speedCoef;

    [NonSerialized]
    public Vector3 m_spawnPosition;

    [NonSerialized]
    public float m_speed = 1.0f;

    /// <summary>
    /// The physical circle collider; the detection trigger is looked up separately on this object.
    /// </summary>
    [SerializeField]
    private Collider2D m_collider;

    private float m_visualSpeed;
    [SerializeField]
    private float m_visualRotationSpeedCoef = 50.0f;
    [SerializeField]
    private float m_currentRadius = -1.0f;

    private Collider2D m_detectionTrigger;

    [SerializeField]
    private Renderer[] m_renderers;
    private Transform[] m_renderersTransform;

    /// <summary>
    /// Called when this object is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        m_collider = null;
        m_detectionTrigger = null;

        if (m_renderers != null)
        {
            Array.Clear(m_renderers, 0, m_renderers.Length);
            m_renderers = null;
        }

        if (m_renderersTransform != null)
        {
            Array.Clear(m_renderersTransform, 0, m_renderersTransform.Length);
            m_renderersTransform = null;
        }
    }

    /// <summary>
    /// Initialize this accelerator.
    /// </summary>
    /// <param name="spawnPosition">Spawning position.</param>
    /// <param name="speed">Base speed.</param>
    /// <param name="speedCoef">Speed's coefficient.</param>
    public void Init(Vector3 spawnPosition, float speed, float speedCoef)
    {
        if (m_detectionTrigger == null)
        {
            m_detectionTrigger = GetComponent<Collider2D>();
        }

        m_speedCoef = speedCoef;

        if (m_renderersTransform == null)
        {
            // Renderer transforms are cached on first Init, so the serialized renderer list must
            // not change afterwards.
            m_renderersTransform = new Transform[m_renderers.Length];
            for (int i = 0, iMax = m_renderersTransform.Length; i < iMax; ++i)
            {
                m_renderersTransform[i] = m_renderers[i].transform;
            }
        }

        if (m_currentRadius < 0.0f)
        {
            // Assumes m_collider is a CircleCollider2D, otherwise the cast yields null and this
            // line throws.
            m_currentRadius = (m_collider as CircleCollider2D).radius;
        }

        m_spawnPosition = spawnPosition;

        transform.localPosition = m_spawnPosition;

        // Example: speed 10 with coef -0.5 gives -5, and a negative speed makes the character
        // slower.
        m_speed = speed * m_speedCoef;

        // Angular speed is linear speed over radius, scaled by the coefficient. Example: -5 * 50 /
        // 0.5 gives -500 degrees per second.
        m_visualSpeed = (m_speed * m_visualRotationSpeedCoef) / m_currentRadius;

        m_detectionTrigger.enabled = true;
        m_collider.enabled = true;

        for (int i = 0, iMax = m_renderers.Length; i < iMax; ++i)
        {
            m_renderers[i].enabled = true;
        }
    }

    /// <summary>
    /// Reset the object.
    /// </summary>
    public void ResetObject()
    {
        if (m_detectionTrigger == null)
        {
            m_detectionTrigger = GetComponent<Collider2D>();
        }

        // Pooled accelerators stay active but stop colliding and rendering until Init runs again.
        m_detectionTrigger.enabled = false;
        m_collider.enabled = false;

        for (int i = 0, iMax = m_renderers.Length; i < iMax; ++i)
        {
            m_renderers[i].enabled = false;
        }
    }

    /// <summary>
    /// Updates rotation of visual objects.
    /// </summary>
    /// <param name="deltaTime">Delta time between this and the previous frame.</param>
    public void UpdateAccelerator(float deltaTime)
    {
        for (int i = 0, iMax = m_renderersTransform.Length; i < iMax; ++i)
        {
            // Vector3.back spins the visual clockwise when viewed along +z; a negative speed
            // reverses it.
            m_renderersTransform[i].Rotate(Vector3.back * m_visualSpeed * deltaTime);
        }
    }

    /// <summary>
    /// Called when a collider enter this accelerator's trigger.
    /// </summary>
    /// <param name="other">Collider that entered the trigger.</param>
    private void OnTriggerEnter2D(Collider2D other)
    {
        ARPlayableCharacter character = ARPlayableCharacter.GetCharacterFromCollider(other);

        if (character != null)
        {
            // The character takes this accelerator's speed while inside; exiting sets 0, not a
            // previous value, even when pads overlap.
            character.m_acceleratorSpeed = m_speed;
        }
    }

    /// <summary>
    /// Called when a collider exit this accelerator's trigger.
    /// </summary>
    /// <param name="other">Collider that exited the trigger.</param>
    private void OnTriggerExit2D(Collider2D other)
    {
        ARPlayableCharacter character = ARPlayableCharacter.GetCharacterFromCollider(other);

        if (character != null)
        {
            character.m_acceleratorSpeed = 0;
        }
    }
}
