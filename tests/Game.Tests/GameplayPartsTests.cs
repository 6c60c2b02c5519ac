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
	}
}
