using UnityEngine;

/// <summary>
/// Skin gallery: shows a demo character loaded by ARGameDemoManager, with its name.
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

	void OnDestroy()
	{
		OnDestroyCommon();

		m_characterParent = null;
		m_characterName = null;
	}

	/// <summary>
	/// A freshly loaded character is shown in its default skin; its name index is its character id.
	/// </summary>
	public void OnCharacterLoaded(ARDemoCharacter character)
	{
		character.InitForGallery(m_characterLocalPosition, m_characterParent, m_characterLocalEulerAngles, (int)SkinId.DEFAULT);
		m_characterName.DisplayName(character.m_characterID);
	}
}
