namespace UnityCustom.Localization{using UnityEngine;public class LocalizationIDsDatabase:ScriptableObject{}}
