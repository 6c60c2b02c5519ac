/*
 * Switches this object's Collider2D, fetched on first use, on or off. Any 2D trigger entry asks
 * the collectible set by Init to try collecting.
 */
using UnityEngine;

public class RECollectibleTrigger2D : REICollectibleDetector
{
	Collider2D m_collider;

	void OnDestroy() {
		m_collectible = null;
		m_collider = null;
	}

	void OnTriggerEnter2D(Collider2D other) {
		m_collectible.TryToCollect();
	}

	public override void Enable() {
		if (m_collider == null) {
			m_collider = GetComponent<Collider2D>();
		}
		m_collider.enabled = true;
	}

	public override void Disable() {
		if (m_collider == null) {
			m_collider = GetComponent<Collider2D>();
		}
		m_collider.enabled = false;
	}

}
