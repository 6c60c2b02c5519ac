/*
 * Gives access to gameplay-change panel contents. The prefab container and the content factory are
 * picked by serialized indices into the base center's lists. The panel change ID given to the Get
 * and Load methods is passed straight on as the factory's config index. Valid IDs therefore run
 * from 0 to GetPanelContentsCount() minus one.
 */
using UnityEngine;
using UnityCustom.ResourcesManagement.Factories;

public class ARGameplayChangePanelFactoryCenter : FactoryCenter
{
    [SerializeField]
    private int m_prefabsPackContainerIdx = 0;

    [SerializeField]
    private int m_gameplayChangePanelContentFactoryIdx = 0;

    public ARGameplayChangePanelFactoryCenter()
    {

    }

    public void LoadPanelContentPrefabAsync(int prefabId)
    {
        m_resourcesPackContainers[m_prefabsPackContainerIdx].LoadResourceAsync<GameObject>(prefabId);
    }

    public GameObject LoadPanelContentPrefab(int prefabId)
    {
        return m_resourcesPackContainers[m_prefabsPackContainerIdx].GetResource<GameObject>(prefabId);
    }

    public ARGameplayChangePanelContent GetGameplayPanelChangeContent(int panelChangeId)
    {
        // The as cast yields null if the factory returns some other type.
        return m_factoriesInfo[m_gameplayChangePanelContentFactoryIdx].factory.LoadPrefabInstance(panelChangeId) as ARGameplayChangePanelContent;
    }

    public void LoadGameplayPanelChangeContentAsync(int panelChangeId)
    {
        m_factoriesInfo[m_gameplayChangePanelContentFactoryIdx].factory.LoadPrefabInstanceAsync(panelChangeId);
    }

    public int GetPanelContentsCount()
    {
        return m_factoriesInfo[m_gameplayChangePanelContentFactoryIdx].factory.GetConfigsCnt();
    }
}
