/*
 * Resource pack for SpriteResourceHolder assets. Every load path, by index or by ID and sync or
 * async, passes SpriteResourceHolder as the type to the base loaders, and ID calls first map the
 * ID to an index.
 */
using UnityEngine;

namespace UnityCustom {
    public class SpriteHolderResourcePack : TResourcePack<ResourcePackItem> {

        public override void LoadResourceByIdx(int resourceIdx) {
            LoadResourceByIdxBase<SpriteResourceHolder>(resourceIdx);
        }

        public override void LoadResource(int resourceID) {
            int idx = m_idToIdxDictionnary[resourceID];
            LoadResourceByIdxBase<SpriteResourceHolder>(idx);
        }

        public override void LoadResourceAsyncByIdx(int resourceIdx) {
            LoadResourceAsyncByIdxBase<SpriteResourceHolder>(resourceIdx);
        }

        public override void LoadResourceAsync(int resourceID) {
            int idx = m_idToIdxDictionnary[resourceID];
            LoadResourceAsyncByIdxBase<SpriteResourceHolder>(idx);
        }
    }
}
