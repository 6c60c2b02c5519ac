/*
 * Loads packs and a container from Data/Packs and calls each load method twice. The first call
 * starts the load and the second polls for it, after which the loaded entries are inspected.
 * Theories run each case for prefabs from Resources and from a bundle, and for typed and untyped
 * calls.
 */
using UnityCustom;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Resource packs and their container, from built-in Resources and from an asset bundle, from Data/Packs.
	/// </summary>
	public class ResourcePacksTests : HostTest
	{
		public ResourcePacksTests() : base(TestData())
		{
		}

		/// <summary>
		/// Init runs before any load call. Each helper loads and initialises the asset again for
		/// every test.
		/// </summary>
		private static T Pack<T>(string path) where T : IResourcePack
		{
			T pack = Resources.Load<T>(path);
			pack.Init();
			return pack;
		}

		private static ResourcePackContainer Container()
		{
			ResourcePackContainer container = Resources.Load<ResourcePackContainer>("Packs/Container");
			container.Init();
			return container;
		}

		[Theory]
		[InlineData("Packs/Prefabs")]
		[InlineData("Packs/BundlePrefabs")]
		public void PolledAsyncLoadByIdTakesThePrefab(string path)
		{
			GameobjectResourcePack pack = Pack<GameobjectResourcePack>(path);
			pack.LoadResourceAsync(5);
			// The repeated call is the poll that picks up the finished load of id 5.
			pack.LoadResourceAsync(5);
			// Entry 0 must hold the very prefab that Resources gives for Engine/Fx.
			Assert.Same(Resources.Load<GameObject>("Engine/Fx"), pack.m_resources[0].m_loadedResource);
		}

		[Theory]
		[InlineData("Packs/BundleSprites", false)]
		[InlineData("Packs/BundleSprites", true)]
		public void PolledAsyncLoadByIdTakesSubAssetOfParentAndOwnAsset(string path, bool typed)
		{
			SpriteResourcePack pack = Pack<SpriteResourcePack>(path);
			// Two rounds are run: the first starts the loads and the second must collect them.
			for(int poll = 0; poll < 2; ++poll)
			{
				if(typed)
				{
					pack.LoadResourceAsync<Sprite>(1);
					pack.LoadResourceAsync<SpriteResourceHolder>(2);
				}
				else
				{
					pack.LoadResourceAsync(1);
					pack.LoadResourceAsync(2);
				}
			}
			// Id 1 yields the sprite "coin", taken from its parent asset, and id 2 yields a
			// SpriteResourceHolder asset of its own.
			Assert.Equal("coin", pack.m_resources[0].m_loadedResource.name);
			Assert.IsType<SpriteResourceHolder>(pack.m_resources[1].m_loadedResource);
		}

		[Fact]
		public void SpriteHolderPackLoadsByIdOnlyAsSpriteHolder()
		{
			SpriteHolderResourcePack pack = Pack<SpriteHolderResourcePack>("Packs/Holders");
			pack.LoadResource(1);
			pack.LoadResource(2);
			pack.LoadResourceAsync(3);
			pack.LoadResourceAsync(3);
			// Id 1 names a sprite holder, so it alone is loaded, whether by the synchronous or the
			// async call.
			Assert.IsType<SpriteResourceHolder>(pack.m_resources[0].m_loadedResource);
			// Entries 2 and 3 name a material, not a sprite holder.
			Assert.Null(pack.m_resources[1].m_loadedResource);
			Assert.Null(pack.m_resources[2].m_loadedResource);
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void ContainerPolledAsyncLoadTakesResourceBesideItsDependants(bool typed)
		{
			ResourcePackContainer container = Container();
			for(int poll = 0; poll < 2; ++poll)
			{
				if(typed)
				{
					container.LoadResourceAsync<GameObject>(5);
				}
				else
				{
					container.LoadResourceAsync(5);
				}
			}
			// One load of id 5 must leave the container's check for 2 passing and the dependant
			// container's first pack fully loaded.
			Assert.True(container.AreAllResourcesLoaded(2));
			Assert.True(Resources.Load<ResourcePackContainer>("Packs/Dependant").m_resourcesPack[0].m_resourcePack.AreAllResourcesLoaded());
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void LevelPreloadLoadsWholeDependantContainer(bool async)
		{
			ResourcePackContainer container = Container();
			for(int poll = 0; poll < 2; ++poll)
			{
				if(async)
				{
					// Both modes are called twice, so the async preload has a poll to finish on.
					container.TryPreloadResourcesAsync(2);
				}
				else
				{
					container.TryPreloadResources(2);
				}
			}
			Assert.True(Resources.Load<ResourcePackContainer>("Packs/Dependant").m_resourcesPack[0].m_resourcePack.AreAllResourcesLoaded());
		}
	}
}
