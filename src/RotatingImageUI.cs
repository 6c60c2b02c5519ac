/*
 * Spins a RectTransform about its forward axis at m_rotationSpeed degrees per second of unscaled
 * time, so it keeps turning while timeScale is zero. It also shows or hides its object on request.
 */
using UnityEngine;

public class RotatingImageUI : MonoBehaviour
{
    public RectTransform m_rectTransform;
    public float m_rotationSpeed = 1.0f;

    private void OnDestroy()
    {
        m_rectTransform = null;
    }

    void Update()
    {
        m_rectTransform.Rotate(Vector3.forward * m_rotationSpeed * Time.unscaledDeltaTime);
    }

    public void Enable()
    {
        gameObject.SetActive(true);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }
}
