// Stand-in for UnityEngine.UI: the components keep their values (nothing is laid out or drawn); a Button submitted
// invokes its onClick.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] private Color m_color = Color.white;

		public Color color { get { return m_color; } set { m_color = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		[SerializeField] private Sprite m_sprite;

		public Sprite sprite { get { return m_sprite; } set { m_sprite = value; } }
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] private string m_text = "";
		[SerializeField] private Font m_font;

		public string text { get { return m_text; } set { m_text = value; } }
		public Font font { get { return m_font; } set { m_font = value; } }
	}

	public class Selectable : UIBehaviour
	{
		[SerializeField] private bool m_interactable = true;
		[SerializeField] private Graphic m_targetGraphic;

		public bool interactable { get { return m_interactable; } set { m_interactable = value; } }
		public Image image { get { return m_targetGraphic as Image; } set { m_targetGraphic = value; } }

		/// <summary>Interactable itself and not under a CanvasGroup that is not.</summary>
		public bool IsInteractable()
		{
			if (!m_interactable)
				return false;
			// The walk goes up to the root; Unity stops it at a CanvasGroup with
			// ignoreParentGroups, which this stub's CanvasGroup does not have.
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if (group != null && group.enabled && !group.interactable)
					return false;
			}
			return true;
		}
	}

	public class Button : Selectable, ISubmitHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] private ButtonClickedEvent m_onClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_onClick; } set { m_onClick = value; } }

		public void OnSubmit(BaseEventData eventData)
		{
			// Only onClick is invoked here; Unity also plays the pressed state transition.
			if (isActiveAndEnabled && IsInteractable())
				m_onClick.Invoke();
		}
	}

	/// <summary>Setting isOn to another value fires onValueChanged with it.</summary>
	public class Toggle : Selectable, ISubmitHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] private bool m_isOn = true;
		[SerializeField] private ToggleEvent m_onValueChanged = new ToggleEvent();

		public ToggleEvent onValueChanged { get { return m_onValueChanged; } set { m_onValueChanged = value; } }

		public bool isOn
		{
			get { return m_isOn; }
			set
			{
				if (m_isOn == value)
					return;
				m_isOn = value;
				m_onValueChanged.Invoke(value);
			}
		}

		public void OnSubmit(BaseEventData eventData)
		{
			if (isActiveAndEnabled && IsInteractable())
				isOn = !isOn;
		}
	}

	public class Scrollbar : Selectable { }

	public class ScrollRect : UIBehaviour
	{
		[SerializeField] private RectTransform m_content;
		[SerializeField] private float m_horizontalNormalizedPosition;
		[SerializeField] private float m_verticalNormalizedPosition;

		public RectTransform content { get { return m_content; } set { m_content = value; } }
		/// <summary>
		/// Both positions only store the value; Unity works them out from the content's bounds and
		/// moves the content when they are set.
		/// </summary>
		public float horizontalNormalizedPosition { get { return m_horizontalNormalizedPosition; } set { m_horizontalNormalizedPosition = value; } }
		public float verticalNormalizedPosition { get { return m_verticalNormalizedPosition; } set { m_verticalNormalizedPosition = value; } }
	}

	public abstract class LayoutGroup : UIBehaviour { }

	public class GridLayoutGroup : LayoutGroup
	{
		[SerializeField] private Vector2 m_cellSize = new Vector2(100f, 100f);

		public Vector2 cellSize { get { return m_cellSize; } set { m_cellSize = value; } }
	}

	public class LayoutElement : UIBehaviour
	{
		[SerializeField] private float m_minWidth = -1f;
		[SerializeField] private float m_minHeight = -1f;
		[SerializeField] private float m_preferredWidth = -1f;
		[SerializeField] private float m_preferredHeight = -1f;

		public float minWidth { get { return m_minWidth; } set { m_minWidth = value; } }
		public float minHeight { get { return m_minHeight; } set { m_minHeight = value; } }
		public float preferredWidth { get { return m_preferredWidth; } set { m_preferredWidth = value; } }
		public float preferredHeight { get { return m_preferredHeight; } set { m_preferredHeight = value; } }
	}

	public static class LayoutRebuilder
	{
		/// <summary>Nothing is laid out, so there is nothing to rebuild.</summary>
		public static void MarkLayoutForRebuild(RectTransform rect) { }
	}

	public class Shadow : UIBehaviour
	{
		[SerializeField] private Color m_effectColor = new Color(0f, 0f, 0f, 0.5f);

		public Color effectColor { get { return m_effectColor; } set { m_effectColor = value; } }
	}

	public class Outline : Shadow { }
}
