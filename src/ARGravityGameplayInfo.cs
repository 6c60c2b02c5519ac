using UnityEngine;

/// <summary>
/// A gravity gameplay info.
/// </summary>
public class ARGravityGameplayInfo : ARILandscapeGameplayInfo 
{
	/// <summary>
	/// Scale factor for gravity; 1 keeps it unchanged.
	/// </summary>
	public float m_gravityScale = 1f;
}
