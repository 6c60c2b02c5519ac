/*
 * Each test starts the game from the splash screen and marks every tutorial as done. It then
 * presses Play and waits one second, so a run's managers, pools and level data exist. After that
 * it works on one part of level building directly, often through reflection on non-public members.
 * The Blocks shortcut reaches the ground block factory center. The last two tests pass only if
 * preloading, loading and scene loading run to the end without throwing.
 */
using System.Collections;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Level building in a run: obstacles, their pools and materials, ground blocks and their resources.
	/// </summary>
	public class LevelBuildingTests : HostTest
	{
		public LevelBuildingTests()
		{
			HostCommands.Start();
			Run("wait 5");
			// Tutorials are completed before Play, so the run built next opens with no tip on
			// screen.
			RETutorialManager.Instance.CompleteAllTutorials();
			Run("click PlayButton", "wait 1");
		}

		private static REGroundBlockFactoryCenter Blocks { get { return REResourcesManager.Instance.m_groundBlockFactoryCenter; } }

		[Fact]
		public void ObstacleRendererTakesTheLandscapesObstacleMaterial()
		{
			Material ground = Resources.Load<Material>("Game/LevelMaterials/Plain");
			Material obstacles = Resources.Load<Material>("Game/LevelMaterials/Lava");
			// The landscape materials field is non-public, so it is read by reflection and slot 0
			// is rewritten in place. The third object type gets Lava and the other two get Plain,
			// so only a Lava result shows that the obstacle's slot was used.
			FieldInfo slots = typeof(RELevelMaterialsManager).GetField("m_activeLandscapeMaterials", BindingFlags.NonPublic | BindingFlags.Instance);
			RELevelMaterialsManager.LandscapeMaterials current = ((RELevelMaterialsManager.LandscapeMaterials[])slots.GetValue(RELevelMaterialsManager.Instance))[0];
			current.m_materialsPerObjectType = new Material[][] { new[] { ground }, new[] { ground }, new[] { obstacles } };
			REMaterialTypesContainer.Instance.m_objectsMaterialsType[(int)REMaterialTypesContainer.ObjectType.Obstacles].m_objectsMaterialsType[0].m_renderersMaterialsType = new[] { new REMaterialTypesContainer.RendererMaterialsType(1) };
			REObstacle wood = REPoolsManager.Instance.GetObstacle(0);
			// An added MeshRenderer gives the obstacle exactly one renderer for
			// SetObstacleMaterials to set.
			wood.m_renderersInfo = new[] { new REObstacle.RendererInfo { renderer = wood.gameObject.AddComponent<MeshRenderer>() } };

			(RELevelMaterialsManager.Instance as ARLevelMaterialsManager).SetObstacleMaterials(wood);

			// Assert.Same compares references, so the renderer must hold the Lava asset that was
			// loaded above.
			Assert.Same(obstacles, wood.m_renderersInfo[0].renderer.sharedMaterial);
		}

		[Fact]
		public void SpawnRequestWithOnlyAPremadeChoiceSpawnsThatObstacle()
		{
			Vector3 position = ARCharactersManager.Instance.GetLeaderPosition() + new Vector3(30f, 0f, 0f);
			// The request names obstacle 2, placed 30 units ahead of the leader. SpawnObstacle is
			// private, so it is called by reflection.
			REObstaclesManager.ObstacleToSpawn request = new REObstaclesManager.ObstacleToSpawn(position, Vector3.up, 0, false, 2, -1);
			MethodInfo spawn = typeof(ARObstaclesManager).GetMethod("SpawnObstacle", BindingFlags.NonPublic | BindingFlags.Instance);

			Assert.True((bool)spawn.Invoke(REObstaclesManager.Instance, new object[] { request }));
			// The spawned obstacle is found among all live obstacles by its id together with the
			// exact position asked for.
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<REObstacle>(), o => o.m_obstacleID == 2 && o.m_spawnPosition == position);
		}

		[Fact]
		public void BlockPartsComeFromTheAdditionalPartsContainer()
		{
			// Index 0 makes both the parts count and the first part prefab come from resource pack
			// container 0.
			Blocks.m_additionalPartPrefabsContainerIdx = 0;
			int start, max;

			Assert.Equal(Blocks.m_resourcesPackContainers[0].GetResourcesCnt(), Blocks.GetGroundBlocksPartsCnt());
			Assert.Equal("Flat", Blocks.GetGroundBlockPartPrefab(0, out start, out max).name);
			Assert.Equal(8, max);
		}

		[Fact]
		public void BlockWithoutAdditionalPartsPreloadsAndLoadsItsResources()
		{
			REGroundBlockFactory factory = Blocks.m_factoriesInfo[0].factory as REGroundBlockFactory;
			(factory.GetFactoryConfigByIdx(0) as REGroundBlockFactoryConfig).m_additionalPartsInfo = null;
			RELandscapeInfo landscape = RELevelConfig.Instance.GetLandscapeInfo(0);

			IEnumerator preload = Blocks.PreloadGroundBlockResources(0, landscape);
			// The preload coroutine is stepped to its end by hand, with no frames in between,
			// before the synchronous load runs.
			while (preload.MoveNext())
			{
			}
			Blocks.LoadGroundBlockResources(0, landscape);
		}

		[Fact]
		public void SceneLoadingGoesOnWithoutAnObstacleFactory()
		{
			// Without an obstacle factory center, OnSceneLoading for scene 2 must still return.
			REResourcesManager.Instance.m_obstacleFactoryCenter = null;

			REResourcesManager.Instance.OnSceneLoading(2);
		}
	}
}
