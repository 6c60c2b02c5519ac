/*
 * Builds one icon for each player power that can be displayed in game and lays the icons out left
 * to right along horizontal anchors. Init does the work only once, guarded by a flag. Each icon is
 * tinted with the active colour or the inactive colour and reports later state changes through
 * OnIconStateChanged, which retints it. UpdateIcons needs Init to have run first, and it refreshes
 * only icons that have a cooldown.
 */
using UnityEngine;
using System;

public class ARPowerIconsManager : MonoBehaviour
{
	#region Inspector
	[SerializeField]
	private GameObject m_powerIconPrefab;
	/// <summary>
	/// x is the minimum and y the maximum vertical anchor for every icon; this is not a position.
	/// </summary>
	[SerializeField]
	private Vector2 m_iconAnchorY;
	[SerializeField]
	private float m_iconMaxAnchorWidth = 0.1f;
	[SerializeField]
	private float m_spaceBetweenIcons = 0.02f;
	[SerializeField]
	private Color m_activePowerColor = Color.white;
	[SerializeField]
	private Color m_inactivePowerColor;
	#endregion

	private ARPowerIcon[] m_icons;

	[NonSerialized]
	private bool m_wasInit;

	void OnDestroy()
	{
		m_powerIconPrefab = null;

		if (m_icons != null)
		{
			Array.Clear(m_icons, 0, m_icons.Length);
			m_icons = null;
		}
	}

	public void Init()
	{
		if (!m_wasInit)
		{
			m_wasInit = true;

			REPlayerPowersManager playerPowersManager = REPlayerPowersManager.Instance;
			int count = playerPowersManager.VisiblePowersCnt;
			REPlayerPower[] playerPowers = playerPowersManager.PlayerPowers;
			// The array is sized by the visible count and filled in order of displayable powers,
			// so the two counts have to agree.
			m_icons = new ARPowerIcon[count];

			// Instanciate and position visible powers
			int totalPowers = playerPowers.Length;
			int currentPowerCnt = 0;
			for (int i = 0; i < totalPowers; ++i)
			{
				if (playerPowers[i].CanBeDisplayedInGame())
				{
					GameObject iconObject = Instantiate(m_powerIconPrefab);
					RectTransform iconRT = iconObject.transform as RectTransform;

					// With the defaults, spacing 0.02 and width 0.1, the third icon (count 2)
					// spans anchors 0.24 to 0.34.
					float startPosition = currentPowerCnt * (m_spaceBetweenIcons + m_iconMaxAnchorWidth);

					iconRT.SetParent(transform, false);
					iconRT.anchorMin = new Vector2(startPosition, m_iconAnchorY.x);
					iconRT.anchorMax = new Vector2(startPosition + m_iconMaxAnchorWidth, m_iconAnchorY.y);
					iconRT.anchoredPosition = Vector2.zero;

					ARPowerIcon icon = iconObject.GetComponent<ARPowerIcon>();
					m_icons[currentPowerCnt] = icon;
					icon.Init(playerPowers[i], OnIconStateChanged);

					// A power without a cooldown is always tinted as active.
					if (icon.IsActive || !icon.HasCooldown)
					{
						icon.SetColor(m_activePowerColor);
					}
					else
					{
						icon.SetColor(m_inactivePowerColor);
					}

					++currentPowerCnt;
				}
			}
		}
	}

	public void UpdateIcons()
	{
		for (int i = m_icons.Length - 1; i > -1; --i)
		{
			if (m_icons[i].HasCooldown)
			{
				m_icons[i].UpdateIcon();
			}
		}
	}

	/// <summary>
	/// Reapplies the anchor layout from Init, using array order as the slot number.
	/// </summary>
	private void PositionIcons()
	{
		int size = m_icons.Length;

		for (int i = 0; i < size; ++i)
		{
			RectTransform iconRT = m_icons[i].transform as RectTransform;

			float startPosition = i * (m_spaceBetweenIcons + m_iconMaxAnchorWidth);

			iconRT.anchorMin = new Vector2(startPosition, m_iconAnchorY.x);
			iconRT.anchorMax = new Vector2(startPosition + m_iconMaxAnchorWidth, m_iconAnchorY.y);
			iconRT.anchoredPosition = Vector2.zero;
		}
	}

	/// <summary>
	/// Callback that icons receive in Init; it only picks the tint.
	/// </summary>
	public void OnIconStateChanged(ARPowerIcon icon, bool isActive)
	{
		if (isActive)
		{
			icon.SetColor(m_activePowerColor);
		}
		else
		{
			icon.SetColor(m_inactivePowerColor);
		}
	}
}
