/*
 * Loads the localized text container that matches the player's language and resolves integer
 * string ids through it. It also formats durations and distances using localized unit words. On
 * Awake it builds a map from each string id to its position in m_idsValues and hands that map to
 * the container loaded from Resources. ChangeLanguage reloads the container and raises
 * OnLanguageChanged with the new texts and font. The formatting methods all write into a
 * caller-supplied StringBuilder. The FormatAndReplace variants first take the builder's current
 * text as a template, build the formatted value, and then substitute it for a placeholder in that
 * template.
 */
namespace UnityCustom.Localization
{
    using System.Collections.Generic;
    using UnityEngine;
    using System.Text;

    public class LocalizationManager : Singleton<LocalizationManager>
    {
        #region Localization Data
        /// <summary>
        /// Concatenated directly with textContainerPath, with no separator added.
        /// </summary>
        [SerializeField] string m_textsContainersResourcePath;
        [SerializeField] TextContainersInfo[] m_textContainers;
        /// <summary>
        /// The position of an id in this array is the index the container receives through
        /// m_stringIDsToIdx.
        /// </summary>
        [SerializeField] int[] m_idsValues;
        Dictionary<int, int> m_stringIDsToIdx;
        LocalizedTextsContainer m_loadedTextsContainer;
        /// <summary>
        /// Stays -1 until LoadTextContainer runs, so calling GetCurrentFont before then indexes -1
        /// and throws.
        /// </summary>
        int m_loadedTextsContainerIdx = -1;

        public delegate void OnLanguageChangedDelegate(LocalizedTextsContainer newStrings, Font newFont);
        /// <summary>
        /// Raised only by ChangeLanguage; the initial load in Awake does not raise it.
        /// </summary>
        public static event OnLanguageChangedDelegate OnLanguageChanged;

        [System.Serializable]
        public struct TextContainersInfo
        {
            public string textContainerPath;
            public SystemLanguage mainLanguage;
            public SystemLanguage[] supportedLanguages;
            public Font mainFont;
            [System.NonSerialized] public LocalizedTextsContainer loadedTextContainer;
        }
        #endregion // Localization Data

        #region Formating
        #region Time
        [System.Serializable]
        public struct DateFormatingStringIds
        {
            [StringIDAttribute] public int m_secondsText;
            [StringIDAttribute] public int m_minutesText;
            [StringIDAttribute] public int m_hoursText;
        }

        [HeaderAttribute("Text Formating", order = 0)]
        [SerializeField]
        [HeaderAttribute("Time", order = 1)]
        DateFormatingStringIds m_dateFormatingIds;
        #endregion // Time

        #region Distance
        [System.Serializable]
        public struct DistanceFormatingStringIds
        {
            [StringIDAttribute] public int m_metersTextId;
            [StringIDAttribute] public int m_kilometersTextId;
        }

        [SerializeField][HeaderAttribute("Distance")] DistanceFormatingStringIds m_distanceFormatingIds;
        #endregion // Distance
        #endregion // Formating

        void OnDestroy()
        {
            m_stringIDsToIdx = null;
            m_loadedTextsContainer = null;
        }

        void Awake()
        {
            // Claims the singleton instance only if none is set yet.
            if (Singleton<LocalizationManager>.s_instance == null)
            {
                Singleton<LocalizationManager>.s_instance = this;
            }
            // Once the map has been built, Awake returns without loading a container again.
            if (m_stringIDsToIdx != null)
            {
                return;
            }
            if (m_stringIDsToIdx == null)
            {
                m_stringIDsToIdx = new Dictionary<int, int>();
                // With a duplicate id, the later index overwrites the earlier one.
                for (int i = m_idsValues.Length, j = 0; j < i; ++j)
                {
                    m_stringIDsToIdx[m_idsValues[j]] = j;
                }
            }
            LoadTextContainer(REPlayerSettingsManager.Instance.GetLanguage());
        }

        public void LoadTextContainer(SystemLanguage currentLanguage)
        {
            m_loadedTextsContainerIdx = GetUsedTextContainer(currentLanguage);
            // If Resources.Load finds no asset at this path it returns null, and the Init call
            // below then throws.
            m_loadedTextsContainer = Resources.Load<LocalizedTextsContainer>(m_textsContainersResourcePath + m_textContainers[m_loadedTextsContainerIdx].textContainerPath);
            m_loadedTextsContainer.Init(m_stringIDsToIdx);
        }

