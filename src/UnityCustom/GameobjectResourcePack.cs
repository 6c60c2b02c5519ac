/*
 * Resource pack for GameObject prefabs whose items also carry pool sizes. Loading goes to the base
 * loaders typed as GameObject, after mapping an ID to an index where needed. The getters return
 * the starting and maximum pool sizes stored on each item, either alone or together with the
 * prefab itself.
 */
using UnityEngine;

namespace UnityCustom {
    public class GameobjectResourcePack : TResourcePack<PoolableResourcePackItem> {

        public override void LoadResourceByIdx(int resourceIdx) {
            LoadResourceByIdxBase<UnityEngine.GameObject>(resourceIdx);
        }

        public override void LoadResource(int resourceID) {
            int idx = m_idToIdxDictionnary[resourceID];
            LoadResourceByIdxBase(idx);
        }

        public override void LoadResourceAsyncByIdx(int resourceIdx) {
            LoadResourceAsyncByIdxBase<UnityEngine.GameObject>(resourceIdx);
        }

        public override void LoadResourceAsync(int resourceID) {
            int idx = m_idToIdxDictionnary[resourceID];
            LoadResourceAsyncByIdxBase(idx);
        }

        /// <summary>
        /// The index-based getters read the item directly, so an index outside m_resources throws
        /// rather than returning a default.
        /// </summary>
        public int GetStartingPoolSizeByIdx(int resourceIdx) { return m_resources[resourceIdx].m_startPoolSize; }
        public int GetMaxPoolSizeByIdx(int resourceIdx) { return m_resources[resourceIdx].m_maxPoolSize; }

        public int GetStartingPoolSize(int resourceId) { return m_resources[m_idToIdxDictionnary[resourceId]].m_startPoolSize; }
        public int GetMaxPoolSize(int resourceId) { return m_resources[m_idToIdxDictionnary[resourceId]].m_maxPoolSize; }

        /// <summary>
        /// Both out values and the prefab come from the same mapped index. For example, if ID 7
        /// maps to index 2, the call yields item 2's pool sizes and item 2's asset.
        /// </summary>
        public UnityEngine.GameObject GetResource(int resourceID, out int startPoolSize, out int maxPoolSize) { 
            int idx = m_idToIdxDictionnary[resourceID];
            startPoolSize = m_resources[idx].m_startPoolSize; 
            maxPoolSize = m_resources[idx].m_maxPoolSize; return GetResourceByIdxBase<UnityEngine.GameObject>(idx);
        }

        public UnityEngine.GameObject GetResourceByIdx(int resourceIdx, out int startPoolSize, out int maxPoolSize) { 
            startPoolSize = m_resources[resourceIdx].m_startPoolSize;
            maxPoolSize = m_resources[resourceIdx].m_maxPoolSize; 
            return GetResourceByIdxBase<UnityEngine.GameObject>(resourceIdx);
        }
    }
}
