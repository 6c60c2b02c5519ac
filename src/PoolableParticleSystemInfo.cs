using System;
using UnityEngine;

/// <summary>
/// Ground block part FX slot: when m_useFx is set, a pooled REPoolableFX is placed at position and
/// rotation, local to the part, and held in m_particleSystem until the part is deactivated.
/// </summary>
[Serializable]
public struct PoolableParticleSystemInfo
{
	public bool m_useFx;
	public Vector3 position;
	public Vector3 rotation;

	[NonSerialized]
	public REPoolableFX m_particleSystem;
}
