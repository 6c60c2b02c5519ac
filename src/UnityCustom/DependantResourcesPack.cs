/*
 * Pairs a resource ID with the pack container that holds it.
 */
namespace UnityCustom {

    public class DependantResourcesPack
    {
        public int m_resourceId;
        public ResourcePackContainer m_resourcePackContainer;
    }
}
