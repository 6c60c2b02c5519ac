/*
 * A toggle button for one gallery skin. Init stores the skin ID, sets the icon sprite, sizes the
 * layout element as a square and routes the toggle's click to a callback that receives this
 * button. Selection is shown through the toggle's state: 0 when selected, 1 when not.
 */
using UnityEngine;
using UnityEngine.UI;

public class ARSkinChoiceButton : MonoBehaviour
{
	#region Events
	public delegate void OnSkinChoiceButtonClickedDelegate(ARSkinChoiceButton button);
	#endregion

	#region Inspector

	[SerializeField]
	private ARGalleryPanel.SkinId m_skinId;

	[SerializeField]
	private CustomToggleButton m_button;
	[SerializeField]
	private LayoutElement m_layoutElement;
	#endregion

	private OnSkinChoiceButtonClickedDelegate m_onClickDelegate;

	#region MonoBehaviour Callbacks
	void OnDestroy()
	{
		m_button = null;
		m_layoutElement = null;
		m_onClickDelegate = null;
	}
	#endregion

	public void Init(ARGalleryPanel.SkinId skinID, Sprite iconSprite, OnSkinChoiceButtonClickedDelegate onClick, float buttonSize)
	{
		m_skinId = skinID;
		m_button.image.sprite = iconSprite;
		m_onClickDelegate = onClick;
		m_button.AddListener(OnSkinButtonClick);
		m_layoutElement.minWidth = buttonSize;
		m_layoutElement.minHeight = buttonSize;
		m_layoutElement.preferredWidth = buttonSize;
		m_layoutElement.preferredHeight = buttonSize;
	}

	/// <summary>
	/// The state and button arguments are ignored; only the stored callback runs, and only if one
	/// was given.
	/// </summary>
	public void OnSkinButtonClick(int state, CustomToggleButton button)
	{
		if (m_onClickDelegate != null)
		{
			m_onClickDelegate(this);
		}
	}

	public ARGalleryPanel.SkinId SkinId
	{
		get
		{
			return m_skinId;
		}
	}

	/// <summary>
	/// State 0 is used for the selected look and state 1 for the unselected one.
	/// </summary>
	public void SetIsSelected(bool isSelected)
	{
		if (isSelected)
		{
			m_button.SetState(0);
		}
		else
		{
			m_button.SetState(1);
		}
	}
}
