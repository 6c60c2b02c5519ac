using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// In-game icon of one power: its picture and value, and its state, active when the power's cooldown is over.
/// </summary>
public class ARPowerIcon : MonoBehaviour
{
	[SerializeField]
	private Image m_iconImage;
	[SerializeField]
	private Text m_valueText;

	private REPlayerPower m_power;
	private Action<ARPowerIcon, bool> m_onStateChanged;
	private bool m_isActive;

	private void OnDestroy()
	{
		m_iconImage = null;
		m_valueText = null;
		m_power = null;
		m_onStateChanged = null;
	}

	public void Init(REPlayerPower power, Action<ARPowerIcon, bool> onStateChanged)
	{
		m_power = power;
		m_onStateChanged = onStateChanged;
		m_iconImage.sprite = (Singleton<REResourcesManager>.Instance.m_uiItemsFactoryCenter as ARUiItemsFactoryCenter).GetSprite(power.GetIconId());
		m_valueText.text = power.GetImageSubtitleText();
		m_valueText.color = power.m_imageTextColor;
		m_isActive = power.GetCoolDownPercent() >= 1f;
	}

	public bool IsActive { get { return m_isActive; } }

	public bool HasCooldown { get { return m_power.m_currentCooldownDuration > 0f; } }

	public void SetColor(Color color)
	{
		m_iconImage.color = color;
	}

	/// <summary>
	/// Tells the state changes to the callback given in Init.
	/// </summary>
	public void UpdateIcon()
	{
		bool isActive = m_power.GetCoolDownPercent() >= 1f;
		if (isActive != m_isActive)
		{
			m_isActive = isActive;
			m_onStateChanged(this, isActive);
		}
	}
}
