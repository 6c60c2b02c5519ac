/*
 * Parent-child resource pack for sprites, adding nothing to its generic base.
 */
namespace UnityCustom {
    public class SpriteResourcePack : TParentResourcePack<SubResourcePackItem, ParentResourcePackItem> {
    }
}
