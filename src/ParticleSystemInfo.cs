using System;
using UnityEngine;

/// <summary>
/// Pooled FX placed relative to its owner: particleSystemId picks the FX pool (-1 for none), and
/// m_particleSystem holds the instance taken from it while it plays.
/// </summary>
[Serializable]
public struct ParticleSystemInfo
{
	public int particleSystemId;
	public Vector3 position;
	public Vector3 rotation;

	[NonSerialized]
	public ParticleSystem m_particleSystem;
}
