/*
 * Resource pack that loads its items as components of type T. Each call hands off to the base
 * component loaders, and ID-based calls first map the ID to an index. Only the ID-based async call
 * uses the async component loader.
 */
using UnityEngine;

namespace UnityCustom {
    public class EmptyGameobjectResourcePack<T> : TResourcePack<ResourcePackItem> where T : UnityEngine.Component {

        public override void LoadResourceByIdx(int resourceIdx) {
            LoadComponentResourceByIdx<T>(resourceIdx);
        }

        public override void LoadResource(int resourceID) {
            int idx = m_idToIdxDictionnary[resourceID];
            LoadComponentResourceByIdx<T>(idx);
        }

        public override void LoadResourceAsyncByIdx(int resourceIdx) {
            LoadComponentResourceByIdx<T>(resourceIdx);
        }

        public override void LoadResourceAsync(int resourceID) {
            int idx = m_idToIdxDictionnary[resourceID];
            LoadComponentResourceAsyncByIdx<T>(idx);
        }
    }
}
