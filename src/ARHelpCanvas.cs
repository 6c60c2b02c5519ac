/*
 * Shows a character-specific help image on a world-space canvas. Init enables the canvas, selects
 * the image state by character ID, plays the animation and turns the canvas to face the camera.
 * ResetObject stops the animation and hides the canvas again.
 */
using UnityEngine;

public class ARHelpCanvas : MonoBehaviour
{
    [SerializeField]
    private Canvas m_canvas = null;

    [SerializeField]
    private CustomToggleImage m_toggleImage = null;

    [SerializeField]
    private Animation m_animation = null;

    private void OnDestroy()
    {
        m_canvas = null;
        m_toggleImage = null;
        m_animation = null;        
    }

    public void Init(Camera uiCamera, int characterID, Vector3 cameraNormal, bool isInverted)
    {
        // Adapt canvas surface to a specific camera
        m_canvas.enabled = true;
        // The camera is only assigned when none is set, so a later Init with another camera keeps
        // the first one.
        if (m_canvas.worldCamera == null)
        {
            m_canvas.worldCamera = uiCamera;
        }

        // Change help image
        m_toggleImage.ChangeState(characterID);

        // Trigger FadeIn animation
        m_animation.enabled = true;
        m_animation.Play();

        // Rotate canvas visualy to face camera
        transform.forward = cameraNormal;
        if (isInverted)
        {
            transform.Rotate(Vector3.forward * 180, Space.Self);
        }       
    }

    public void ResetObject()
    {
        m_animation.Stop();
        m_animation.enabled = false;
        m_canvas.enabled = false;
    }
}
