/*
 * Computes the current scroll speed from the difficulty level. While enabled, it listens to the
 * difficulty manager's static change event and maps each new level through a speed curve between a
 * starting speed and a maximum speed. Init resets the speed to the starting value.
 */
using UnityEngine;

public class REScrollSpeedManager : Singleton<REScrollSpeedManager>
{
    [SerializeField]
    AnimationCurve m_speedCurve;

    float m_currentSpeed;

    public float m_startingSpeed = 12f;

    public float m_maxSpeed = 50f;

    public float CurrentSpeed
    {
        get
        {
            return m_currentSpeed;
        }
    }

    public void OnDisable()
    {
        // Unsubscribing while disabled stops a disabled manager from changing speed, and removes
        // the static event's reference to this object.
        REDifficultyManager.OnDifficultyChanged -= OnDifficultyChanged;
    }

    public void OnEnable()
    {
        REDifficultyManager.OnDifficultyChanged += OnDifficultyChanged;
    }

    private void OnDestroy()
    {
        m_speedCurve = null;
    }

    public void Init()
    {
        if (s_instance == null)
        {
            s_instance = this;
        }

        m_currentSpeed = m_startingSpeed;
    }

    public void OnDifficultyChanged(int newDifficulty, int maxDifficulty, float difficultyMultiplier)
    {
        // The float cast avoids integer division: 50 / 100 gives 0.5 rather than 0.
        float elapsedDifficultyCoef = ((float)newDifficulty) / maxDifficulty;

        // With start 12, max 50, a curve value of 0.5 and multiplier 1: 0.5 * 38 + 12 = 31.
        m_currentSpeed = (m_speedCurve.Evaluate(elapsedDifficultyCoef) * (m_maxSpeed - m_startingSpeed) + m_startingSpeed) * difficultyMultiplier;
    }

    public float GetSpeedPercent(float speed)
    {
        // Inverse of the speed mapping: 31 gives (31 - 12) / 38 = 0.5.
        return (speed - m_startingSpeed) / (m_maxSpeed - m_startingSpeed);
    }
}
