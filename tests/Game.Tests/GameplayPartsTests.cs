using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Parts of the gameplay: the game camera's views (Data/GameplayParts), characters, group objects, sounds and in-game tips.
	/// </summary>
	public class GameplayPartsTests : HostTest
	{
		private static ARGameCamera Camera(int viewID)
		{
			EngineHost.ResourcesRoot = TestData();
			Transform parts = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("GameplayParts/Camera")).transform;
			ARGameCamera camera = parts.GetChild(4).GetComponent<ARGameCamera>();
			camera.SetMainTarget(parts.GetChild(1));
			camera.InitCamera(0f, viewID);
			return camera;
		}

		private static float ChildHeight(ARGameCamera camera, int child)
		{
			return camera.transform.parent.GetChild(2 + child).position.y - camera.transform.position.y;
		}

		[Fact]
		public void CameraPullBackWithDifficultyCountsOnce()
		{
			ARGameCamera camera = Camera(1);
			camera.ChangeSpeed(0f);
			EngineHost.Wait(2f);
			// View 1 looks down by 30 degrees: a pull-back of 4 raises the camera by 2 over its offset of 3.
			Assert.Equal(5f, camera.transform.position.y, 1);

			// Leaving the view, the blend starts from there.
			camera.ChangeView(0);
			EngineHost.Wait(0.05f);
			Assert.InRange(camera.transform.position.y, 4.7f, 5f);
		}

		[Fact]
		public void EveryChildCameraBlendsToTheNewView()
		{
			ARGameCamera camera = Camera(0);
			camera.ChangeView(1);
			EngineHost.Wait(1.5f);
			Assert.Equal(4f, ChildHeight(camera, 0), 1);
			Assert.Equal(4f, ChildHeight(camera, 1), 1);
		}

		[Fact]
		public void ChildCameraLeavingAViewThatDoesNotOverrideBlendsFromViewZero()
		{
			ARGameCamera camera = Camera(2);
			camera.ChangeView(1);
			EngineHost.Wait(0.5f);
			Assert.InRange(ChildHeight(camera, 0), 1f, 3f);
		}

		[Fact]
		public void ForcedViewChangeBlendsTowardTheNewViewsPullBack()
		{
			ARGameCamera camera = Camera(0);
			camera.ChangeView(2);
			EngineHost.Wait(0.8f);
			camera.ForceChangeView(1);
			EngineHost.Wait(0.3f);
			// Half way from view 2 (depth -10) to view 1 (depth -14, pulled back by 4 * cos 30).
			Assert.Equal(-13.7f, camera.transform.position.z, 0);
		}

		private static void Box(Vector3 position, bool isTrigger)
		{
			GameObject box = new GameObject("Box");
			box.layer = 8;
			box.transform.position = position;
			box.AddComponent<BoxCollider2D>().isTrigger = isTrigger;
		}

		[Fact]
		public void GroundRayOfACharacterFindsTheGroundBeyondATrigger()
		{
			ARCharacterRaycast2D raycasts = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Game/Characters/Character0")).GetComponent<ARCharacterRaycast2D>();
			raycasts.transform.position = new Vector3(0f, -100f, 0f);
			Box(new Vector3(0f, -103f, 0f), true);
			Box(new Vector3(0f, -106f, 0f), false);

			raycasts.GetLastGroundHitNoTrigger();
			// From the feet, 0.45 below the character, to the ground's top at -105.5.
			Assert.Equal(5.05f, raycasts.GetGroundDistance(), 2);
		}

		/// <summary>
		/// A sounds player of two sources at the menu: sound 0 takes a free source, sound 1 is pinned to source 1.
		/// </summary>
		private static RESoundsPlayer SoundsPlayer()
		{
			StartToHome();
			RESoundsPlayer player = new GameObject("Sounds").AddComponent<RESoundsPlayer>();
			player.m_audioSources = new AudioSource[2];
			player.m_sounds = new[] { new RESoundsPlayer.AmbiantSoundInfo { m_clipID = 2 }, new RESoundsPlayer.AmbiantSoundInfo { m_clipID = 2, m_audioSourceIdx = 1 } };
			player.Init();
			return player;
		}

		[Fact]
		public void SoundPreparedOnAnIdleSourceStartsWhenSourcesResume()
		{
			RESoundsPlayer player = SoundsPlayer();
			player.PlaySound(0, false);
			Assert.False(player.m_audioSources[0].isPlaying);
			player.ResumeAllPlayingSources();
			Assert.True(player.m_audioSources[0].isPlaying);
		}

		[Fact]
		public void StoppingAPinnedSoundNotYetPlayedDoesNothing()
		{
			RESoundsPlayer player = SoundsPlayer();
			player.StopSound(1);
			player.PlaySound(1);
			Assert.True(player.m_audioSources[1].isPlaying);
		}

		[Fact]
		public void SkippedTipIsNotShownWhenATriggerCheckedBeforeIsPassedAgain()
		{
			HostCommands.Start();
			Run("wait 5", "click CloseRewardButton", "click PlayButton", "wait 1");
			RETutorialTriggerInfo first = new RETutorialTriggerInfo { tutorialID = 1 }, second = new RETutorialTriggerInfo { tutorialID = 1 };
			float x = ARCharactersManager.Instance.GetLeaderPosition().x;
			RETutorialManager.Instance.DisplayIngameTutorial(first, x + 1000f);
			RETutorialManager.Instance.DisplayIngameTutorial(second, x + 1000f);
			RETutorialManager.Instance.CompleteAllTutorials();

			RETutorialManager.Instance.DisplayIngameTutorial(second, x);
			Assert.DoesNotContain("TutorialPanel", Run("wait 0.5", "show"));
		}

		[Fact]
		public void GroupObjectGivenANewIdleSoundPlaysItAtItsNextInit()
		{
			HostCommands.Start();
			Run("wait 5", "click CloseRewardButton", "click PlayButton", "wait 1");
			// The test's own group object, with an idle sound source, from Data/GameplayParts (a path of its own).
			GameObject prefab = Resources.Load<GameObject>(System.IO.Path.Combine(TestData(), "GameplayParts", "GroupObject"));
			ARGroupTriggerableObject groupObject = UnityEngine.Object.Instantiate(prefab).GetComponent<ARGroupTriggerableObject>();
			groupObject.Init(Vector3.zero, Vector3.up, false, null, Vector3.forward);

			groupObject.UpdateSoundIDs(11, -1);
			groupObject.Init(Vector3.zero, Vector3.up, false, null, Vector3.forward);
			AudioSource idle = groupObject.GetComponent<AudioSource>();
			Assert.Same(REResourcesManager.Instance.GetAudioClip(11), idle.clip);
			Assert.True(idle.isPlaying);
		}

		[Fact]
		public void BatWindPushesOnlyOnceTheBatHasTakenItsNewPose()
		{
			HostCommands.Start();
			Run("wait 5");
			RETutorialManager.Instance.CompleteAllTutorials();
			Run("click PlayButton", "wait 1");
			REPoolsManager.Instance.GetLanscapeChangeTrigger().Init(ARCharactersManager.Instance.GetLeaderPosition() + Vector3.right, RELevelConfig.Instance.GetLandscape(4));
			Run("wait 2");
			ARWindBat bat = UnityEngine.Object.FindObjectOfType<ARWindBat>();
			Transform pose = bat.transform.GetChild(0);
			// A free body held under the bat, in its wind, frame after frame.
			Rigidbody2D body = new GameObject("Body").AddComponent<Rigidbody2D>();
			body.gravityScale = 0f;
			body.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
			System.Func<bool, int, bool> hold = (bool tilted, int frames) =>
			{
				for (int i = 0; i < frames && (pose.up.y < 0.9999f) == tilted; ++i)
				{
					body.transform.position = bat.transform.position + 4f * Vector3.down;
					EngineHost.Frame();
				}
				return pose.up.y < 0.9999f;
			};
			// Out of any phase, then up to the frame the bat begins to tilt for a new one (it takes half a second).
			hold(true, 600);
			hold(false, 600);
			body.velocity = Vector2.zero;

			Assert.True(hold(true, 18));
			Assert.Equal(0f, body.velocity.y);
			// Its wind blows 0.3 s after it has taken the pose.
			hold(true, 42);
			Assert.NotEqual(0f, body.velocity.y);
		}

		[Fact]
		public void EveryGameplayHasItsName()
		{
			Assert.Equal("Surfymoys", ARInGameManager.GetNameFromGameplayId((int)ARInGameManager.GameplayTypes.TSUNAMI));
		}
	}
}
