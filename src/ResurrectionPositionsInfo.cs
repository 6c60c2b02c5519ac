using System;
using UnityEngine;

/// <summary>
/// Serializable so positions can be set in the Unity inspector.
/// </summary>
[Serializable]
public struct ResurrectionPositionsInfo
{
	public Vector3 m_position;				// Position where resurrected player character will be relocated
	public bool m_invertedGravity;			// Inverted Gravity state applied on player character when resurrected
}
