using UnityEngine;

/// <summary>
/// Base of the character physics; holds the callbacks the physics gives back to its character.
/// </summary>
public abstract class REICharacterPhysics : MonoBehaviour
{
	/// <summary>
	/// Called when a jump ends on the ground.
	/// </summary>
	public delegate void OnJumpEndDelegate();

	/// <summary>
	/// Called when the feet touch the ground without a jump in progress.
	/// </summary>
	public delegate void OnGroundCollidedDelegate();
}
