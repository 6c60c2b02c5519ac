/*
 * Each test brings the game to its home screen and checks what runs or shows around the menus. It
 * reads scene objects and the screen printed by the host's show command. Positions are sampled
 * before and after host waits, so the bounds depend on the seeded block choices and the host's
 * clock. The walkthrough tests save the first tip as seen before starting, so home opens the
 * walkthrough and no daily rewards popup.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// What the menu shows besides its plain panels, through the host: the demo run behind home, the
	/// animated logo, the walkthrough and the skin gallery.
	/// </summary>
	public class MenuShowTests : HostTest
	{
		[Fact]
		public void DemoRunsFourDifferentCharactersBehindHomeOnNewBlocks()
		{
			StartToHome();

			ARDemoCharacter[] characters = UnityEngine.Object.FindObjectsOfType<ARDemoCharacter>();
			Assert.Equal(4, characters.Length);
			// The ids go through a set, so four distinct characters are required, not merely four
			// objects.
			Assert.Equal(4, new System.Collections.Generic.HashSet<int>(Array.ConvertAll(characters, c => c.m_characterID)).Count);
			// The first character found is the reference. Its x must advance by 16 to 16.5 over
			// the two seconds below.
			float leaderX = characters[0].transform.localPosition.x;
			float lastBlockX = MaxBlockX();

			Run("wait 2");
			Assert.InRange(characters[0].transform.localPosition.x, leaderX + 16f, leaderX + 16.5f);
			// After the wait, at least one block lies further right than any block did before.
			Assert.True(MaxBlockX() > lastBlockX);
			Assert.True(REGameCamera.Instance.transform.localPosition.x > leaderX + 16f);
		}

		[Fact]
		public void LogoShowsWithHomeAndPlaysItsFiveSounds()
		{
			StartToHome();

			// No tip seen yet, so no walkthrough
			Assert.False(UnityEngine.Object.FindObjectOfType<REMenuTutorialPanel>().IsDisplayed);
			ARAnimatedLogo logo = UnityEngine.Object.FindObjectOfType<ARAnimatedLogo>();
			Assert.True(logo.GetComponent<Camera>().enabled);
			// Only sources with a clip count, so the logo needs five sources that have sounds.
			Assert.Equal(5, Array.FindAll(logo.GetComponents<AudioSource>(), s => s.clip != null).Length);
			Run("click ShopButton");
			// Opening the shop hides the logo, turning off both its camera and its mesh renderer.
			Assert.False(logo.GetComponent<Camera>().enabled);
			Assert.False(logo.GetComponent<MeshRenderer>().enabled);
		}

		private static float MaxBlockX()
		{
			// Starting at float.MinValue lets any block's x replace it. With no blocks, the result
			// stays float.MinValue.
			float maxX = float.MinValue;
			foreach (REGroundBlock block in UnityEngine.Object.FindObjectsOfType<REGroundBlock>())
			{
				maxX = Mathf.Max(maxX, block.transform.localPosition.x);
			}
			return maxX;
		}

		[Fact]
		public void GalleryShowsTheFirstCharacterAndPutsOnASkinBoughtInTheShop()
		{
			StartToHome();
			// 200 coins are given, and the skin purchase below spends all of them, as the final
			// zero balance shows.
			REPlayerSettingsManager.Instance.AddMoney(200);

			Assert.Contains("Canvas/Gallery/GalleryDescription: Momo leads the run and never looks back.", Run("click GalleryButton", "show"));
			Transform shown = GameObject.Find("GalleryCharacter").transform;
			ARDemoCharacter character = shown.GetComponentInChildren<ARDemoCharacter>();
			Assert.Equal(0, character.m_characterID);
			Assert.True(character.GetComponent<MeshRenderer>().enabled);
			Assert.Equal("Skin0", character.GetComponent<MeshRenderer>().sharedMaterials[0].name);
			// Each letter of the name is a CustomToggleImage whose sprite is named for that
			// letter, so joining the names spells the character.
			Assert.Equal("MOMO", string.Concat(Array.ConvertAll(GameObject.Find("GalleryName").GetComponentsInChildren<CustomToggleImage>(), l => l.GetComponent<UnityEngine.UI.Image>().sprite.name)));
			// Skin 1 is not owned yet, so its button is not interactable and the host reports
			// that.
			Assert.Contains("no active, interactable button SkinButton1", Run("click SkinButton1"));

			// After buying in the shop and going back, SkinButton1 can be clicked.
			Run("click ShopButton", "click BuySkinButton", "back", "click SkinButton1");
			// The character is looked up again rather than reusing the earlier reference.
			character = shown.GetComponentInChildren<ARDemoCharacter>();
			Assert.Equal(1, character.m_characterCurrentSkin);
			Assert.Equal("Skin1", character.GetComponent<MeshRenderer>().sharedMaterials[0].name);
			Assert.Equal("on", GameObject.Find("SkinButton1").transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite.name);
			Assert.Equal(0, REPlayerSettingsManager.Instance.GetMoney());
		}

		[Fact]
		public void WalkthroughAfterTheFirstTipNextStepsAndCloseSavesItWasSeen()
		{
			// Tip 0 is saved as seen, so home opens the walkthrough that follows it.
			PlayerPrefs.SetInt("Tuto-0", 1);
			HostCommands.Start();

			string first = Run("wait 5", "show");
			Assert.Contains("Canvas/MenuTutorial/TutorialText: Well run! Your coins are kept between runs.", first);
			Assert.Contains("Canvas/MenuTutorial/TutorialStep: 1/2", first);
			Assert.Contains("Canvas/MenuTutorial/NextButton/NextLabel: Next", first);
			Assert.DoesNotContain("DailyRewardPopup", first);

			// Two clicks on Next are needed to reach step 2 of 2.
			string next = Run("click NextButton", "click NextButton", "show");
			Assert.Contains("Canvas/MenuTutorial/TutorialText: Open the shop to spend your coins.", next);
			Assert.Contains("Canvas/MenuTutorial/TutorialStep: 2/2", next);
			Assert.Contains("Canvas/MenuTutorial/NextButton/NextLabel: OK", next);

			Assert.DoesNotContain("MenuTutorial", Run("click CloseTutorialButton", "show"));
			// Closing saves Tuto-10 as 1, which marks this walkthrough as seen.
			Assert.Equal(1, PlayerPrefs.GetInt("Tuto-10"));
		}

		[Fact]
		public void WalkthroughDontShowAgainTickedCompletesAllTutorials()
		{
			PlayerPrefs.SetInt("Tuto-0", 1);
			HostCommands.Start();

			Run("wait 5", "click DontShowToggle", "click CloseTutorialButton");
			// The run's tips too, not only this walkthrough
			Assert.Equal(1, PlayerPrefs.GetInt("Tuto-1"));
			// Tuto-1 and Tuto-19 sample the tip keys that the toggle set.
			Assert.Equal(1, PlayerPrefs.GetInt("Tuto-19"));

			// The engine is reset and started again over the same saved keys, so the walkthrough
			// must stay closed on the next launch.
			EngineHost.Reset();
			HostCommands.Start();
			Assert.DoesNotContain("MenuTutorial", Run("wait 5", "show"));
		}
	}
}
