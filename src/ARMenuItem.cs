/*
 * Base pooled menu entry holding a title, subtitle and icon. Returning it to the pool hides all
 * three, and subclasses call OnDestroyCommon from their own OnDestroy to drop these references.
 */
using UnityEngine;
using UnityCustom.Localization;
using UnityEngine.UI;

public class ARMenuItem : PoolableMonobehaviour
{
	public int m_itemId;
	[SerializeField] protected LocalizedUIText m_itemTitleText = null;
	[SerializeField] protected LocalizedUIText m_itemSubtitleText = null;
	[SerializeField] protected Image m_mainIcon = null;

	/////////////////////
	//MonoBehaviour
	void OnDestroy()
	{
		OnDestroyCommon();
	}
	
	protected virtual void OnDestroyCommon()
	{
		m_itemTitleText = null;
		m_itemSubtitleText = null;
		m_mainIcon = null;
	}
	
	/////////////////////
	//Poolables
	public override void ResetObject()
	{
		m_itemTitleText.Hide();
		m_itemSubtitleText.Hide();
		m_mainIcon.enabled = false;
	}
}
