/*
 * ScriptableObject asset that holds an array of sprites; when it is destroyed, OnDestroy clears
 * each slot and drops the array.
 */
using UnityEngine;

public class SpriteResourceHolder : ScriptableObject 
{
	#region PUBLIC_ATTRIBUTES
	public Sprite[] m_linkedSprites;
	#endregion
	
	#region METHODS
	private void OnDestroy()
	{
		if(m_linkedSprites != null)
		{
			System.Array.Clear(m_linkedSprites, 0, m_linkedSprites.Length);
			m_linkedSprites = null;
		}
	}
	#endregion
}
