/*
 * Collects an AR collectible once and later resets it for reuse. TryToCollect hides the renderers,
 * disables the detector, plays two pooled collection effects, notifies the in-game manager and the
 * collectible path, returns the shadow to its pool and plays a collect sound. ResetObject undoes
 * this: it returns both effects to the pool, empties their slots, hides the renderers, disables
 * the detector, releases any remaining shadow and deactivates the game object. The two methods
 * share m_collectedFXs and m_shadow, and each nulls what it has released so the other does not
 * release it again.
 */
using System;
using UnityEngine;

/// <summary>
/// Specific implementation of <see cref="RECollectible"/> designed for the AR system.
/// </summary>
public class ARCollectible : RECollectible
{
    /// <summary>
    /// The Different types of collection FX available.
    /// </summary>
    public enum FXType
    {
        COLLECTOR_AND_LOCAL = 0
    }

    /// <summary>
    /// The collectible's method of collection FX.
    /// </summary>
    public FXType m_fxType;

    /// <summary>
    /// This function is called when the collectible has been collected by the player.
    /// </summary>
    public override void TryToCollect()
    {
        // The flag makes repeated calls do nothing, so the effects, notifications and sound fire
        // only on the first collection.
        if (!m_wasCollected)
        {
            m_wasCollected = true;

            if (m_renderers != null)
            {
                for (int i = 0, iMax = m_renderers.Length; i < iMax; ++i)
                {
                    m_renderers[i].enabled = false;
                }
            }

            m_collectibleDetector.Disable();

            switch (m_fxType)
            {
                case FXType.COLLECTOR_AND_LOCAL:

                    if (m_collectedFXs == null)
                    {
                        // The array is allocated on first use and then kept, so a pooled
                        // collectible reuses it. Slot 0 holds the first effect and slot 1 the one
                        // placed at the spawn position.
                        m_collectedFXs = new ParticleSystem[2];
                    }

                    // This effect is given no position here, so it plays wherever the pool leaves
                    // it.
                    m_collectedFXs[0] = Singleton<REPoolsManager>.Instance.GetFX(m_fxID);

                    if (m_collectedFXs[0] != null)
                    {
                        m_collectedFXs[0].Play();
                    }

                    m_collectedFXs[1] = Singleton<REPoolsManager>.Instance.GetFX(m_fxID);

                    if (m_collectedFXs[1] != null)
                    {
                        // The local position is relative to the effect's parent, if it has one.
                        m_collectedFXs[1].transform.localPosition = m_spawnPosition;
                        m_collectedFXs[1].Play();
                    }

                    break;
            }

            Singleton<REIInGameManager>.Instance.OnCollectibleCollected(this);

            if (m_collectiblePath != null)
            {
                m_collectiblePath.OnCollectibleCollected();
            }

            if (m_shadow != null)
            {
                Singleton<REPoolsManager>.Instance.ReleaseSimpleShadow(m_shadowID, m_shadow);
                // Nulling the reference keeps ResetObject from releasing the same shadow a second
                // time.
                m_shadow = null;
            }

            REAmbiantSoundsManager.Instance.PlayRandomCollectibleSound();
        }
    }

    /// <summary>
    /// Reset the collectible.
    /// </summary>
    public override void ResetObject()
    {
        int i, iMax;

        if (m_collectedFXs != null)
        {
            switch (m_fxType)
            {
                case FXType.COLLECTOR_AND_LOCAL:

                    // A slot can be null when the pool returned no effect during collection.
                    if (m_collectedFXs[0] != null)
                    {
                        Singleton<REPoolsManager>.Instance.ReleaseFX(m_fxID, m_collectedFXs[0]);
                        m_collectedFXs[0].transform.parent = null;
                    }

                    if (m_collectedFXs[1] != null)
                    {
                        Singleton<REPoolsManager>.Instance.ReleaseFX(m_fxID, m_collectedFXs[1]);
                    }

                    break;
            }

            // Emptying the slots means a later reset without a new collection releases nothing
            // twice.
            Array.Clear(m_collectedFXs, 0, m_collectedFXs.Length);
        }

        if (m_renderers != null)
        {
            for (i = 0, iMax = m_renderers.Length; i < iMax; ++i)
            {
                m_renderers[i].enabled = false;
            }
        }

        m_collectibleDetector.Disable();

        if (m_shadow != null)
        {
            Singleton<REPoolsManager>.Instance.ReleaseSimpleShadow(m_shadowID, m_shadow);
            m_shadow = null;
        }

        // Deactivation comes last, after every pooled resource has been returned.
        gameObject.SetActive(false);
    }
}
