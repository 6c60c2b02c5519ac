using UnityEngine;

/// <summary>
/// The AR powers: reborn brings the group back once per cooldown; ravenous lowers the characters a group object needs,
/// its level values giving the reduction per GroupObjectCategory.
/// </summary>
public class ARPlayerPowersManager : REPlayerPowersManager
{
	/// <summary>
	/// Values of REPlayerPower.m_powerId.
	/// </summary>
	public enum PowerIDs
	{
		REBORN = 0,
		RAVENOUS = 1
	}

	private void OnDestroy()
	{
		OnDestroyCommon();
	}

	/// <summary>
	/// True when the reborn power is unlocked and out of cooldown; it then starts its cooldown again.
	/// </summary>
	public bool TryTriggerRebornPower()
	{
		REPlayerPower power;
		return m_idToPowerDictionnary.TryGetValue((int)PowerIDs.REBORN, out power) && power.TryTriggerPower();
	}

	/// <summary>
	/// 0 while the ravenous power is locked.
	/// </summary>
	public int GetRavenousPowerReduction(ARGroupTriggerableObject.GroupObjectCategory category)
	{
		REPlayerPower power;
		if (!m_idToPowerDictionnary.TryGetValue((int)PowerIDs.RAVENOUS, out power) || power.m_maxUnlockedLevel < 0)
		{
			return 0;
		}
		return Mathf.RoundToInt(power.GetPowerLevelInfo(power.m_maxUnlockedLevel).m_powerValues[(int)category]);
	}
}
