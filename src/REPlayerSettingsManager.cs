using UnityEngine;
using System;
using System.Text;

/// <summary>
/// Player settings kept in PlayerPrefs (language, quality, social networks, music, money, rating and
/// daily reward popups), and the save file joining the managers' saves for the cloud.
/// </summary>
public class REPlayerSettingsManager : Singleton<REPlayerSettingsManager>
{
	#region Keys
	protected const string LANGUAGE_KEY = "Settings-Language";
	protected const string MUSIC_MUTE_KEY = "Settings-MusicMute";
	private const string QUALITY_KEY = "Settings-Quality";
	private const string USE_GOOGLE_KEY = "Settings-UseGoogle";
	private const string USE_FACEBOOK_KEY = "Settings-UseFacebook";
	private const string MONEY_KEY = "Settings-Money";
	private const string MUST_DISPLAY_RATING_KEY = "Settings-MustDisplayRating";
	private const string LAST_RATING_DATE_KEY = "Settings-LastRatingDate";
	private const string RATING_LAST_GAME_KEY = "Settings-RatingLastGame";
	private const string LAST_FULLFILLED_REWARD_KEY = "Settings-LastFullfilledReward";
	private const string LAST_REWARDS_DISPLAY_KEY = "Settings-LastRewardsDisplay";
	private const string CONSECUTIVE_REWARDS_KEY = "Settings-ConsecutiveRewards";
	#endregion

	#region Settings
	/// <summary>
	/// The device language until the player picks one.
	/// </summary>
	public SystemLanguage GetLanguage()
	{
		return (SystemLanguage)PlayerPrefs.GetInt(LANGUAGE_KEY, (int)Application.systemLanguage);
	}

	/// <summary>
	/// Index into REQualityManager's configs.
	/// </summary>
	public int GetCurrentQuality()
	{
		return PlayerPrefs.GetInt(QUALITY_KEY, 0);
	}

	public void SetCurrentQuality(int quality)
	{
		SaveInt(QUALITY_KEY, quality);
	}

	/// <summary>
	/// Google is used until the player turns it down, as the splash signs in at start; Facebook
	/// only once the player allows it.
	/// </summary>
	public bool UseGoogle()
	{
		return PlayerPrefs.GetInt(USE_GOOGLE_KEY, 1) != 0;
	}

	public void SetGoogleUse(bool use)
	{
		SaveInt(USE_GOOGLE_KEY, use ? 1 : 0);
	}

	public bool UseFacebook()
	{
		return PlayerPrefs.GetInt(USE_FACEBOOK_KEY, 0) != 0;
	}

	public void SetFacebookUse(bool use)
	{
		SaveInt(USE_FACEBOOK_KEY, use ? 1 : 0);
	}

	public bool IsMusicMute()
	{
		return PlayerPrefs.GetInt(MUSIC_MUTE_KEY, 0) != 0;
	}
	#endregion

	#region Money
	public int GetMoney()
	{
		return PlayerPrefs.GetInt(MONEY_KEY, 0);
	}

	/// <summary>
	/// A negative amount spends; the new total is written to disk at once.
	/// </summary>
	public void AddMoney(int addedMoney)
	{
		SaveInt(MONEY_KEY, GetMoney() + addedMoney);
	}
	#endregion

	#region Rating & Daily Rewards
	public bool MustDisplayRatingPopup()
	{
		return PlayerPrefs.GetInt(MUST_DISPLAY_RATING_KEY, 1) != 0;
	}

	public void SetMustDisplayRatingPopup(bool mustDisplay)
	{
		SaveInt(MUST_DISPLAY_RATING_KEY, mustDisplay ? 1 : 0);
	}

	public string GetLastRatingRequestDate()
	{
		return PlayerPrefs.GetString(LAST_RATING_DATE_KEY, string.Empty);
	}

	public void SetLastRatingRequestDate(string date)
	{
		PlayerPrefs.SetString(LAST_RATING_DATE_KEY, date);
		PlayerPrefs.Save();
	}

	public int GetRatingPopupLastGameNumberDisplayed()
	{
		return PlayerPrefs.GetInt(RATING_LAST_GAME_KEY, 0);
	}

	public void SetRatingPopupLastGameNumberDisplayed(int gameNumber)
	{
		SaveInt(RATING_LAST_GAME_KEY, gameNumber);
	}

	public string GetLastFullfilledRewardDate()
	{
		return PlayerPrefs.GetString(LAST_FULLFILLED_REWARD_KEY, string.Empty);
	}

