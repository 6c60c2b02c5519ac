/*
 * Loads every player power from the shop's purchase data and makes it findable by power id. Init
 * passes each power the purchase status of its shop family as its highest unlocked level, counts
 * the powers that can be shown in game, and fills the id dictionary. Init must run before
 * VisiblePowersCnt or the dictionary are used.
 */
using UnityEngine;
using System.Collections.Generic;

public class REPlayerPowersManager : Singleton<REPlayerPowersManager> {
	/* Variables */
	[SerializeField] protected REPlayerPower[] m_playerPowers;
		
	/// <summary>
	/// Number of powers that are unlocked and flagged for display; only Init sets it.
	/// </summary>
	[System.NonSerialized] protected int m_visiblePowersCnt;
	
	// Used to get power by id.
	protected Dictionary<int, REPlayerPower> m_idToPowerDictionnary;
	
	
	protected void OnDestroyCommon() {
		if(m_playerPowers != null) {
			System.Array.Clear(m_playerPowers, 0, m_playerPowers.Length);
			m_playerPowers = null;
		}
		
		if(m_idToPowerDictionnary != null) {
			m_idToPowerDictionnary.Clear();
			m_idToPowerDictionnary = null;
		}
	}

	/* Common */
	
	// Init.
	public void Init() {
		if(s_instance == null) {
			s_instance = this;
		}

		REShopManager shopManager = REShopManager.Instance;
		m_visiblePowersCnt = 0;
		
		// Add throws if two powers share an m_powerId, so ids must be unique.
		m_idToPowerDictionnary = new Dictionary<int, REPlayerPower>(m_playerPowers.Length);

		// Load all powers save data...
		for(int i = m_playerPowers.Length-1; i > -1; i --) {
			// A value below zero leaves the power locked: TryTriggerPower fails and it is not
			// counted as visible.
			m_playerPowers[i].Init(shopManager.GetItemFamilyPurchaseStatusById(m_playerPowers[i].m_shopItemFamilyId));

			if(m_playerPowers[i].CanBeDisplayedInGame()) {
				m_visiblePowersCnt ++;
			}

			m_idToPowerDictionnary.Add(m_playerPowers[i].m_powerId, m_playerPowers[i]);
		}
	}

	public void ResetPowersCooldown() {
		for(int i = m_playerPowers.Length-1; i > -1; i --) {
			m_playerPowers[i].ResetPowerCooldown();
		}
	}
	
	public REPlayerPower[] PlayerPowers {
		get {
			return m_playerPowers;
		}
	}
	
	public int VisiblePowersCnt {
		get {
			return m_visiblePowersCnt;
		}
	}
}
