using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

/// <summary>
/// Button that steps to its next state on each click (wrapping to 0), shows the state with a
/// CustomToggleImage and tells its listeners the new state.
/// </summary>
public class CustomToggleButton : MonoBehaviour
{
	[Serializable]
	public class StateChangedEvent : UnityEvent<int>
	{
	}

	[SerializeField] private Button m_button = null;
	[SerializeField] private CustomToggleImage m_stateImage = null;
	/// <summary>
	/// Listeners set in the inspector, such as REPausePanel.OnMusicMute.
	/// </summary>
	[SerializeField] private StateChangedEvent m_onStateChanged = new StateChangedEvent();

	private int m_state = 0;
	private Action<int, CustomToggleButton> m_onClicked = null;

	void Awake()
	{
		m_button.onClick.AddListener(OnClick);
	}

	void OnDestroy()
	{
		m_button = null;
		m_stateImage = null;
		m_onClicked = null;
	}

	/// <summary>
	/// The button's own image, e.g. a skin icon; the state shows on the toggle image.
	/// </summary>
	public Image image
	{
		get { return m_button.image; }
	}

	public void AddListener(Action<int, CustomToggleButton> onClicked)
	{
		m_onClicked += onClicked;
	}

	public void SetState(int state)
	{
		m_state = state;
		m_stateImage.ChangeState(state);
	}

	public void Display()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	private void OnClick()
	{
		// A disabled toggle ignores clicks, as a disabled Button does
		if (!enabled)
		{
			return;
		}

		SetState((m_state + 1) % m_stateImage.GetStatesCnt());

		m_onStateChanged.Invoke(m_state);
		if (m_onClicked != null)
		{
			m_onClicked(m_state, this);
		}
	}
}
