/*
 * Runs a real game through host commands. The constructor starts the host, completes every
 * tutorial and clicks Play, so each test begins in a running level. Each test then drives the game
 * with command strings: "wait" for seconds, "tap" and "show". The "show" command returns the
 * screen as text, which the tests search for lines such as "GameplayName: Flappymoys".
 * EnterLandscape moves a pooled landscape change trigger just ahead of the leader so that the run
 * carries the group into a given landscape of the level config. The tests then read singletons
 * such as the characters manager, the in-game manager and the level config.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The landscape gameplays of a run started from the menu's Play: the leader runs through a landscape change trigger
	/// as the level builder lays them, into a landscape of the level config.
	/// </summary>
	public class GameplaysTests : HostTest
	{
		/// <summary>
		/// The order matters: the host starts and waits 5 s, every tutorial is completed, and only
		/// then is PlayButton clicked, followed by a 1 s wait.
		/// </summary>
		public GameplaysTests()
		{
			HostCommands.Start();
			Run("wait 5");
			RETutorialManager.Instance.CompleteAllTutorials();
			Run("click PlayButton", "wait 1");
		}

		private static ARCharactersManager Group { get { return ARCharactersManager.Instance; } }

		/// <summary>
		/// Puts a landscape change trigger into the landscape of that id just ahead of the leader and runs into it;
		/// returns what the screen shows then.
		/// </summary>
		private static string EnterLandscape(int landscapeID)
		{
			RELandscapeChangeTrigger2D trigger = REPoolsManager.Instance.GetLanscapeChangeTrigger();
			// Vector3.right puts the trigger one unit ahead of the leader, so the 0.5 s wait below
			// is expected to carry the group into it before the screen is read.
			trigger.Init(Group.GetLeaderPosition() + Vector3.right, RELevelConfig.Instance.GetLandscape(landscapeID));
			return Run("wait 0.5", "show");
		}

		[Fact]
		public void FlappyLandscapeBringsTheBatAndTheLeaderFlapsAgainAndAgainInTheAir()
		{
			Assert.Contains("GameplayName: Flappymoys", EnterLandscape(4));
			Run("wait 2");
			// After 2 s the bat must be more than 4 units above the leader.
			Assert.True(UnityEngine.Object.FindObjectOfType<ARWindBat>().transform.position.y > Group.GetLeaderPosition().y + 4f);

			ARPlayableCharacter leader = Group.GetLeader();
			// Three taps 0.2 s apart leave the leader in the air and still allowed to jump; that
			// is the flapping behaviour under test.
			Run("tap", "wait 0.2", "tap", "wait 0.2", "tap", "wait 0.1");
			Assert.False(leader.IsOnTheGround);
			Assert.True(leader.CanJump());
		}

		[Fact]
		public void TappingEveryHalfSecondTheGroupFliesOutOfFlappyAndFlyingIntoTheNextLandscape()
		{
			ARInGameManager game = REIInGameManager.Instance as ARInGameManager;
			// One trigger is reused and initialized again for landscape 4 and then landscape 6.
			RELandscapeChangeTrigger2D trigger = REPoolsManager.Instance.GetLanscapeChangeTrigger();
			foreach (int landscapeID in new[] { 4, 6 })
			{
				trigger.Init(Group.GetLeaderPosition() + Vector3.right, RELevelConfig.Instance.GetLandscape(landscapeID));
				Run("wait 0.5");
				ARInGameManager.GameplayTypes gameplay = game.CurrentGameplay;
				// At most 120 taps 0.5 s apart, 60 s of game time, are allowed for the gameplay to
				// change; the loop stops as soon as it does.
				for (int i = 0; i < 120 && game.CurrentGameplay == gameplay; ++i)
				{
					Run("tap", "wait 0.5");
				}
				Assert.NotEqual(gameplay, game.CurrentGameplay);
				Assert.True(Group.GetLeader().m_isAlive);
			}
		}

		[Fact]
		public void CameraEntersANewLandscapeBeforeTheGroup()
		{
			ARInGameManager game = REIInGameManager.Instance as ARInGameManager;
			RELandscapeChangeTrigger2D trigger = REPoolsManager.Instance.GetLanscapeChangeTrigger();
			// The trigger goes one unit ahead of the camera, not the leader. After 0.2 s the
			// camera is already in Lava while the gameplay is still NORMAL, and LAVA_WAVE follows
			// within another second.
			trigger.Init(REGameCamera.Instance.transform.position + Vector3.right, RELevelConfig.Instance.GetLandscape(1));

			Run("wait 0.2");
			Assert.Equal("Lava", game.GetCurrentLanscapeCamera().m_landscapeName);
			Assert.Equal(ARInGameManager.GameplayTypes.NORMAL, game.CurrentGameplay);
			Run("wait 1");
			Assert.Equal(ARInGameManager.GameplayTypes.LAVA_WAVE, game.CurrentGameplay);
		}

		[Fact]
		public void LandscapeBringsItsMaterialsBackgroundAmbianceAndFlyingItsCameraView()
		{
			// The starting landscape is Plain: its materials, its ambiance clip on source 1 and a
			// camera z of -10. The precision argument 1 compares the values rounded to one
			// decimal.
			Assert.Equal("Plain", RELevelMaterialsManager.Instance.GetGroundBlockMaterial(0).name);
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<REDecorationBlock>(), b => b.m_renderer.enabled && b.m_renderer.sharedMaterial.name == "Plain");
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<REGroundBlock>(), b => b.m_renderers[0].enabled && b.m_renderers[0].sharedMaterial.name == "Plain");
			AudioSource ambiance = REAmbiantSoundsManager.Instance.m_audioSources[1];
			Assert.Equal("Plain", ambiance.clip.name);
			Assert.Equal(-10f, REGameCamera.Instance.transform.position.z, 1);

			EnterLandscape(6);
			Run("wait 1.5");
			// 1.5 s after entering landscape 6, the Flying ambiance must be playing and the camera
			// must have moved back to z -14.
			Assert.Equal("Flying", ambiance.clip.name);
			Assert.True(ambiance.isPlaying);
			Assert.Equal(-14f, REGameCamera.Instance.transform.position.z, 1);
		}

		[Fact]
		public void BannerOfANewLandscapeLeavesWhenTheGameIsOver()
		{
			Assert.Contains("GameplayName: Flappymoys", EnterLandscape(4));
			(REIInGameManager.Instance as ARInGameManager).OnGameEnd();
			// The game is ended right after the banner appears; 0.5 s later the screen must show
			// GameOverTitle and no GameplayName line.
			string screen = Run("wait 0.5", "show");
			Assert.Contains("GameOverTitle", screen);
			Assert.DoesNotContain("GameplayName", screen);
		}

		[Fact]
		public void GravityLandscapeTurnsGravityOverOnTapAndOnlyFromTheGround()
		{
			Assert.Contains("GameplayName: Gravitymoys", EnterLandscape(5));
			ARPlayableCharacter leader = Group.GetLeader();
			RELevelBlocksPoolsManager.Instance.InitLandcapeBlocks(RELevelConfig.Instance.GetLandscape(5));
			// Ground from landscape 5's block pools is laid 2 units behind and 0.5 below the
			// leader before the tap, because the flip is tested from the ground.
			RELevelBlocksPoolsManager.Instance.GetGroundBlock(20).Activate(leader.transform.position + new Vector3(-2f, -0.5f, 0f), 20f, null);
			Run("wait 0.2");
			float y = leader.transform.position.y;

			Run("tap", "wait 0.3");
			Assert.True(leader.GetComponent<Rigidbody2D>().gravityScale < 0f);
			Assert.True(leader.transform.position.y > y + 0.5f);
			// Once the leader is flipped and airborne, it cannot jump again.
			Assert.False(leader.CanJump());

			Run("wait 1");
			Assert.True(leader.IsOnTheGround);
			// After 1 s the leader has landed 5 units above its starting height (to one decimal),
			// with gravity still reversed.
			Assert.Equal(y + 5f, leader.transform.position.y, 1);
		}

		[Fact]
		public void FlyingLandscapeLiftsTheGroupUpToItsMaxHeight()
		{
			Assert.Contains("GameplayName: Bubblymoys", EnterLandscape(6));
			// The height is sampled every 0.1 s for 3 s. Its peak must fall between 4 and 7 units,
			// and the leader must still be able to jump.
			float maxY = 0f;
			for (int i = 0; i < 30; ++i)
			{
				Run("wait 0.1");
				maxY = Mathf.Max(maxY, Group.GetLeaderPosition().y);
			}
			Assert.InRange(maxY, 4f, 7f);
			Assert.True(Group.GetLeader().CanJump());
		}

		[Fact]
		public void SamouraiCutsTheObstacleItRunsIntoAndLives()
		{
			Assert.Contains("GameplayName: Brutalmoys", EnterLandscape(7));
			ARPlayableCharacter leader = Group.GetLeader();
			Assert.Equal(1.5f, leader.transform.localScale.x);
			// The obstacle sits 2 units ahead of the leader and 0.5 below; within 0.5 s it must be
			// counted as one katana cut, and the leader must survive.
			REPoolsManager.Instance.GetObstacle(0).Init(leader.transform.position + new Vector3(2f, -0.5f, 0f), Vector3.up);

			Run("wait 0.5");
			Assert.True(leader.m_isAlive);
			Assert.Equal(1, (REIInGameManager.Instance as ARInGameManager).LastGameStatsData.m_obstaclesCutKatana);
		}

		[Fact]
		public void IceSpikesLandscapeJumpsLeanForward()
		{
			Assert.Contains("GameplayName: Icymoys", EnterLandscape(3));
			ARPlayableCharacter leader = Group.GetLeader();
			float vx = leader.GetComponent<Rigidbody2D>().velocity.x;
			Run("tap", "");
			// The horizontal velocity must grow by more than 1 from its value before the tap.
			Assert.True(leader.GetComponent<Rigidbody2D>().velocity.x > vx + 1f);
		}

		[Fact]
		public void TsunamiFollowsTheGroupAndKillsACharacterLeftBehind()
		{
			Assert.Contains("GameplayName: Surfymoys", EnterLandscape(9));
			ARTsunami tsunami = ARLiquidManager.Instance.TsunamiWave;
			ARPlayableCharacter leader = Group.GetLeader();
			Run("wait 2");
			// After 2 s the tsunami must trail the leader by 5 to 7 units.
			Assert.InRange(leader.transform.position.x - tsunami.transform.position.x, 5f, 7f);

			leader.transform.position = tsunami.transform.position;
			Run("wait 0.1");
			// Putting the leader on the tsunami kills it within 0.1 s and counts one shark death.
			Assert.False(leader.m_isAlive);
			Assert.Equal(1, (REIInGameManager.Instance as ARInGameManager).LastGameStatsData.m_sharkDeath);
		}

		[Fact]
		public void LavaWaveKillsOneCharacterAtATimeThroughItsDeathTrigger()
		{
			// The jail is placed 2 units ahead of the leader; after the 2 s wait the test expects
			// a group of two.
			UnityEngine.Object.FindObjectOfType<ARCharacterJail>().Init(Group.GetLeaderPosition() + new Vector3(2f, -0.5f, 0f), 1);
			Run("wait 2");
			EnterLandscape(1);
			Transform wave = ARLiquidManager.Instance.DangerousWave.transform;
			ARPlayableCharacter[] group = UnityEngine.Object.FindObjectsOfType<ARPlayableCharacter>();
			Assert.Equal(2, Group.GetGroupSize());

			// Both well inside the wave's trigger, one above the other so they do not push each other out.
			group[0].transform.position = wave.position + new Vector3(-1f, 2f, 0f);
			group[1].transform.position = wave.position + new Vector3(-1f, -2f, 0f);
			Run("wait 0.1");
			// Both characters are inside the wave, yet only one dies in 0.1 s.
			Assert.Equal(1, Group.GetGroupSize());

			Run("wait 2");
			// The remaining character is moved one unit behind the wave. Its death must bring the
			// group to zero and the lava wave deaths to two.
			Group.GetLeader().transform.position = wave.position + Vector3.left;
			Run("wait 0.1");
			Assert.Equal(0, Group.GetGroupSize());
			Assert.Equal(2, (REIInGameManager.Instance as ARInGameManager).LastGameStatsData.m_lavaWaveDeath);
		}

		[Fact]
		public void SnowSlideAvalancheKillsACharacterItReaches()
		{
			Assert.Contains("GameplayName: Skimoys", EnterLandscape(8));
			ARPlayableCharacter leader = Group.GetLeader();
			// The avalanche is found as the ARDangerousWave in the scene; putting the leader on it
			// must kill it and count one avalanche death.
			leader.transform.position = UnityEngine.Object.FindObjectOfType<ARDangerousWave>().transform.position;
			Run("wait 0.1");
			Assert.False(leader.m_isAlive);
			Assert.Equal(1, (REIInGameManager.Instance as ARInGameManager).LastGameStatsData.m_avalancheDeath);
		}
	}
}
