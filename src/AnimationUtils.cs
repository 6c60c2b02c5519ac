using UnityEngine;

/// <summary>
/// Helpers for legacy Animation components.
/// </summary>
public static class AnimationUtils
{
	/// <summary>
	/// Puts the state back on its first frame and holds it there (speed 0), so a pooled object
	/// shows its rest pose until the state is played again at normal speed.
	/// </summary>
	public static void ResetLegacyAnimation(Animation animation, string stateName)
	{
		AnimationState state = animation[stateName];
		state.normalizedTime = 0f;
		state.normalizedSpeed = 0f;
		animation.Play(stateName);
	}
}
