using UnityEngine;

/// <summary>
/// AR samourai gameplay info.
/// </summary>
public class ARSamouraiGameplayInfo : ARILandscapeGameplayInfo
{
    public AnimationCurve m_obstaclesSpeedCurve;
    [Header("Samourai")]
	public float m_charactersScale = 2f;

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	void OnDestroy()
    {
        // After this, GetObstaclesAnimatorSpeed would throw, so it must not be called on a
        // destroyed instance.
        m_obstaclesSpeedCurve = null;
    }

    public override void PreloadResources()
    {
        base.PreloadResources();
    }

    /// <summary>
    /// Maps the characters' speed through the curve to the obstacle animator speed, so the curve
    /// must be set.
    /// </summary>
    public override float GetObstaclesAnimatorSpeed(float charactersSpeed)
    {
        return m_obstaclesSpeedCurve.Evaluate(charactersSpeed);
    }

}
