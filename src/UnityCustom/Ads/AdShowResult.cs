namespace UnityCustom.Ads
{
	/// <summary>
	/// How a video ad ended; its name is sent to analytics.
	/// </summary>
	public enum AdShowResult
	{
		FINISHED,
		SKIPPED,
		FAILED
	}
}
