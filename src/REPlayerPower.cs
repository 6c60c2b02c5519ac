using UnityEngine;
using System.Text;
using UnityCustom.Localization;

// This script correspond to a power owned by player.
// a power has several levels with various values.
// Has cooldown, active status can be check to trigger effect.
public class REPlayerPower : ScriptableObject {
	/// <summary>
	/// The type of the value.
	/// </summary>
	public enum ValueType {
		NUMBER,
		DISTANCE,
		TIME,
		PERCENT,
		TONS,
		ADDITION,
		MULTIPLICATION,
		SUBSTRACTION
	}
	
	
	[System.Serializable]
	public struct PowerLevelInfo {
		// State (runtime value).
		[System.NonSerialized] public bool m_isUnlocked;

		// Base setup.
		public int m_shopItemId;


		// Values.
		public float[] m_powerValues;

		// Cool down.
		public float m_cooldownDuration;

		// Image displayin in game with value
		public int m_iconId;
		public float m_valueToDisplay;
	}
	
	
	public Color m_imageTextColor;
	[SerializeField] ValueType m_imageTextValueType;
	
	// Informations relative to each level.
	[SerializeField] PowerLevelInfo[] m_powerLevelsInfo;
	
	// The id that will be use inside the game engine with different values.
	public int m_powerId;
			
	// Id of the shop family to determine if unlocked.
	public int m_shopItemFamilyId;
	
	// Gives power at start of game or after.
	public bool m_startActive;

	// Runtime value.
	[System.NonSerialized] public float m_lastActivationTime;
	/// <summary>
	/// -1 means no level unlocked; such a power never triggers and has no icon.
	/// </summary>
	[System.NonSerialized] public int m_maxUnlockedLevel = -1;
	public bool m_displayInGame = true;
	[System.NonSerialized] public float m_currentCooldownDuration = -1f;

	private void OnDestroy() {
		m_powerLevelsInfo = null;
	}



	/* Common */

	public void Init(int maxUnlockedLevel) {
		m_maxUnlockedLevel = maxUnlockedLevel;
			
		// Start cooldown.
		if (m_maxUnlockedLevel > -1) {
			m_currentCooldownDuration = m_powerLevelsInfo[m_maxUnlockedLevel].m_cooldownDuration;

			if (!m_startActive) {
				// Without start-active the power must wait a whole cooldown from Init.
				m_lastActivationTime = Time.time;
			} else {
				// Placing the last activation a full cooldown in the past makes the first trigger
				// succeed at once.
				m_lastActivationTime = - m_currentCooldownDuration;
			}
		}
	}

	public void ResetPowerCooldown() {
		// Start cooldown.
		if (m_maxUnlockedLevel > -1) {
			m_currentCooldownDuration = m_powerLevelsInfo[m_maxUnlockedLevel].m_cooldownDuration;
			
			if (!m_startActive) {
				m_lastActivationTime = Time.time;
			} else {
				m_lastActivationTime = - m_currentCooldownDuration;
			}
		}
	}

	/// <summary>
	/// Tries to trigger the power.
	/// </summary>
	/// <returns><c>true</c>, if trigger power was tryed, <c>false</c> otherwise.</returns>
	public bool TryTriggerPower() {
		// Check if upgraded.
		if(m_maxUnlockedLevel < 0) {
			return false;
		}

		// Check cooldown.
		if(Time.time - m_lastActivationTime >= m_currentCooldownDuration) {
			m_lastActivationTime = Time.time;
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Gets the cool down percent.
	/// </summary>
	/// <returns>The cool down percent.</returns>
	public float GetCoolDownPercent() {
		// Not clamped: values above 1 mean ready, and a zero cooldown divides by zero.
		return (Time.time - m_lastActivationTime) / m_currentCooldownDuration;
	}

	public bool CanBeDisplayedInGame() {
		return m_maxUnlockedLevel > -1 && m_displayInGame;
	}

	public PowerLevelInfo GetPowerLevelInfo(int idx) {
		return m_powerLevelsInfo[idx];
	}

	public int GetIconId() {
		if(m_maxUnlockedLevel > -1) {
			return m_powerLevelsInfo[m_maxUnlockedLevel].m_iconId;
		}

		return -1;
	}


	public string GetImageSubtitleText() {
		LocalizationManager localizationManager = LocalizationManager.Instance;
		// The builder comes shared from REGameManager; this method does not clear it.
		StringBuilder stringBuilder = REGameManager.GetStringBuilder();

		// Callers must check an unlocked level first, as -1 indexes out of range.
		PowerLevelInfo level = m_powerLevelsInfo[m_maxUnlockedLevel];
		
		float textValue = level.m_valueToDisplay;
		
		// Format to string.
		switch(m_imageTextValueType) {
		case ValueType.NUMBER:
			stringBuilder.Append(textValue);
			break;
		case ValueType.TIME:
			localizationManager.FormatSeconds(Mathf.RoundToInt(textValue), stringBuilder);
			break;
		case ValueType.PERCENT:
			stringBuilder.Append(textValue);
			stringBuilder.Append('%');
			break;
		case ValueType.ADDITION:
			stringBuilder.Append('+');
			stringBuilder.Append(textValue);
			break;
		case ValueType.MULTIPLICATION:
			stringBuilder.Append('x');
			stringBuilder.Append(textValue);
			break;
		case ValueType.SUBSTRACTION:
			stringBuilder.Append('-');
			stringBuilder.Append(textValue);
			break;
		case ValueType.TONS:
			stringBuilder.Append(textValue);
			stringBuilder.Append('t');
			break;
		default:
			stringBuilder.Append(textValue);
			break;
		}

		return stringBuilder.ToString();
	}
}
