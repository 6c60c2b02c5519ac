/*
 * Resource pack for MeshHolder assets: by-index loads, sync and async, use the base loaders typed
 * as MeshHolder, while by-ID loads map the ID to an index and call the untyped base loaders.
 */
using UnityEngine;

namespace UnityCustom {
    public class MeshHolderResourcePack : TResourcePack<ResourcePackItem> {

        public override void LoadResourceByIdx(int resourceIdx) {
            LoadResourceByIdxBase<MeshHolder>(resourceIdx);
        }

        public override void LoadResource(int resourceID) {
            int idx = m_idToIdxDictionnary[resourceID];
            LoadResourceByIdxBase(idx);
        }

        public override void LoadResourceAsyncByIdx(int resourceIdx) {
            LoadResourceAsyncByIdxBase<MeshHolder>(resourceIdx);
        }

        public override void LoadResourceAsync(int resourceID) {
            int idx = m_idToIdxDictionnary[resourceID];
            LoadResourceAsyncByIdxBase(idx);
        }
    }
}
