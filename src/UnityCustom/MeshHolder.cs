/*
 * ScriptableObject asset that holds an array of meshes; OnDestroy clears each slot and drops the
 * array, and does nothing if it is already null.
 */
using UnityEngine;

namespace UnityCustom
{
	public class MeshHolder : ScriptableObject 
	{
		#region PUBLIC_ATTRIBUTES
		public Mesh[] m_linkedMeshes;
		#endregion
		
		#region METHODS
		private void OnDestroy()
		{
			if(m_linkedMeshes != null)
			{
				System.Array.Clear(m_linkedMeshes, 0, m_linkedMeshes.Length);
				m_linkedMeshes = null;
			}

		}
		#endregion
	}
}
