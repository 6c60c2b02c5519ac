using UnityEngine;

/// <summary>
/// AR player settings: music and sound effects mute, the language picked in the options, and what
/// follows a Google sign-in.
/// </summary>
public class ARPlayerSettingsManager : REPlayerSettingsManager
{
	private const string SOUND_FX_MUTE_KEY = "Settings-SoundFxMute";

	#region Sounds
	public void SetMusicMute(bool isMute)
	{
		SaveInt(MUSIC_MUTE_KEY, isMute ? 1 : 0);
	}

	public bool IsSoundFxMute()
	{
		return PlayerPrefs.GetInt(SOUND_FX_MUTE_KEY, 0) != 0;
	}

	public void SetSoundFxMute(bool isMute)
	{
		SaveInt(SOUND_FX_MUTE_KEY, isMute ? 1 : 0);
	}
	#endregion

	#region Language
	public void SetLanguage(SystemLanguage language)
	{
		SaveInt(LANGUAGE_KEY, (int)language);
	}

	/// <summary>
	/// Reads a language button's argument, a SystemLanguage name such as "French" (any case).
	/// </summary>
	public static bool GetLanguageFromString(string language, out SystemLanguage chosenLanguage)
	{
		return System.Enum.TryParse(language, true, out chosenLanguage) && System.Enum.IsDefined(typeof(SystemLanguage), chosenLanguage);
	}
	#endregion

	/// <summary>
	/// Once Google is connected, reads the missions status (which sets the missions stats) and
	/// reports every validated mission to Google, so achievements earned offline reach the account.
	/// </summary>
	public void OnGoogleConnected()
	{
		REStatsManager.Instance.Init();
		REAchievementsManager achievementsManager = REAchievementsManager.Instance;
		achievementsManager.CheckAchievementValidationStatus();
		achievementsManager.SendAllGoogleAchievements();
	}
}
