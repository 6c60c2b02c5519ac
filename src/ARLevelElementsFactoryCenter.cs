/*
 * Serves sprites from one pack container chosen by a serialized index. Sprites are fetched one ID
 * at a time, or PreloadPaintSprites requests every sprite in one pack of that container.
 */
using UnityEngine;
using UnityCustom.ResourcesManagement;
using UnityCustom.ResourcesManagement.Factories;

public class ARLevelElementsFactoryCenter : FactoryCenter
{
    [SerializeField]
    private int m_spritesPackContainerIdx = 0;

    /// <summary>
    /// Not serialized and never assigned here, so paint sprites come from pack 0.
    /// </summary>
    private int m_paintSpritesPackIdx = 0;

    public ARLevelElementsFactoryCenter()
    {

    }

    public Sprite GetSprite(int spriteID)
    {
        return m_resourcesPackContainers[m_spritesPackContainerIdx]
            .GetResource<Sprite>(spriteID);
    }

    public void LoadSpriteAsync(int spriteID)
    {
        m_resourcesPackContainers[m_spritesPackContainerIdx]
            .LoadResourceAsync(spriteID);
    }

    public void PreloadPaintSprites()
    {
        m_resourcesPackContainers[m_spritesPackContainerIdx]
            .m_resourcesPack[m_paintSpritesPackIdx].m_resourcePack.LoadAllResourcesAsync<Sprite>();
    }
}
