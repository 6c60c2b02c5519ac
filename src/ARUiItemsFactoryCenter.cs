using UnityEngine;
using UnityCustom.ResourcesManagement.Factories;

/// <summary>
/// Menu UI items: row prefabs and icons by id; packs follow the enum order.
/// </summary>
public class ARUiItemsFactoryCenter : FactoryCenter
{
    public enum ResourcePacksIDs
    {
        PREFABS,
        SPRITES
    }

    public GameObject GetUiItemPrefab(int prefabID)
    {
        return m_resourcesPackContainers[(int)ResourcePacksIDs.PREFABS].GetResource<GameObject>(prefabID);
    }

    public Sprite GetSprite(int spriteID)
    {
        return m_resourcesPackContainers[(int)ResourcePacksIDs.SPRITES].GetResource<Sprite>(spriteID);
    }
}
