/*
 * Resource pack for materials: by-index loads use the base loaders typed as Material, while by-ID
 * loads map the ID to an index and call the untyped base loaders.
 */
using UnityEngine;

namespace UnityCustom {
	public class MaterialResourcePack : TResourcePack<ResourcePackItem> {

		public override void LoadResourceByIdx(int resourceIdx) {
			LoadResourceByIdxBase<UnityEngine.Material>(resourceIdx);
		}

        public override void LoadResource(int resourceID) {
            int idx = m_idToIdxDictionnary[resourceID];
            LoadResourceByIdxBase(idx);
		}

		public override void LoadResourceAsyncByIdx(int resourceIdx) {
			LoadResourceAsyncByIdxBase<UnityEngine.Material>(resourceIdx);
		}

		public override void LoadResourceAsync(int resourceID) {
            int idx = m_idToIdxDictionnary[resourceID];
			LoadResourceAsyncByIdxBase(idx);
		}
    }
}