        public string GetString(int stringID)
        {
            if (m_loadedTextsContainer == null)
            {
                // Lazily runs the Awake setup when GetString is called before a container has been
                // loaded.
                Awake();
            }
            return m_loadedTextsContainer.GetString(stringID);
        }

        public SystemLanguage GetUsedLanguage(SystemLanguage currentLanguage)
        {
            return m_textContainers[GetUsedTextContainer(currentLanguage)].mainLanguage;
        }

        /// <summary>
        /// Scans from the last container down. A mainLanguage match stops the scan, but a
        /// supportedLanguages match only ends the inner loop, so a lower-indexed container that
        /// also matches can still replace it. Index 0 is returned when nothing matches.
        /// </summary>
        public int GetUsedTextContainer(SystemLanguage currentLanguage)
        {
            int usedIdx = 0;
            for (int i = m_textContainers.Length - 1; i > -1; --i)
            {
                if (m_textContainers[i].mainLanguage == currentLanguage)
                {
                    usedIdx = i;
                    break;
                }
                else if (m_textContainers[i].supportedLanguages.Length > 0)
                {
                    for (int j = m_textContainers[i].supportedLanguages.Length - 1; j > -1; --j)
                    {
                        if (m_textContainers[i].supportedLanguages[j] == currentLanguage)
                        {
                            usedIdx = i;
                            break;
                        }
                    }
                }
            }
            return usedIdx;
        }

        public void ChangeLanguage()
        {
            LoadTextContainer(REPlayerSettingsManager.Instance.GetLanguage());
            if (OnLanguageChanged != null)
            {
                OnLanguageChanged(m_loadedTextsContainer, GetCurrentFont());
            }
        }

        public Font GetCurrentFont()
        {
            return m_textContainers[m_loadedTextsContainerIdx].mainFont;
        }

        public void FormatSeconds(int seconds, StringBuilder stringBuilder)
        {
            // Appends to the builder without clearing it and returns nothing.
            stringBuilder.Append(seconds).Append(" ").Append(GetString(m_dateFormatingIds.m_secondsText));
        }

        public string FormatSecondsToTime(int seconds, StringBuilder stringBuilder)
        {
            // Example: 3725 gives 1 hour, 2 minutes and 5 seconds, producing "1 <hours> 02
            // <minutes> 05 <seconds>"; 125 produces " 2 <minutes> 05 <seconds>" with a leading
            // space.
            int tmpSec = seconds % 60;
            int tmpMin = seconds / 60;
            tmpMin = tmpMin % 60;
            int tmpHour = seconds / (60 * 60);

            if (tmpHour > 0)
            {
                stringBuilder.Append(tmpHour).Append(" ").Append(GetString(m_dateFormatingIds.m_hoursText));
            }
            // With hours and seconds but zero minutes, the minutes are still shown as "00" so the
            // units stay contiguous; 3600 exactly produces only "1 <hours>".
            if ((tmpSec > 0 && tmpHour > 0) || tmpMin > 0)
            {
                stringBuilder.Append(" ");
                if (tmpMin < 10 && tmpHour > 0)
                {
                    stringBuilder.Append("0");
                }
                stringBuilder.Append(tmpMin).Append(" ").Append(GetString(m_dateFormatingIds.m_minutesText));
            }
            if (tmpSec > 0)
            {
                stringBuilder.Append(" ");
                if (tmpSec < 10)
                {
                    if (tmpMin > 0 || tmpHour > 0)
                    {
                        stringBuilder.Append("0");
                    }
                }
                stringBuilder.Append(tmpSec).Append(" ").Append(GetString(m_dateFormatingIds.m_secondsText));
            }
            else if (tmpHour == 0 && tmpMin == 0)
            {
                // A total of zero produces "0 <seconds>".
                stringBuilder.Append(0).Append(" ").Append(GetString(m_dateFormatingIds.m_secondsText));
            }
            // Returns the whole builder, including any text that was already in it before the
            // call.
            return stringBuilder.ToString();
        }

