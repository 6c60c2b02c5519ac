/*
 * Pooled category block of a stats panel. Init parents it, orders it among its siblings, and takes
 * its color and title from the category. Init also disables the grid layout while items are
 * created. The caller must call OnItemsCreationEnd after adding items under ItemsParent to turn
 * the grid back on.
 */
using UnityEngine;
using UnityCustom.Localization;
using UnityEngine.UI;

public class ARStatsMenuCategory : PoolableMonobehaviour 
{
	[SerializeField] private Image m_backgroundImage = null;
	[SerializeField] private LocalizedUIText m_text = null;
	[SerializeField] private RectTransform m_itemsParent = null;
	[System.NonSerialized] private bool m_wasInit = false;
	[SerializeField] private GridLayoutGroup m_gridLayout;

	[System.NonSerialized] public ARStatsPanel.StatsCategory m_category;

	void OnDestroy()
	{
		m_text = null;
		m_itemsParent = null;
		m_category = null;
	}

	public void Init(RectTransform parent, int insertionIdx, ARStatsPanel.StatsCategory category)
	{
		m_category = category;
		transform.SetParent(parent, false);

		// int.MaxValue means append after all siblings; any other value is used directly as the
		// sibling index.
		if(insertionIdx == int.MaxValue)
		{
			transform.SetAsLastSibling();
		}
		else
		{
			transform.SetSiblingIndex(insertionIdx);
		}

		m_backgroundImage.color = m_category.m_backgroundColor;
		m_text.RefreshText(m_category.m_textId);

		// Cell width is set only on the first Init, to half of the parent's width. A reused
		// instance keeps that width even if a later parent is wider or narrower.
		if(!m_wasInit)
		{
			m_wasInit = true;
			Vector2 cellSize = m_gridLayout.cellSize;

			cellSize.x = parent.rect.width * .5f;
			m_gridLayout.cellSize = cellSize;
		}

		OnItemsCreationBegin();
	}

	public void OnItemsCreationBegin()
	{
		m_gridLayout.enabled = false;
	}

	public void OnItemsCreationEnd()
	{
		m_gridLayout.enabled = true;
	}

	public override void ResetObject()
	{
		m_text.Hide();
	}

	
	public RectTransform ItemsParent
	{
		get{ return m_itemsParent;}
	}
}
