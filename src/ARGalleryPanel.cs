using UnityEngine;
using UnityCustom.Localization;

/// <summary>
/// Skin gallery: shows one demo character at a time, loaded by ARGameDemoManager, with its name,
/// its description and a choice button per skin it may wear.
/// </summary>
public class ARGalleryPanel : REPanel
{
	/// <summary>
	/// Skin 0 is the default look every demo character starts with.
	/// </summary>
	public enum SkinId
	{
		DEFAULT = 0
	}

	[SerializeField, Header("Gallery")]
	private Transform m_characterParent = null;
	[SerializeField]
	private Vector3 m_characterLocalPosition = Vector3.zero;
	[SerializeField]
	private Vector3 m_characterLocalEulerAngles = Vector3.zero;
	[SerializeField]
	private ARGalleryCharacterName m_characterName = null;
	[SerializeField]
	private LocalizedUIText m_characterDescription = null;

	[SerializeField, Header("Skins")]
	private ARSkinChoiceButton m_skinChoiceButtonPrefab = null;
	[SerializeField]
	private Transform m_skinChoiceButtonsParent = null;
	/// <summary>
	/// One icon per skin, skin 0 first.
	/// </summary>
	[SerializeField]
	private Sprite[] m_skinIcons = null;
	[SerializeField]
	private float m_skinChoiceButtonSize = 100f;

	private int m_characterID = 0;
	private ARDemoCharacter m_character = null;
	private ARSkinChoiceButton[] m_skinChoiceButtons = null;

	void OnDestroy()
	{
		OnDestroyCommon();

		m_characterParent = null;
		m_characterName = null;
		m_characterDescription = null;
		m_skinChoiceButtonPrefab = null;
		m_skinChoiceButtonsParent = null;
		m_skinIcons = null;
		m_character = null;
		m_skinChoiceButtons = null;
	}

	/// <summary>
	/// Creates a button for skin 0 and one for each skin the shop sells, named after the prefab and
	/// the skin; a sold skin's button shows once it is bought.
	/// </summary>
	public override void Init()
	{
		m_skinChoiceButtons = new ARSkinChoiceButton[(REShopManager.Instance as ARShopManager).GetUnlockableSkinsCnt() + 1];
		for (int i = 0; i < m_skinChoiceButtons.Length; i++)
		{
			m_skinChoiceButtons[i] = Instantiate(m_skinChoiceButtonPrefab);
			m_skinChoiceButtons[i].name = m_skinChoiceButtonPrefab.name + i;
			m_skinChoiceButtons[i].transform.SetParent(m_skinChoiceButtonsParent, false);
			m_skinChoiceButtons[i].Init((SkinId)i, m_skinIcons[i], OnSkinChoiceButtonClicked, m_skinChoiceButtonSize);
		}
		RefreshSkinChoiceButtons();

		base.Init();
	}

	/// <summary>
	/// The shown character is loaded anew each time the panel opens and leaves with it.
	/// </summary>
	protected override void OnDisplay(int displayType)
	{
		base.OnDisplay(displayType);
		LoadCharacter(m_characterID);
	}

	protected override void OnHide(int hideType, bool hideAtStart = false)
	{
		base.OnHide(hideType, hideAtStart);

		if (m_character != null)
		{
			m_character.ResetObject();
			m_character = null;
		}
	}

	/// <summary>
	/// Called by the next (1) and previous (-1) buttons; the characters loop.
	/// </summary>
	public void OnChangeCharacterClicked(int offset)
	{
		int count = (REResourcesManager.Instance as ARResourcesManager).m_demoCharactersInfos.GetResourcesCount();
		m_character.ResetObject();
		LoadCharacter((m_characterID + offset + count) % count);
		REUISoundsManager.Instance.PlayClickOkSound();
	}

	private void LoadCharacter(int characterID)
	{
		m_characterID = characterID;
		ARGameDemoManager.Instance.LoadCharacterForGallery(characterID, this);
	}

	/// <summary>
	/// A freshly loaded character is shown in its default skin; its name index is its character id.
	/// </summary>
	public void OnCharacterLoaded(ARDemoCharacter character)
	{
		m_character = character;
		character.InitForGallery(m_characterLocalPosition, m_characterParent, m_characterLocalEulerAngles, (int)SkinId.DEFAULT);
		// The loader resets the character, which turns its renderers off
		character.CharacterRenderers.Enable();
		m_characterName.DisplayName(character.m_characterID);
		m_characterDescription.RefreshText((int)ARTextsIDs.DESCANIMOYS_0 + character.m_characterID);
		SelectSkinChoiceButton((int)SkinId.DEFAULT);
	}

	private void OnSkinChoiceButtonClicked(ARSkinChoiceButton button)
	{
		m_character.TryChangeSkin((int)button.SkinId);
		SelectSkinChoiceButton((int)button.SkinId);
		REUISoundsManager.Instance.PlayClickOkSound();
	}

	private void SelectSkinChoiceButton(int skinId)
	{
		for (int i = m_skinChoiceButtons.Length - 1; i > -1; --i)
		{
			m_skinChoiceButtons[i].SetIsSelected((int)m_skinChoiceButtons[i].SkinId == skinId);
		}
	}

	/// <summary>
	/// Skin 0 is always offered; another skin once its SKINS family was bought.
	/// </summary>
	public void RefreshSkinChoiceButtons()
	{
		ARShopManager shopManager = REShopManager.Instance as ARShopManager;
		for (int i = m_skinChoiceButtons.Length - 1; i > 0; --i)
		{
			m_skinChoiceButtons[i].gameObject.SetActive(shopManager.IsSkinUncloked(i));
		}
	}
}
