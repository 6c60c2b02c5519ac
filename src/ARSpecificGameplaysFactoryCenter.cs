using UnityEngine;
using UnityCustom;
using UnityCustom.ResourcesManagement.Factories;

/// <summary>
/// Resources of the specific gameplays: the flappy bat and the waves, each built by its factory
/// from the shared prefab and material containers. A wave id is a config index of the wave
/// factory.
/// </summary>
public class ARSpecificGameplaysFactoryCenter : FactoryCenter
{
	[SerializeField]
	private int m_prefabsPackContainerIdx = 0;
	[SerializeField]
	private int m_materialsPackContainerIdx = 1;

	[SerializeField]
	private int m_batFactoryIdx = 0;
	[SerializeField]
	private int m_waveFactoryIdx = 1;

	public ResourcePackContainer GetPrefabsPackContainer()
	{
		return m_resourcesPackContainers[m_prefabsPackContainerIdx];
	}

	public ResourcePackContainer GetMaterialPackContainer()
	{
		return m_resourcesPackContainers[m_materialsPackContainerIdx];
	}

	#region Bat

	public void LoadBatAsync()
	{
		m_factoriesInfo[m_batFactoryIdx].factory.LoadPrefabInstanceAsync();
	}

	public GameObject GetBatPrefab(out int startPoolSize, out int maxPoolSize)
	{
		return (m_factoriesInfo[m_batFactoryIdx].factory as ARBatFactory).GetBatPrefab(out startPoolSize, out maxPoolSize);
	}

	public void ChangeBatConfig(ARWindBat bat, int configIdx)
	{
		m_factoriesInfo[m_batFactoryIdx].factory.ChangeConfig(bat, configIdx);
	}

	#endregion

	#region Waves

	public void LoadWaveAsync(int waveId)
	{
		m_factoriesInfo[m_waveFactoryIdx].factory.LoadPrefabInstanceAsync(waveId);
	}

	public int GetWavesPrefabsCnt()
	{
		return m_factoriesInfo[m_waveFactoryIdx].factory.GetConfigsCnt();
	}

	public GameObject GetWavePrefab(int waveId, out int startPoolSize, out int maxPoolSize)
	{
		return (m_factoriesInfo[m_waveFactoryIdx].factory as ARWaveFactory).GetWavePrefab(waveId, out startPoolSize, out maxPoolSize);
	}

	public void ChangeWaveConfig(ARIWave wave, int waveId)
	{
		m_factoriesInfo[m_waveFactoryIdx].factory.ChangeConfig(wave, waveId);
	}

	#endregion
}
