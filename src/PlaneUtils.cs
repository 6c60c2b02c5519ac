/*
 * Removes a vector's component along a plane normal; with a unit-length normal, the result lies in
 * the plane.
 */
using UnityEngine;

public class PlaneUtils
{
	public static Vector3 ProjectDirectionVectorOnPlane (Vector3 normal, Vector3 vector)
	{
		return vector - Vector3.Dot(vector, normal) * normal;
	}
}
