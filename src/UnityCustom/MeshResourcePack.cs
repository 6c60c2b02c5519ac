/*
 * Parent-child resource pack for meshes, adding nothing to its generic base.
 */
namespace UnityCustom {
    public class MeshResourcePack : TParentResourcePack<SubResourcePackItem, ParentResourcePackItem> {
    }
}
