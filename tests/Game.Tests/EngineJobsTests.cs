/*
 * Each test starts from the base host built with TestData() and then a fresh instance of the
 * Engine/World prefab. The tests then check five areas against the Engine data: resource packs
 * loaded per level, component pools sized from an info list, localized time and distance text, the
 * loading panel's timing and fx instances cloned from their prefab. Pools are built directly from
 * the resources manager's waterfall fx list, and containers are loaded from Engine/Container.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityCustom;
using UnityCustom.Localization;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Resource packs, pools, localization formatting, the loading panel and prefab instances, from Data/Engine.
	/// </summary>
	public class EngineJobsTests : HostTest
	{
		/// <summary>
		/// The base constructor runs first, so the World prefab is instantiated on top of the host
		/// that TestData() set up.
		/// </summary>
		public EngineJobsTests() : base(TestData())
		{
			UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Engine/World"));
		}

		private static ResourcePackContainer Container()
		{
			// Every helper call runs Init on the loaded container before a test uses it.
			ResourcePackContainer container = Resources.Load<ResourcePackContainer>("Engine/Container");
			container.Init();
			return container;
		}

		private static TPoolableComponentPool<REPoolableFX> FxPool()
		{
			PoolableResourceInfoList infos = REResourcesManager.Instance.m_waterfallFxInfos;
			// Entry 0 of the waterfall fx list gives the pool's maximum size, prefab and starting
			// size; the last test shows that this entry allows two live instances.
			return new TPoolableComponentPool<REPoolableFX>(infos.GetPoolSize(0), infos.GetPrefab(0), infos.GetStartingPoolSize(0));
		}

		[Fact]
		public void ContainerPreloadsLevelPackAndGivesPrefabFromPackPath()
		{
			ResourcePackContainer container = Container();
			// Level 2's pack starts out not loaded, so the true result after TryPreloadResources
			// comes from that call alone.
			Assert.False(container.AreAllResourcesLoaded(2));

			container.TryPreloadResources(2);
			Assert.True(container.AreAllResourcesLoaded(2));
			// Id 5 comes from level 2's pack: the Fx prefab, with starting size 1 and maximum 2.
			GameObject prefab = container.GetPoolableResource(5, out int start, out int max);
			Assert.Same(Resources.Load<GameObject>("Engine/Fx"), prefab);
			Assert.Equal(1, start);
			Assert.Equal(2, max);
		}

		[Fact]
		public void PoolReusesReleasedInstanceAfterResettingIt()
		{
			TPoolableComponentPool<REPoolableFX> pool = FxPool();
			REPoolableFX fx = pool.AllocateOrCreate();
			ParticleSystem sparks = fx.GetComponentInChildren<ParticleSystem>();
			fx.Init(new Vector3(1, 2, 0), Vector3.zero);
			Assert.True(sparks.isPlaying);

			// Releasing must stop the particle system that Init started, and the same instance
			// must be the next one handed out.
			pool.ReleasePoolable(fx);
			Assert.False(sparks.isPlaying);
			Assert.Same(fx, pool.AllocateOrCreate());
		}

		[Fact]
		public void LocalizationFormatsTimesAndDistances()
		{
			// The invariant culture keeps the decimal point in "1.50 km" the same on any machine.
			// Worked example: 3725 s is 1 h, 2 min, 5 s, and minutes and seconds come out padded
			// to two digits.
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			LocalizationManager loc = LocalizationManager.Instance;
			Assert.Equal("1 h 02 min 05 s", loc.FormatSecondsToTime(3725, new StringBuilder()));
			Assert.Equal("0 s", loc.FormatSecondsToTime(0, new StringBuilder()));
			Assert.Equal("1.50 km", loc.FormatMetersToDistance(1500, new StringBuilder()));
			Assert.Equal("Best: 800 m", loc.FormatAndReplaceMetersToDistance(800, new StringBuilder("Best: {d}"), "{d}"));
		}

		[Fact]
		public void LoadingPanelCallsBackAfterStartAnimAndDestroysItselfAfterHideDelay()
		{
			RELoadingPanel panel = UnityEngine.Object.FindObjectOfType<RELoadingPanel>();
			bool ended = false;
			panel.DisplayLoadingPanel(0, () => ended = true);
			Transform spinner = panel.transform.GetChild(0);
			// The callback must not have fired at 0.4 s but must have fired by 0.6 s, with the
			// spinner turned past 45 degrees by then.
			EngineHost.Wait(0.4f);
			Assert.False(ended);
			EngineHost.Wait(0.2f);
			Assert.True(ended);
			Assert.True(spinner.localEulerAngles.z > 45f);

			panel.Hide();
			EngineHost.Wait(0.9f);
			// A destroyed Unity object compares equal to null through Unity's == operator, so
			// these checks use == and != and not Assert.Null. The panel must outlive 0.9 s after
			// Hide and be gone by 1.1 s.
			Assert.True(panel != null);
			EngineHost.Wait(0.2f);
			Assert.True(panel == null);
		}

		[Fact]
		public void InfoListInstanceIsCloneWithItsOwnInnerReferences()
		{
			GameObject prefab = Resources.Load<GameObject>("Engine/Fx");
			GameObject clone = REResourcesManager.Instance.m_waterfallFxInfos.GetInstance(0);
			REPoolableFX fx = clone.GetComponent<REPoolableFX>();
			Assert.NotSame(prefab, clone);
			Assert.Equal(7, fx.m_fxID);

			fx.Init(new Vector3(3, 0, 0), Vector3.zero);
			Assert.Equal(3f, clone.transform.localPosition.x);
			Assert.True(clone.GetComponentInChildren<ParticleSystem>().isPlaying);
			// The prefab's own particle system stays stopped, which shows that the clone's child
			// is a separate copy.
			Assert.False(prefab.GetComponentInChildren<ParticleSystem>().isPlaying);
		}

		[Fact]
		public void ContainerLoadByIdUsesPackPathAndUnknownIdThrows()
		{
			ResourcePackContainer container = Container();
			container.LoadResource(5);
			Assert.True(container.AreAllResourcesLoaded(2));
			// An id that no pack holds throws KeyNotFoundException; it does not return null.
			Assert.Throws<KeyNotFoundException>(() => container.GetResource<GameObject>(9));
		}

		[Fact]
		public void ExhaustedPoolCreatesUpToCapacityThenGivesNull()
		{
			TPoolableComponentPool<REPoolableFX> pool = FxPool();
			REPoolableFX first = pool.AllocateOrCreate();
			REPoolableFX second = pool.AllocateOrCreate();
			Assert.NotNull(second);
			Assert.NotSame(first, second);
			// With both allowed instances in use, a third request gives null rather than a new
			// object.
			Assert.Null(pool.AllocateOrCreate());
		}
	}
}
