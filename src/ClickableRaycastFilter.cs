using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Sits on a blocking graphic over the menu: clicks pass only on the selectable a walkthrough
/// points at, and a click on it is reported. With no selectable set, every click is stopped.
/// </summary>
public class ClickableRaycastFilter : MonoBehaviour, ICanvasRaycastFilter
{
	private Selectable m_selectable;
	private UnityAction m_onSelectableClicked;

	void OnDestroy()
	{
		RemoveSelectable();
	}

	public void SetSelectable(Selectable selectable, UnityAction onSelectableClicked)
	{
		RemoveSelectable();

		m_selectable = selectable;
		m_onSelectableClicked = onSelectableClicked;

		Button button = m_selectable as Button;
		if (button != null)
		{
			button.onClick.AddListener(m_onSelectableClicked);
		}
	}

	public void RemoveSelectable()
	{
		Button button = m_selectable as Button;
		if (button != null)
		{
			button.onClick.RemoveListener(m_onSelectableClicked);
		}

		m_selectable = null;
		m_onSelectableClicked = null;
	}

	public Selectable GetSelectable()
	{
		return m_selectable;
	}

	/// <summary>
	/// True means the blocking graphic catches the click.
	/// </summary>
	public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
	{
		return m_selectable == null || !RectTransformUtility.RectangleContainsScreenPoint(m_selectable.transform as RectTransform, screenPoint, eventCamera);
	}
}
