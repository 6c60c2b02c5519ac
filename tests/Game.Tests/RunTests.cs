/*
 * Each test starts the game and completes every tip, then presses Play and waits a second, so it
 * begins in a running level with one character. Helpers move the level's own pooled objects onto
 * the group's path and let the host advance time: a hole block, a jail or a group object. Tests
 * then read the characters' state, the game's stats and the screen printed by show. Some leave the
 * run through the pause or result panels and come back, and one restarts the engine to read what
 * was saved. Non-public members are reached by reflection where no command exists.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// A run as host/ plays it: splash, the menu's Play button, then scene 2 built from Assets/Resources.
	/// </summary>
	public class RunTests : HostTest
	{
		public RunTests()
		{
			HostCommands.Start();
			Run("wait 5");
			// The in-game tips pause the run: these tests play as a player who has seen them all.
			RETutorialManager.Instance.CompleteAllTutorials();
			Run("click PlayButton", "wait 1");
		}

		private static ARCharactersManager Group { get { return ARCharactersManager.Instance; } }

		/// <summary>
		/// Puts the character in the death zone of a hole block taken from the level's pool.
		/// </summary>
		private static void DropInHole(ARPlayableCharacter character)
		{
			// The hole is activated 50 units below the level, away from the ground the group runs
			// on. Only its death trigger's position is used.
			REGroundBlock hole = RELevelBlocksPoolsManager.Instance.GetGroundBlock(1);
			hole.Activate(new Vector3(0f, -50f, 0f), 20f, null);
			character.transform.position = hole.GetComponentInChildren<ARDeathTrigger2D>().transform.position;
			// A tenth of a second lets physics report the contact with the trigger.
			Run("wait 0.1");
		}

		/// <summary>
		/// Opens a pooled jail in front of the leader, holding character 1.
		/// </summary>
		private static void RunIntoJail()
		{
			ARCharacterJail jail = UnityEngine.Object.FindObjectOfType<ARCharacterJail>();
			// Character 1 is jailed 2 units ahead of the leader and half a unit lower. Two seconds
			// let the group reach the jail, and after that the group holds two characters.
			jail.Init(Group.GetLeaderPosition() + new Vector3(2f, -0.5f, 0f), 1);
			Run("wait 2");
		}

		[Fact]
		public void TapMakesTheLeaderJumpAndLandAndTheFollowersJumpWhereItDid()
		{
			RunIntoJail();
			ARPlayableCharacter leader = Group.GetLeader();
			// The follower is the other living character, which exists only once the jail has been
			// opened.
			ARPlayableCharacter follower = UnityEngine.Object.FindObjectsOfType<ARPlayableCharacter>().First(c => c != leader && c.m_isAlive);
			float groundY = leader.transform.position.y;

			// After 0.3 s the leader must be more than 1 above the ground and the follower more
			// than 0.3, jumping where the leader did.
			Run("tap", "wait 0.3");
			Assert.False(leader.IsOnTheGround);
			Assert.True(leader.transform.position.y > groundY + 1f);
			Assert.True(follower.transform.position.y > groundY + 0.3f);

			Run("wait 1.5");
			Assert.True(leader.IsOnTheGround);
			// After landing, the leader's height matches its starting ground height to one
			// decimal.
			Assert.Equal(groundY, leader.transform.position.y, 1);
		}

		[Fact]
		public void LevelBuilderKeepsBlocksAheadOfTheCameraAndReleasesThoseBehind()
		{
			// Seven seconds of running give the builder time to add blocks ahead and release
			// blocks behind.
			Run("wait 7");
			float cameraX = REGameCamera.Instance.transform.position.x;
			REGroundBlock[] blocks = UnityEngine.Object.FindObjectsOfType<REGroundBlock>();

			// At least one block must end more than 40 ahead of the camera.
			Assert.True(blocks.Max(b => b.m_worldPosition.x + b.m_width) > cameraX + 40f);
			// Every remaining block must end less than 30 behind the camera, so blocks further
			// back have been released.
			Assert.All(blocks, b => Assert.True(b.m_worldPosition.x + b.m_width > cameraX - 30f));
			// No block may start before x 0, so the opening blocks are gone too.
			Assert.DoesNotContain(blocks, b => b.m_worldPosition.x < 0f);
			// The characters' speed must have grown past the starting scroll speed during the run.
			Assert.True((REIInGameManager.Instance as ARInGameManager).CurrentCharactersSpeed > REScrollSpeedManager.Instance.m_startingSpeed);
		}

		[Fact]
		public void CharacterTouchingADeathTriggerDiesAndTheGroupShrinks()
		{
			RunIntoJail();
			ARPlayableCharacter leader = Group.GetLeader();
			// The jail freed character 1, so the group has two before the fall.
			Assert.Equal(2, Group.GetGroupSize());

			DropInHole(leader);

			Assert.False(leader.m_isAlive);
			Assert.Equal(1, Group.GetGroupSize());
			// The leader role passes to the surviving character.
			Assert.NotEqual(leader, Group.GetLeader());
			Assert.Contains("GameUI/HUD/GroupSize: 1", Run("show"));
		}

		[Fact]
		public void OpenedJailAddsTheJailedCharacter()
		{
			Assert.Contains("GameUI/HUD/GroupSize: 1", Run("show"));

			RunIntoJail();

			Assert.Equal(2, Group.GetGroupSize());
			Assert.True(Group.IsCharacterInGame(1));
			Assert.Contains("GameUI/HUD/GroupSize: 2", Run("show"));
		}

		[Fact]
		public void WaveKillsACharacterItReachesUnlessItWasMadeInoffensive()
		{
			RunIntoJail();
			ARLiquidManager liquid = ARLiquidManager.Instance;
			liquid.LoadDangerousWave(0);
			ARPlayableCharacter follower = UnityEngine.Object.FindObjectsOfType<ARPlayableCharacter>().First(c => c != Group.GetLeader() && c.m_isAlive);
			// The follower is placed 5 behind the leader so that a wave shown at its position
			// reaches it.
			follower.transform.position = Group.GetLeaderPosition() + Vector3.left * 5f;

			liquid.DisplayWave(follower.transform.position, Vector3.right * 8f);
			// Made inoffensive right after it is shown, the wave must spare the follower.
			liquid.SetWavesInoffensive(true, false);
			Run("wait 0.1");
			Assert.True(follower.m_isAlive);

			// The wave is first parked 30 behind with no speed, then shown on the follower again.
			// This time it kills, and one lava wave death is counted.
			liquid.DisplayWave(follower.transform.position + Vector3.left * 30f, Vector3.zero);
			Run("wait 0.1");
			liquid.DisplayWave(follower.transform.position, Vector3.right * 8f);
			Run("wait 0.1");
			Assert.False(follower.m_isAlive);
			Assert.Equal(1, (REIInGameManager.Instance as ARInGameManager).LastGameStatsData.m_lavaWaveDeath);
		}

		[Fact]
		public void CollectibleCollectedOnceCountsOnce()
		{
			ARInGameManager game = REIInGameManager.Instance as ARInGameManager;
			ARPlayableCharacter leader = Group.GetLeader();
			// The collectible is taken more than 5 ahead of the leader, so the group cannot have
			// reached it yet.
			ARCollectible coin = UnityEngine.Object.FindObjectsOfType<ARCollectible>().First(c => c.transform.position.x > leader.transform.position.x + 5f);
			float food = game.LastGameStatsData.m_fruitFoodCollected;

			// It is placed on the leader twice with a wait each time. The second overlap must not
			// count again, so the food grows by exactly 1.
			coin.transform.position = leader.transform.position;
			Run("wait 0.1");
			coin.transform.position = leader.transform.position;
			Run("wait 0.1");

			Assert.True(coin.m_wasCollected);
			Assert.Equal(food + 1f, game.LastGameStatsData.m_fruitFoodCollected);
		}

		[Fact]
		public void PauseThenResumeRunsTheCountDownAndUnpauses()
		{
			Assert.Contains("GameUI/PausePanel/PauseTitle: Pause", Run("click PauseButton", "show"));
			// Pausing stops time completely.
			Assert.Equal(0f, Time.timeScale);

			// Resume first replaces the pause panel with the countdown, and time stays stopped
			// while it runs.
			string countDown = Run("click ResumeButton", "wait 1", "show");
			Assert.Contains("GameUI/CountDownPanel/CountDown", countDown);
			Assert.DoesNotContain("PausePanel", countDown);
			Assert.Equal(0f, Time.timeScale);

			float x = Group.GetLeaderPosition().x;
			// Three more seconds end the countdown and restore time, and in half a second the
			// leader then covers more than 2 units.
			Assert.DoesNotContain("CountDownPanel", Run("wait 3", "show"));
			Assert.Equal(1f, Time.timeScale);
			Run("wait 0.5");
			Assert.True(Group.GetLeaderPosition().x > x + 2f);
		}

		[Fact]
		public void DecliningTheReviveEndsTheGameWithTheScoreBestScoreAndMoneySaved()
		{
			// Six seconds of running collect some fruit, so the score is positive.
			Run("wait 6");
			// The score shown is the fruit food collected, rounded.
			int score = Mathf.RoundToInt((REIInGameManager.Instance as ARInGameManager).LastGameStatsData.m_fruitFoodCollected);
			Assert.True(score > 0);

			DropInHole(Group.GetLeader());
			// One revive out of one is offered.
			Assert.Contains("GameUI/RevivePopup/RevivesLeft: 1 / 1", Run("wait 2", "show"));

			string result = Run("click NoThanksButton", "show");
			Assert.Contains("GameUI/ResultPanel/ResultScore: " + score + " t", result);
			Assert.Contains("GameUI/ResultPanel/ResultBest: " + score + " t", result);
			// The first game of the day also earns day 1's reward
			int money = score + REAchievementsManager.Instance.GetDailyReward(0);
			// The money shown and saved is the score plus the day 1 reward.
			Assert.Contains("GameUI/ResultPanel/ResultMoney: " + money + " t", result);
			Assert.Equal(money, REPlayerSettingsManager.Instance.GetMoney());
		}

		/// <summary>
		/// Dies at once and declines the revive; returns the screen then.
		/// </summary>
		private static string EndGame()
		{
			DropInHole(Group.GetLeader());
			// Two seconds give the revive popup time to appear before it is declined.
			return Run("wait 2", "click NoThanksButton", "show");
		}

		[Fact]
		public void FirstGameOfTheDayGrantsDayOneRewardWithItsPopupAndTheNextGrantsNothing()
		{
			string result = EndGame();
			Assert.Contains("GameUI/RewardsResultPopup/RewardPart2/RewardDay2: Day 1", result);
			Assert.Contains("GameUI/RewardsResultPopup/RewardPart2/RewardAmount2: 50 t", result);
			Run("wait 1.5");
			// After 1.5 s the day's part of the popup shows its validated sprite.
			Assert.Equal("validated", GameObject.Find("RewardPart2").GetComponent<UnityEngine.UI.Image>().sprite.name);
			int money = REPlayerSettingsManager.Instance.GetMoney();
			// The money minus the last game's food is the reward, 50.
			Assert.Equal(50, money - (REIInGameManager.Instance as ARInGameManager).LastGameStatsData.m_lastGameFood);

			Run("click RewardOkButton", "click PlayAgainButton", "wait 1");
			// A second game on the same day shows no popup and adds only its food, and the streak
			// stays at 1.
			Assert.DoesNotContain("RewardsResultPopup", EndGame());
			Assert.Equal(money + (REIInGameManager.Instance as ARInGameManager).LastGameStatsData.m_lastGameFood, REPlayerSettingsManager.Instance.GetMoney());
			Assert.Equal(1, REPlayerSettingsManager.Instance.GetConsecutiveRewardsCnt());
		}

		[Fact]
		public void RunThatValidatesAMissionShowsTheFamilysNextLevelInTheMissionsPanelAfterARestart()
		{
			ARInGameManager game = REIInGameManager.Instance as ARInGameManager;
			// Setting 60 fruits before the end validates the family's first mission, so the panel
			// then shows progress toward 200.
			game.LastGameStatsData.m_fruitFoodCollected = 60f;
			EndGame();
			string fruits = Mathf.RoundToInt(game.LastGameStatsData.m_fruitFoodCollected).ToString();
			Assert.Contains("MissionItem(Clone)/MissionProgress: " + fruits + " / 200", Run("click RewardOkButton", "click HomeButton", "wait 3", "click MissionsButton", "show"));

			// The game quits, the engine is reset and the game starts again, so the panel below is
			// built from saved data only.
			EngineHost.Quit();
			EngineHost.Reset();
			StartToHome();
			string missions = Run("click MissionsButton", "show");
			Assert.Contains("MissionItem(Clone)/MissionProgress: " + fruits + " / 200", missions);
			Assert.Contains("MissionItem(Clone)/MissionReward: + 100", missions);
		}

		[Fact]
		public void DailyRewardStreakGoesOnAfterARewardFulfilledYesterday()
		{
			// Yesterday's date is stored in the same short date format that the getter below is
			// compared with for today.
			PlayerPrefs.SetString("Settings-LastFullfilledReward", DateTime.Now.Date.AddDays(-1).ToShortDateString());
			PlayerPrefs.SetInt("Settings-ConsecutiveRewards", 1);

			// The second day of the streak pays 100 and raises the count to 2.
			Assert.Contains("GameUI/RewardsResultPopup/RewardPart2/RewardAmount2: 100 t", EndGame());
			Assert.Equal(2, REPlayerSettingsManager.Instance.GetConsecutiveRewardsCnt());
			Assert.Equal(DateTime.Now.Date.ToShortDateString(), REPlayerSettingsManager.Instance.GetLastFullfilledRewardDate());
		}

		[Fact]
		public void RebornPowerBoughtInTheShopRevivesTheGroupOnce()
		{
			REPlayerSettingsManager.Instance.AddMoney(100);
			// The 100 coins buy the shield row's power. The test leaves the run for the shop
			// through pause and menu, then plays again.
			Run("click PauseButton", "click MenuButton", "wait 3", "click ShopButton", "click BuyShieldButton", "back", "click PlayButton", "wait 1");

			DropInHole(Group.GetLeader());
			// On the first fall the power revives the group: its size stays 1 and one resurrection
			// is counted.
			Assert.Equal(1, Group.GetGroupSize());
			Assert.Equal(1, (REIInGameManager.Instance as ARInGameManager).LastGameStatsData.m_resurectCnt);

			DropInHole(Group.GetLeader());
			// The second fall finds no power left, so the revive popup shows.
			Assert.Contains("GameUI/RevivePopup/ReviveTitle", Run("wait 2", "show"));
		}

		/// <summary>
		/// Puts a group object ahead, set to that config of Game/GroupObjectFactoryCenter, between the leader and the
		/// first follower so that both run into it at once.
		/// </summary>
		private static ARGroupTriggerableObject PutGroupObjectOnTheGroup(int configID)
		{
			ARPlayableCharacter leader = Group.GetLeader();
			ARPlayableCharacter follower = UnityEngine.Object.FindObjectsOfType<ARPlayableCharacter>().First(c => c != leader && c.m_isAlive);
			ARGroupTriggerableObject groupObject = UnityEngine.Object.FindObjectsOfType<ARGroupTriggerableObject>()
				.First(p => p.GetComponent<Collider2D>().enabled && p.transform.position.x > leader.transform.position.x + 5f);
			groupObject.TryChangeSkin(configID, 0);
			// It is put halfway between the leader and the follower at height 0, so both overlap
			// it in the same step.
			groupObject.transform.position = new Vector3((leader.transform.position.x + follower.transform.position.x) / 2f, 0f, 0f);
			Run("wait 0.1");
			return groupObject;
		}

		[Fact]
		public void AnimalNeedingMoreCharactersThanTheGroupHasIsRefusedAndOneItCanEatRaisesTheScore()
		{
			ARInGameManager game = REIInGameManager.Instance as ARInGameManager;
			RunIntoJail();
			float meat = game.LastGameStatsData.m_meatFoodCollected;

			// Config 3 needs 3 characters and the group has 2, so the animal is refused: its
			// collider stays on and no meat is added.
			ARGroupTriggerableObject mediumAnimal = PutGroupObjectOnTheGroup(3);
			Assert.Equal(3, mediumAnimal.m_requiredCharacters);
			Assert.True(mediumAnimal.GetComponent<Collider2D>().enabled);
			Assert.Equal(meat, game.LastGameStatsData.m_meatFoodCollected);

			// One second lets the group run past the refused animal.
			Run("wait 1");
			ARGroupTriggerableObject smallAnimal = PutGroupObjectOnTheGroup(2);
			// Config 2 is eaten: its collider turns off, meat grows by 10, one small animal is
			// counted and no character is lost.
			Assert.False(smallAnimal.GetComponent<Collider2D>().enabled);
			Assert.Equal(meat + 10f, game.LastGameStatsData.m_meatFoodCollected);
			Assert.Equal(1, game.LastGameStatsData.m_smallAnimalsEaten);
			Assert.Equal(2, Group.GetGroupSize());
		}

		[Fact]
		public void RavenousPowerBoughtInTheShopLowersTheNumberOfCharactersShownOnAGroupObject()
		{
			REPlayerSettingsManager.Instance.AddMoney(100);
			Run("click PauseButton", "click MenuButton", "wait 3");
			string shop = Run("click ShopButton", "show");
			Assert.Contains("Canvas/Shop/ShieldRow/ShieldTitle: Reborn - level 1", shop);
			Assert.Contains("Canvas/Shop/RavenousRow/RavenousTitle: Ravenous - level 1", shop);
			Run("click BuyRavenousButton", "back", "click PlayButton", "wait 3");

			// A small animal needs 2 characters, 1 with the power's first level.
			ARGroupTriggerableObject smallAnimal = UnityEngine.Object.FindObjectsOfType<ARGroupTriggerableObject>()
				.First(p => p.GetComponent<Collider2D>().enabled && p.m_category == ARGroupTriggerableObject.GroupObjectCategory.SMALL_ANIMAL);
			// The Required image's sprite is named for the number it shows.
			Assert.Equal("1", smallAnimal.GetComponentsInChildren<CustomToggleImage>().First(i => i.name == "Required").GetComponent<UnityEngine.UI.Image>().sprite.name);
		}

		[Fact]
		public void TipShowsWhenTheLeaderReachesTheFirstPlantAndResumeClosesIt()
		{
			// Resetting tutorials brings the tips back, and going through the menu starts a fresh
			// run.
			RETutorialManager.Instance.ResetAllTutorials();
			Run("click PauseButton", "click MenuButton", "wait 3", "click PlayButton");

			// Twelve seconds bring the leader to the first plant, and its tip stops time.
			Assert.Contains("GameUI/TutorialPanel/PlantTip(Clone)/PlantTipText: Gather enough", Run("wait 12", "show"));
			Assert.Equal(0f, Time.timeScale);

			Assert.DoesNotContain("TutorialPanel", Run("click TutorialResumeButton", "show"));
			Assert.Equal(1f, Time.timeScale);
			// Resume closes the tip and marks tutorial 0 completed.
			Assert.True(RETutorialManager.Instance.WasTutorialCompleted(0));
		}

		[Fact]
		public void TipsToggleTickedThenResumeShowsNoFurtherTipThatRunNorTheNext()
		{
			RETutorialManager.Instance.ResetAllTutorials();
			Run("click PauseButton", "click MenuButton", "wait 3", "click PlayButton");
			Assert.Contains("GameUI/TutorialPanel/TutorialToggle/TutorialToggleLabel: Don't show tips again", Run("wait 12", "show"));

			// Unticked, the obstacles' tip shows some seconds after the plants' one
			Run("click TutorialToggle", "click TutorialResumeButton");
			Assert.DoesNotContain("TutorialPanel", Run("wait 6", "show"));
			// Neither the rest of this run nor a fresh one played for 20 seconds shows any tip.
			Assert.DoesNotContain("TutorialPanel", Run("wait 10", "click NoThanksButton", "click PlayAgainButton", "wait 20", "show"));
		}

		[Fact]
		public void PauseAndResultButtonsOpenTheirPanelInTheMenu()
		{
			// Each pair gives the button to click and the title its menu panel prints. Back and
			// Play return to a run before the next pair.
			foreach (string[] button in new[] { new[] { "PauseShopButton", "Shop/ShopTitle: Shop" },
				new[] { "PauseMissionsButton", "Missions/MissionsTitle: Missions" }, new[] { "PauseStatsButton", "Stats/StatsTitle: Stats" } })
			{
				Assert.Contains("Canvas/" + button[1], Run("click PauseButton", "click " + button[0], "wait 3", "show"));
				Run("back", "click PlayButton", "wait 1");
			}
			foreach (string[] button in new[] { new[] { "ResultShopButton", "Shop/ShopTitle: Shop" }, new[] { "ResultMissionsButton", "Missions/MissionsTitle: Missions" },
				new[] { "ResultOptionsButton", "Options/OptionsTitle: Options" }, new[] { "ResultStatsButton", "Stats/StatsTitle: Stats" } })
			{
				// A result button exists only after a game ends, so each pair first ends one.
				EndGame();
				Assert.Contains("Canvas/" + button[1], Run("click " + button[0], "wait 3", "show"));
				Run("back", "click PlayButton", "wait 1");
			}
		}

		[Fact]
		public void FailedReviveVideoShowsTheAdErrorPopupWhoseOkTriesAgain()
		{
			DropInHole(Group.GetLeader());
			// The next ad show fails, so Revive opens the error popup.
			HZIncentivizedAd.TestFailNextShow();
			string popup = Run("wait 2", "click ReviveButton", "show");
			Assert.Contains("GameUI/ConfirmationPopup/ConfirmTitle: Oops!", popup);
			Assert.Contains("GameUI/ConfirmationPopup/ConfirmSubtitle: No video is available right now.", popup);
			Assert.Contains("GameUI/ConfirmationPopup/ValidateButton/ValidateLabel: OK", popup);
			// The error popup has only the OK button and no cancel.
			Assert.DoesNotContain("CancelButton", popup);

			// The video tried again is watched: the group is revived
			Assert.DoesNotContain("ConfirmationPopup", Run("click ValidateButton", "wait 1", "show"));
			// The fallen leader is back, so the group has one character again.
			Assert.Equal(1, Group.GetGroupSize());
		}

		[Fact]
		public void LandscapePanelListsTheLandscapesAndTheOneLeftTickedIsEachNextLandscape()
		{
			string panel = Run("click PauseButton", "click LandscapesButton", "show");
			foreach (string name in new[] { "Plain", "Lava", "Ice", "Flappy", "Gravity", "Flying", "Samourai", "Snow", "Tsunami" })
			{
				Assert.Contains("GameUI/LandscapeTestPanel/LandscapeChoices/LandscapeChoicePart(Clone)/LandscapeName: " + name, panel);
			}

			// Clear unticks every landscape before one is chosen.
			Run("click ClearLandscapesButton");
			// The parts share one name: Lava's toggle is clicked as host's click does
			RELandscapeTestChoicePart lava = UnityEngine.Object.FindObjectsOfType<RELandscapeTestChoicePart>().First(p => p.GetComponentInChildren<UnityEngine.UI.Text>().text == "Lava");
			((UnityEngine.EventSystems.ISubmitHandler)lava.GetComponent<UnityEngine.UI.Toggle>()).OnSubmit(null);
			Assert.DoesNotContain("LandscapeTestPanel", Run("click LandscapesButton", "click ResumeButton", "show"));

			// Each next landscape drawn from here is Lava
			ARLevelBuilder builder = UnityEngine.Object.FindObjectOfType<ARLevelBuilder>();
			BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
			// ChooseNextLandscape and m_nextLandscapeIdx are non-public. Five draws in a row must
			// all land on Lava.
			MethodInfo chooseNext = typeof(ARLevelBuilder).GetMethod("ChooseNextLandscape", flags);
			FieldInfo nextIdx = typeof(ARLevelBuilder).GetField("m_nextLandscapeIdx", flags);
			for (int i = 0; i < 5; ++i)
			{
				chooseNext.Invoke(builder, null);
				Assert.Equal("Lava", RELevelConfig.Instance.GetLansdcapeByIdx((int)nextIdx.GetValue(builder)).m_landscapeName);
			}
		}

		[Fact]
		public void AcceleratorPadSpeedsTheCharactersRunningOverIt()
		{
			ARPlayableCharacter leader = Group.GetLeader();
			// Only a pad with its collider on is in use in the level.
			ARAccelerator pad = UnityEngine.Object.FindObjectsOfType<ARAccelerator>().First(a => a.GetComponent<Collider2D>().enabled);
			float speed = leader.GetComponent<Rigidbody2D>().velocity.x;

			// The pad goes 1 unit ahead of the leader and half a unit below, under its path.
			pad.transform.position = leader.transform.position + new Vector3(1f, -0.5f, 0f);
			Run("wait 0.2");

			Assert.True(leader.m_acceleratorSpeed > 0f);
			// After 0.2 s the leader must run more than 20% faster than before. One more second
			// ends the boost.
			Assert.True(leader.GetComponent<Rigidbody2D>().velocity.x > speed * 1.2f);
			Run("wait 1");
			Assert.Equal(0f, leader.m_acceleratorSpeed);
		}

		/// <summary>
		/// The value shown beside the first stat of that title in a stats panel printed by show.
		/// </summary>
		private static string StatValue(string screen, string title)
		{
			// This assumes the title is present and that its value sits on the line right after
			// it, following "StatValue: ".
			string[] lines = screen.Split('\n');
			int i = Array.FindIndex(lines, l => l.EndsWith("/StatTitle: " + title));
			return lines[i + 1].Substring(lines[i + 1].IndexOf("StatValue: ") + "StatValue: ".Length).Trim();
		}

		[Fact]
		public void StatsPanelAfterARunShowsFreedCharactersDeathsByCausePlantsEatenAndTheLandscapeCrossed()
		{
			RunIntoJail();
			// Config 0 is eaten here, giving the one plant counted in the stats.
			PutGroupObjectOnTheGroup(0);
			DropInHole(Group.GetLeader());
			// The second fall kills the last character, so the stats count 2 falls, 2 characters
			// lost and one game over.
			DropInHole(Group.GetLeader());
			Run("wait 2", "click NoThanksButton", "click RewardOkButton", "click HomeButton", "wait 3");

			string stats = Run("click StatsButton", "show");
			Assert.Equal("1", StatValue(stats, "Characters freed"));
			Assert.Equal("2", StatValue(stats, "Falls"));
			Assert.Equal("1", StatValue(stats, "Plants eaten"));
			// The stats after the Normal category title belong to the landscape the run crossed,
			// and StatValue takes the first match after that point.
			int plain = stats.IndexOf("CategoryTitle: Normal");
			Assert.Equal("1", StatValue(stats.Substring(plain), "Visits"));
			Assert.Equal("1", StatValue(stats.Substring(plain), "Game overs"));
			Assert.Equal("2", StatValue(stats.Substring(plain), "Characters lost"));
		}

		[Fact]
		public void GameEndFoldsTheSessionTimeIntoTheSavedPlayTimeOnce()
		{
			Run("wait 5");
			EndGame();
			// The saved play time must be within 3 seconds below the clock, and the manager's
			// figure within 1 second either way.
			int seconds = Mathf.RoundToInt(Time.time);
			Assert.InRange(PlayerPrefs.GetInt("Stats-Time"), seconds - 3, seconds);
			Assert.InRange(REStatsManager.Instance.GetGameTime(), seconds - 1, seconds + 1);
		}

		[Fact]
		public void SecondObstacleTypeShowsItsOwnTipOnce()
		{
			RETutorialManager.Instance.ResetAllTutorials();
			Run("click PauseButton", "click MenuButton", "wait 3");
			// A level whose first biting plant comes before a hole
			UnityEngine.Random.InitState(1);
			Run("click PlayButton", "wait 1");
			// The samourai cuts the obstacles he runs into, so the group lives to reach the plant.
			REPoolsManager.Instance.GetLanscapeChangeTrigger().Init(Group.GetLeaderPosition() + Vector3.right, RELevelConfig.Instance.GetLandscape(7));

			int shown = 0;
			// Thirty one-second steps count each time the biting plant tip shows. Resume is
			// clicked on every step, even when no tip is open.
			for (int i = 0; i < 30; ++i)
			{
				if (Run("wait 1", "show").Contains("GameUI/TutorialPanel/PlantObstacleTip(Clone)/PlantObstacleTipText: Jump over biting plants"))
				{
					++shown;
					// The tip comes ahead of the plant, while the leader can still jump it.
					float leaderX = Group.GetLeaderPosition().x;
					// A biting plant, obstacle 2, must still be more than 2 ahead of the leader
					// when its tip shows.
					Assert.Contains(UnityEngine.Object.FindObjectsOfType<REObstacle>(), o => o.m_obstacleID == 2 && o.transform.position.x > leaderX + 2f);
				}
				Run("click TutorialResumeButton");
			}
			// The tip shows exactly once and tutorial 2 is then completed.
			Assert.Equal(1, shown);
			Assert.True(RETutorialManager.Instance.WasTutorialCompleted(2));
		}

		[Fact]
		public void ObstacleKillsTheCharacterRunningIntoIt()
		{
			ARPlayableCharacter leader = Group.GetLeader();
			REObstacle wood = REPoolsManager.Instance.GetObstacle(0);
			// The wood obstacle is put 2 ahead of the leader and half a unit lower. After half a
			// second the leader is dead and one wood death is counted.
			wood.Init(leader.transform.position + new Vector3(2f, -0.5f, 0f), Vector3.up);
			Run("wait 0.5");

			Assert.False(leader.m_isAlive);
			Assert.Equal(1, (REIInGameManager.Instance as ARInGameManager).LastGameStatsData.m_woodObstacleDeath);
		}
	}
}
