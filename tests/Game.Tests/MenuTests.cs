/*
 * Builds a toggle prefab from the tests' own data and clicks it through its Button. After each
 * click it checks the state reported to the listener and the sprite of the toggle's first child.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Menu parts built from the tests' own data under Data/Menu.
	/// </summary>
	public class MenuTests : HostTest
	{
		/// <summary>
		/// The Resources root becomes the tests' Data folder, resolved from this file's source
		/// path.
		/// </summary>
		public MenuTests() : base(TestData())
		{
		}

		[Fact]
		public void ToggleButtonCyclesItsStatesAndCallsItsListener()
		{
			GameObject toggleObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Menu/Toggle"));
			CustomToggleButton toggle = toggleObject.GetComponent<CustomToggleButton>();
			Button button = toggleObject.GetComponent<Button>();
			Image stateImage = toggleObject.transform.GetChild(0).GetComponent<Image>();
			int heardState = -1;
			// The listener records the state, or -2 if the toggle passed to it is some other one.
			toggle.AddListener((state, clicked) => heardState = clicked == toggle ? state : -2);

			button.onClick.Invoke();
			Assert.Equal(1, heardState);
			Assert.Equal("on", stateImage.sprite.name);

			button.onClick.Invoke();
			// The second click returns the state to 0, so two states cycle.
			Assert.Equal(0, heardState);
			Assert.Equal("off", stateImage.sprite.name);

			// A disabled toggle ignores clicks
			toggle.enabled = false;
			button.onClick.Invoke();
			Assert.Equal("off", stateImage.sprite.name);
		}
	}
}
