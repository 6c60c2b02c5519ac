/*
 * Turns a growing difficulty coefficient into an integer difficulty level, using a designer curve
 * between a starting and a maximum level. Init must run first to reset the level and the throttle
 * state. UpdateDifficulty only recomputes once the coefficient has grown by a minimum step, and
 * then raises the static OnDifficultyChanged event, which other managers, such as the scroll speed
 * manager, listen to.
 */
using UnityEngine;

public class REDifficultyManager : Singleton<REDifficultyManager>
{
    public delegate void OnDifficultyChangedDelegate(int newDifficulty, int maxDifficulty, float difficultyMultiplier);
    public static event OnDifficultyChangedDelegate OnDifficultyChanged;

    [SerializeField]
    int m_startingDifficulty;

    [SerializeField]
    int m_maxDifficulty = 100;

    [SerializeField]
    AnimationCurve m_difficultyCurve;

    [SerializeField]
    float m_maxDifficultyCoef = 5000;

    [SerializeField]
    float m_minCoefToUpdate = 3f;

    [SerializeField]
    float m_difficultyCoefMultiplier = 1f;

    float m_lastDifficultyCoef;
    int m_currentDifficulty;

    public int CurrentDifficulty
    {
        get
        {
            return m_currentDifficulty;
        }
    }

    public int MaxDifficulty
    {
        get
        {
            return m_maxDifficulty;
        }
    }

    private void OnDestroy()
    {
        m_difficultyCurve = null;
        // Clearing the static event drops every subscriber, not only this object's handlers.
        OnDifficultyChanged = null;
    }

    public void Init()
    {
        if (s_instance == null)
        {
            s_instance = this;
        }

        m_currentDifficulty = m_startingDifficulty;
        // Starting one step below zero lets the first call with a coefficient of 0 pass the
        // throttle: 0 - (-3) = 3, which is not below 3.
        m_lastDifficultyCoef = -m_minCoefToUpdate;
    }

    public bool UpdateDifficulty(float difficultyCoef, float difficultyMultiplier = 1f)
    {
        // Smaller increases and decreases are ignored, and the call returns false without raising
        // the event.
        if (difficultyCoef - m_lastDifficultyCoef < m_minCoefToUpdate)
        {
            return false;
        }

        // With start 0, max 100, coefficient 2500, multiplier 1 and max coefficient 5000, the
        // curve is evaluated at 0.5. If the curve returns 0.5, the level is round(0.5 * 100 + 0) *
        // 1 = 50.
        m_currentDifficulty = Mathf.RoundToInt( (m_difficultyCurve.Evaluate( difficultyCoef * m_difficultyCoefMultiplier / m_maxDifficultyCoef ) * ( m_maxDifficulty - m_startingDifficulty ) + m_startingDifficulty) * difficultyMultiplier );

        m_lastDifficultyCoef = difficultyCoef;

        if (OnDifficultyChanged != null)
        {
            OnDifficultyChanged(m_currentDifficulty, m_maxDifficulty, difficultyMultiplier);
        }

        return true;
    }

    public float GetDifficultyPercent()
    {
        // Gives 0 at the starting level and 1 at the maximum level; a difficultyMultiplier above 1
        // can push the result past 1.
        return (float)(m_currentDifficulty - m_startingDifficulty) / (float)(m_maxDifficulty - m_startingDifficulty);
    }
}
