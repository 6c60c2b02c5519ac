using UnityEngine;

/// <summary>
/// Here are saved all achievement items set and families.
/// Filled in the editor. Using entities as sub-assets for clear separation of concerns at the engine level.
/// </summary>
public class REAchievementsFamiliesContainer : ScriptableObject
{
    [System.Serializable]
    public class AchievementItemFamily
    {
        public string familyName;
        public int familyId;
        public int m_statsLinkedId;

        public REAchievementItem[] itemsInFamily = null;
        public string saveKey;
        public bool addLevelToTitle;

        /// <summary>
        /// Runtime-only validation state, reset whenever the asset is reloaded, because it is not
        /// serialized.
        /// </summary>
        [System.NonSerialized]
        public bool m_wasValidationChecked;

        [System.NonSerialized]
        public int m_lastLevelValidated;
    }

    [SerializeField]
    public AchievementItemFamily[] m_achievementItemsFamilies;

    void OnDestroy()
    {
        if (m_achievementItemsFamilies != null)
        {
            System.Array.Clear(m_achievementItemsFamilies, 0, m_achievementItemsFamilies.Length);
            m_achievementItemsFamilies = null;
        }
    }
}