	public string GetLastRewardsDisplayDatetime()
	{
		return PlayerPrefs.GetString(LAST_REWARDS_DISPLAY_KEY, string.Empty);
	}

	public void SetLastRewardsDisplayDatetime(string datetime)
	{
		PlayerPrefs.SetString(LAST_REWARDS_DISPLAY_KEY, datetime);
		PlayerPrefs.Save();
	}

	public int GetConsecutiveRewardsCnt()
	{
		return PlayerPrefs.GetInt(CONSECUTIVE_REWARDS_KEY, 0);
	}

	/// <summary>
	/// Grants the day's reward to the first game of the day: the streak goes on after a reward
	/// fulfilled yesterday, else restarts at 0. Returns the streak count rewarded, or -1 when today's
	/// reward was already fulfilled. Dates are short date strings, as REMenuManager compares them.
	/// </summary>
	public int TryFulfillDailyReward()
	{
		string lastDate = GetLastFullfilledRewardDate();
		DateTime today = DateTime.Now.Date;
		if (lastDate == today.ToShortDateString())
		{
			return -1;
		}

		int consecutiveRewards = lastDate == today.AddDays(-1).ToShortDateString() ? GetConsecutiveRewardsCnt() : 0;
		AddMoney(REAchievementsManager.Instance.GetDailyReward(consecutiveRewards));
		PlayerPrefs.SetString(LAST_FULLFILLED_REWARD_KEY, today.ToShortDateString());
		SaveInt(CONSECUTIVE_REWARDS_KEY, consecutiveRewards + 1);
		return consecutiveRewards;
	}
	#endregion

	#region Saves
	/// <summary>
	/// Joins the money, shop, missions, stats and tutorials blocks (header, key and value lines, footer)
	/// in one UTF-8 text. The tutorial managers live in their own scenes and are left out when absent.
	/// </summary>
	public byte[] ReadSavesBytes()
	{
		StringBuilder savesStringBuilder = new StringBuilder(2048);
		savesStringBuilder.Append("<!money>\n").Append(MONEY_KEY).Append('\n').Append(GetMoney()).Append("\n</money>\n");
		REShopManager.Instance.ReadSaves(savesStringBuilder);
		REAchievementsManager.Instance.ReadSaves(savesStringBuilder);
		REStatsManager.Instance.ReadSaves(savesStringBuilder);
		if (RETutorialManager.Instance != null)
		{
			RETutorialManager.Instance.ReadSaves(savesStringBuilder);
		}
		if (REMenuTutorialManager.Instance != null)
		{
			REMenuTutorialManager.Instance.ReadSaves(savesStringBuilder);
		}
		return Encoding.UTF8.GetBytes(savesStringBuilder.ToString());
	}

	/// <summary>
	/// Splits the ReadSavesBytes text back into its blocks, each from its "&lt;!" header to its
	/// "&lt;/" footer, hands each to its manager by header, then writes PlayerPrefs to disk.
	/// </summary>
	public void WriteSavesBytes(byte[] savesBytes)
	{
		string[] lines = Encoding.UTF8.GetString(savesBytes).Split('\n');
		int blockStart = 0;
		for (int i = 0; i < lines.Length; ++i)
		{
			if (lines[i].StartsWith("<!"))
			{
				blockStart = i;
			}
			else if (lines[i].StartsWith("</"))
			{
				string[] block = new string[i - blockStart + 1];
				System.Array.Copy(lines, blockStart, block, 0, block.Length);
				WriteSavesBlock(block);
			}
		}
		PlayerPrefs.Save();
	}

	private void WriteSavesBlock(string[] saves)
	{
		int money;
		switch (saves[0])
		{
			case "<!money>":
				if (int.TryParse(saves[2], out money))
				{
					PlayerPrefs.SetInt(MONEY_KEY, money);
				}
				break;
			case "<!Shop>":
				REShopManager.Instance.WriteSaves(saves);
				break;
			case "<!Achvmt>":
				REAchievementsManager.Instance.WriteSaves(saves);
				break;
			case "<!stats>":
				REStatsManager.Instance.WriteSaves(saves);
				break;
			case "<!gameTuto>":
				if (RETutorialManager.Instance != null)
				{
					RETutorialManager.Instance.WriteSaves(saves);
				}
				break;
			case "<!menuTuto>":
				if (REMenuTutorialManager.Instance != null)
				{
					REMenuTutorialManager.Instance.WriteSaves(saves);
				}
				break;
		}
	}
	#endregion

	protected void SaveInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}
}
