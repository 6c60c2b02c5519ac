using System;
using UnityEngine;

/// <summary>
/// Local position and euler rotation of a placement that keeps its own scale.
/// </summary>
[Serializable]
public struct UnscaledTransformInfo
{
	public Vector3 position;
	public Vector3 rotation;
}
