/*
 * Binds the generic resource pack to audio clips: both by-index loads go through the base sync
 * loader typed as AudioClip, while by-ID loads first map the ID to an index and call the untyped
 * base loaders.
 */
using UnityEngine;

namespace UnityCustom {
    public class AudioClipResourcePack : TResourcePack<ResourcePackItem> {

        public override void LoadResourceByIdx(int resourceIdx) {
            LoadResourceByIdxBase<UnityEngine.AudioClip>(resourceIdx);
        }

        public override void LoadResource(int resourceID) {
            int idx = m_idToIdxDictionnary[resourceID];
            LoadResourceByIdxBase(idx);
        }

        public override void LoadResourceAsyncByIdx(int resourceIdx) {
            LoadResourceByIdxBase<UnityEngine.AudioClip>(resourceIdx);
        }

        public override void LoadResourceAsync(int resourceID) {
            int idx = m_idToIdxDictionnary[resourceID];
            LoadResourceAsyncByIdxBase(idx);
        }
    }
}
