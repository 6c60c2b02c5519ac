namespace UnityCustom.Localization{using UnityEngine;public class LocalizationUtils{}}
