/*
 * Builds gameplay-change panel contents, where each config index names a prefab in the panel
 * factory center and a sound ID. LoadPrefabInstanceAsync requests the prefab, and also the audio
 * clip when the sound ID is positive. LoadPrefabInstance fetches that same prefab, instantiates it
 * and copies the sound ID onto its ARGameplayChangePanelContent.
 */
using UnityEngine;
using UnityCustom.ResourcesManagement;
using UnityCustom.ResourcesManagement.Factories;

public class ARGameplayChangeContentFactory : IResourceFactory
{
    public ARGameplayChangeContentFactory()
    {

    }

    public override Object LoadPrefabInstance(int configIdx = 0)
    {
        ARResourcesManager resManager = (ARResourcesManager)REResourcesManager.Instance;
        ARGameplayChangePanelFactoryCenter loadCenter = resManager.m_gameplayChangePanelFactoryCenter;
        ARGameplayChangeContentFactoryConfig config = (ARGameplayChangeContentFactoryConfig)m_configs[configIdx];
        GameObject prefab = loadCenter.LoadPanelContentPrefab(config.m_prefabID);

        // A fresh copy is made on each call, so the shared prefab keeps its own values.
        GameObject prefabInstance = Object.Instantiate(prefab);

        ARGameplayChangePanelContent content = prefabInstance.GetComponent<ARGameplayChangePanelContent>();
        // The sound ID is copied even when it is zero or below and no clip was requested.
        content.SoundID = config.m_soundID;

        return content;
    }

    public override void LoadPrefabInstanceAsync(int configIdx = 0)
    {
        ARResourcesManager resManager = (ARResourcesManager)REResourcesManager.Instance;
        ARGameplayChangePanelFactoryCenter loadCenter = resManager.m_gameplayChangePanelFactoryCenter;
        ARGameplayChangeContentFactoryConfig config = (ARGameplayChangeContentFactoryConfig)m_configs[configIdx];

        loadCenter.LoadPanelContentPrefabAsync(config.m_prefabID);

        // Sound IDs of zero or below skip the audio request.
        if (config.m_soundID > 0)
        {
            resManager.m_audioClipsResources.LoadResourceAsync<AudioClip>(config.m_soundID);
        }
    }

    /// <summary>
    /// Each content is built with its config by LoadPrefabInstance and never reconfigured.
    /// </summary>
    public override void ChangeConfig(Object prefabInstance, int configIdx)
    {
        throw new System.NotSupportedException();
    }
}
