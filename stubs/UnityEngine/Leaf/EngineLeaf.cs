// Stand-in for the engine's per-frame update of animation, audio and particles.
namespace UnityEngine
{
	internal static class EngineLeaf
	{
		/// <summary>
		/// Moves the active, enabled animators, legacy animations, audio sources and particle systems on by one frame:
		/// audio and UnscaledTime animators by real time, the others by game time.
		/// </summary>
		internal static void Tick(float dt, float unscaledDt)
		{
			foreach (Object o in Object.FindObjectsOfType(typeof(Animator)))
			{
				Animator animator = (Animator)o;
				if (animator.isActiveAndEnabled)
					animator.Advance(animator.updateMode == AnimatorUpdateMode.UnscaledTime ? unscaledDt : dt);
			}
			foreach (Object o in Object.FindObjectsOfType(typeof(Animation)))
			{
				Animation animation = (Animation)o;
				if (animation.isActiveAndEnabled)
					animation.Advance(dt);
			}
			foreach (Object o in Object.FindObjectsOfType(typeof(AudioSource)))
			{
				AudioSource source = (AudioSource)o;
				if (source.isActiveAndEnabled)
					source.Advance(unscaledDt);
			}
			foreach (Object o in Object.FindObjectsOfType(typeof(ParticleSystem)))
				((ParticleSystem)o).Advance(dt);
		}
	}
}
