/*
 * Base for detectors that keep a collectible from Init and turn detection on or off.
 */
using UnityEngine;

public abstract class REICollectibleDetector : MonoBehaviour {

	protected RECollectible m_collectible;

	public void Init(RECollectible collectible) {
		m_collectible = collectible;
	}

	public abstract void Enable();
	public abstract void Disable();
}
