using UnityEngine;

/// <summary>
/// AR implementation of a <see cref="REDeathTrigger"/>.
/// </summary>
public class ARDeathTrigger2D : REDeathTrigger
{
    /// <summary>
    /// Death type associated with the current death trigger.
    /// </summary>
    public ARCharactersManager.DeathTypes m_triggerType;

    /// <summary>
    /// Called when the death trigger is initialized.
    /// </summary>
    public override void Init()
    {
        // The cast yields null if the level builder is not an ARLevelBuilder, and the next access
        // would then throw.
        ARLevelBuilder arLevelBuilder = Singleton<RELevelBuilder>.Instance as ARLevelBuilder;

        // Only waterfall deaths get an effect id; -1 means no effect is played on entry.
        if (m_triggerType == ARCharactersManager.DeathTypes.WATERFALL)
        {
            m_lastFxID = arLevelBuilder.GetCurrentWaterfallDeathFxID();
        }
        else
        {
            m_lastFxID = -1;
        }
    }

    /// <summary>
    /// Called when the collider enters this trigger.
    /// </summary>
    /// <param name="other">Collider that entered this trigger.</param>
    private void OnTriggerEnter2D(Collider2D other)
    {
        ARPlayableCharacter character = ARPlayableCharacter.GetCharacterFromCollider(other);

        // The alive check stops a dying character from triggering effects and a kill twice.
        if (character != null && character.m_isAlive)
        {
            if (m_lastFxID > -1)
            {
                REPoolsManager poolsManager = Singleton<REPoolsManager>.Instance;

                // The list is fetched from the pool once and then reused for later deaths.
                if (m_deathParticles == null)
                {
                    m_deathParticles = poolsManager.GetParticleSystemList();
                }

                ParticleSystem fx = poolsManager.GetFX(m_lastFxID);
                m_deathParticles.Add(fx);

                // The effect is placed in local space at the character plus the offset, so both
                // are assumed to share a parent frame.
                fx.transform.localPosition = character.transform.localPosition + m_fxPositionOffset;

                fx.Play();
            }

            // A null validation callback means every entry is allowed to kill.
            if (m_deathValidation == null || m_deathValidation(character))
            {
                // The death callback runs only when the game manager accepts the kill.
                if (Singleton<REIInGameManager>.Instance.TryKillCharacter(this, character, (int)m_triggerType))
                {
                    if (m_onCharacterDeath != null)
                    {
                        m_onCharacterDeath(character);
                    }
                }
            }
        }
    }
}
