/*
 * UI drag receiver that passes each drag event's pointer delta to a single registered callback,
 * and does nothing while none is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class REDragDetector : UIBehaviour, IDragHandler
{
    private OnDragDelegate m_onDrag;

    protected override void OnDestroy()
    {
        m_onDrag = null;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (m_onDrag != null)
        {
            m_onDrag(eventData.delta);
        }
    }

    /// <summary>
    /// Replaces any earlier callback; passing null stops forwarding.
    /// </summary>
    public void RegisterOnDragDelegate(OnDragDelegate onDrag)
    {
        m_onDrag = onDrag;
    }

    public delegate void OnDragDelegate(Vector2 deltaPos);

}
