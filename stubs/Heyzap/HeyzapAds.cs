// Stand-in for the Heyzap ads SDK (HeyzapAds, HZIncentivizedAd): a rewarded video is available once fetched and,
// when shown, is watched to the end: the display listener hears "show", "incentivized_result_complete", "hide".
// Only a test's own call to HZIncentivizedAd.TestFailNextShow makes the next video shown fail ("failed").
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Starts the Heyzap SDK.
/// </summary>
public class HeyzapAds
{
	public const int FLAG_NO_OPTIONS = 0;

	internal static bool s_isStarted;

	public static void start(string publisher_id, int options)
	{
		s_isStarted = true;
		Debug.Log("[Heyzap] Started for publisher " + publisher_id);
	}
}

/// <summary>
/// Rewarded (incentivized) videos, by tag.
/// </summary>
public class HZIncentivizedAd
{
	public delegate void AdDisplayListener(string state, string tag);

	private static AdDisplayListener s_displayListener;
	private static readonly HashSet<string> s_fetchedTags = new HashSet<string>();
	private static bool s_failNextShow;

	public static void setDisplayListener(AdDisplayListener listener)
	{
		s_displayListener = listener;
	}

	public static void fetch(string tag)
	{
		if (!HeyzapAds.s_isStarted)
		{
			Notify("fetch_failed", tag);
			return;
		}
		s_fetchedTags.Add(tag);
		Notify("available", tag);
	}

	public static bool isAvailable(string tag)
	{
		return s_fetchedTags.Contains(tag);
	}

	/// <summary>
	/// Plays the video to its end.
	/// </summary>
	public static void show(string tag)
	{
		if (!isAvailable(tag))
		{
			Notify("failed", tag);
			return;
		}
		if (s_failNextShow)
		{
			s_failNextShow = false;
			Notify("failed", tag);
			return;
		}
		Notify("show", tag);
		Debug.Log("[Heyzap] Rewarded video " + tag + " watched to the end");
		Notify("incentivized_result_complete", tag);
		Notify("hide", tag);
	}

	/// <summary>
	/// For tests only, called by nothing in the game: the next video shown fails.
	/// </summary>
	public static void TestFailNextShow()
	{
		s_failNextShow = true;
	}

	private static void Notify(string state, string tag)
	{
		if (s_displayListener != null)
		{
			s_displayListener(state, tag);
		}
	}
}
