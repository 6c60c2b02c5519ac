/*
 * Pooled sprite holder. Display enables the renderer and sets its sprite and local position, and
 * ResetObject hides it again. Both serialized references must be set in the inspector.
 */
using UnityEngine;

public class ARCavePaint : MonoBehaviour, IPoolableObject {
    [SerializeField]
    SpriteRenderer m_spriteRenderer;
    [SerializeField]
    Transform m_transform;

    private void OnDestroy() {
        m_spriteRenderer = null;
        m_transform = null;
    }

    public void Display(Sprite sprite, Vector3 position) {
        m_spriteRenderer.enabled = true;
        m_spriteRenderer.sprite = sprite;
        m_transform.localPosition = position;
    }

    public void ResetObject() {
        m_spriteRenderer.enabled = false;
    }
}
