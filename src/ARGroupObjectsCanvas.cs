/*
 * A poolable world-space canvas that shows a current number above a maximum number with two toggle
 * images. Init activates it, sets both numbers, attaches it under a parent at a local pose and
 * stops leftover animations. SetCamera aims it at the camera. OnNumberChanged updates the top
 * number and replays the animations, and ResetObject deactivates and detaches it for reuse.
 */
using UnityEngine;
using UnityEngine.UI;

public class ARGroupObjectsCanvas : MonoBehaviour, IPoolableObject
{
    [SerializeField]
    private Canvas m_canvas = null;

    [SerializeField]
    private CustomToggleImage m_upNumber = null;
    [SerializeField]
    private Animation m_upNumberAnim = null;

    [SerializeField]
    private CustomToggleImage m_bottomNumber = null;
    [SerializeField]
    private Animation m_bottomNumberAnim = null;

    /// <summary>
    /// Cached on the first Init; it stays null if Init never ran.
    /// </summary>
    private RectTransform m_transform;

    private void OnDestroy()
    {
        m_canvas = null;
        m_upNumber = null;
        m_bottomNumber = null;
        m_transform = null;
        m_upNumberAnim = null;
        m_bottomNumberAnim = null;
    }

    public void Init(int currentNumber, int maxNumber, Transform parentTransform, Vector3 localPosition, Vector3 eulerAngles)
    {
        gameObject.SetActive(true);

        m_upNumber.ChangeState(currentNumber);
        m_bottomNumber.ChangeState(maxNumber);
        
        if (m_transform == null)
        {
            m_transform = transform as RectTransform;
        }

        // World position is kept on reparenting, but the next two lines overwrite the local pose
        // anyway, so final placement is relative to parentTransform.
        m_transform.SetParent(parentTransform, true);
        m_transform.localEulerAngles = eulerAngles;
        m_transform.localPosition = localPosition;
        if (m_upNumberAnim != null)
        {
            m_upNumberAnim.Stop();
        }
        if (m_bottomNumberAnim != null)
        {
            m_bottomNumberAnim.Stop();
        }
    }

    public void SetCamera(Camera uiCamera, Vector3 cameraNormal, bool isInverted)
    {
        m_canvas.worldCamera = uiCamera;
        transform.forward = cameraNormal;
        // Turning 180 degrees about the canvas's own forward axis flips it upside down while it
        // still faces along cameraNormal.
        if (isInverted)
        {
            transform.Rotate(Vector3.forward * 180, Space.Self);
        }       
    }

    public void OnNumberChanged(int currentNumber, bool isMaxNumberReached)
    {
        if (!isMaxNumberReached)
        {
            m_upNumber.ChangeState(currentNumber);
            if (m_upNumberAnim != null)
            {
                m_upNumberAnim.Rewind();
                m_upNumberAnim.Play();
            }
        }
        else
        {
            // Once the maximum is reached, the second half of the states is used: with 20 states
            // and currentNumber 3, state 13 is selected, and both numbers animate.
            m_upNumber.ChangeState(m_upNumber.GetStatesCnt() / 2 + currentNumber);
            if (m_upNumberAnim != null)
            {
                m_upNumberAnim.Rewind();
                m_upNumberAnim.Play();
            }
            if (m_bottomNumberAnim != null)
            {
                m_bottomNumberAnim.Rewind();
                m_bottomNumberAnim.Play();
            }
        }
    }

    public void ResetObject()
    {
        gameObject.SetActive(false);
        // Detaching only happens when Init has cached the transform.
        if (m_transform != null)
        {
            m_transform.SetParent(null);
        }
    }
}