        public string FormatAndReplaceSecondsToTime(int seconds, StringBuilder stringBuilder, string stringToReplace, bool alwaysDisplaySeconds = false)
        {
            int tmpSec = seconds % 60;
            int tmpMin = seconds / 60;
            tmpMin = tmpMin % 60;
            int tmpHour = seconds / (60 * 60);

            //important for replace
            string tmpFullText = stringBuilder.ToString();
            // The builder's existing content is the template that receives the formatted time at
            // the end.
            stringBuilder.Length = 0;

            if (tmpHour > 0)
            {
                stringBuilder.Append(tmpHour).Append(" ").Append(GetString(m_dateFormatingIds.m_hoursText));
            }
            if ((tmpSec > 0 && tmpHour > 0) || tmpMin > 0)
            {
                stringBuilder.Append(" ");
                if (tmpMin < 10 && tmpHour > 0)
                {
                    stringBuilder.Append("0");
                }
                stringBuilder.Append(tmpMin).Append(" ").Append(GetString(m_dateFormatingIds.m_minutesText));
            }
            // Example: with alwaysDisplaySeconds, 120 produces " 2 <minutes> 00 <seconds>".
            // Seconds padding depends only on minutes, so 3605 produces "1 <hours> 00 <minutes> 5
            // <seconds>".
            if ((alwaysDisplaySeconds && (tmpHour > 0 || tmpMin > 0)) || tmpSec > 0)
            {
                stringBuilder.Append(" ");
                if (tmpSec < 10 && tmpMin > 0)
                {
                    stringBuilder.Append("0");
                }
                stringBuilder.Append(tmpSec).Append(" ").Append(GetString(m_dateFormatingIds.m_secondsText));
            }
            else if (alwaysDisplaySeconds)
            {
                stringBuilder.Append(0).Append(" ").Append(GetString(m_dateFormatingIds.m_secondsText));
            }

            string tmpReplaceString = stringBuilder.ToString();
            stringBuilder.Length = 0;
            stringBuilder.Append(tmpFullText);
            // Every occurrence of stringToReplace is replaced; a template without it is returned
            // unchanged.
            stringBuilder.Replace(stringToReplace, tmpReplaceString);
            return stringBuilder.ToString();
        }

        public string FormatMetersToDistance(int meters, StringBuilder stringBuilder)
        {
            // Strictly greater than: 1000 stays "1000 <meters>", while 1500 becomes "1.50
            // <kilometers>" using the current culture's decimal separator.
            if (meters > 1000)
            {
                float km = meters * 0.001f;
                stringBuilder.AppendFormat(km.ToString("0.00")).Append(" ").Append(GetString(m_distanceFormatingIds.m_kilometersTextId));
            }
            else
            {
                stringBuilder.Append(meters).Append(" ").Append(GetString(m_distanceFormatingIds.m_metersTextId));
            }
            return stringBuilder.ToString();
        }

        public string FormatAndReplaceMetersToDistance(int meters, StringBuilder stringBuilder, string stringToReplace)
        {
            string tmpFullText = stringBuilder.ToString();
            stringBuilder.Length = 0;
            string tmpReplaceString = FormatMetersToDistance(meters, stringBuilder);
            stringBuilder.Length = 0;
            stringBuilder.Append(tmpFullText);
            stringBuilder.Replace(stringToReplace, tmpReplaceString);
            return stringBuilder.ToString();
        }

        public string FormatAndReplaceMetersToKm(int meters, StringBuilder stringBuilder, string stringToReplace)
        {
            string tmpFullText = stringBuilder.ToString();
            stringBuilder.Length = 0;
            float km = meters * 0.001f;
            // Uses the default float formatting with no fixed decimals, so 1500 gives "1.5" and
            // 1000 gives "1".
            stringBuilder.AppendFormat(km.ToString()).Append(" ").Append(GetString(m_distanceFormatingIds.m_kilometersTextId));
            string tmpReplaceString = stringBuilder.ToString();
            stringBuilder.Length = 0;
            stringBuilder.Append(tmpFullText);
            stringBuilder.Replace(stringToReplace, tmpReplaceString);
            return stringBuilder.ToString();
        }
    }

    [System.Serializable]
    public struct StringToReplace
    {
        public string m_stringToReplace;
        public string m_replacedString;

        public void ReplaceCharacters(StringBuilder stringBuilder)
        {
            // Replaces every occurrence of m_stringToReplace in the builder.
            stringBuilder.Replace(m_stringToReplace, m_replacedString);
        }
    }
}
