using UnityEngine;

/// <summary>
/// A character the player leads; pooled by REPoolsManager in the slot of its character ID.
/// </summary>
public abstract class REIPlayableCharacter : MonoBehaviour, IPoolableObject
{
	/// <summary>
	/// Index of the character's factory, and of its pool slot.
	/// </summary>
	public int m_characterID;

	public abstract void ResetObject();

	/// <summary>
	/// Called as the character enters a new landscape.
	/// </summary>
	public abstract void ChangeLandscape(RELandscapeInfo newLandscape);
}
