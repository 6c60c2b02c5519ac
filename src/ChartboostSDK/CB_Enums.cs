namespace ChartboostSDK
{
	/// <summary>
	/// Click error types.
	/// </summary>
	public enum CBClickError
	{
		/// <summary>
		/// The first member is 0, so a default CBClickError value is UriInvalid.
		/// </summary>
		UriInvalid,
		UriUnrecognized,
		AgeGateFailure,
		Internal
	};
	
	/// <summary>
	/// Level type.
	/// </summary>
	public enum CBLevelType
	{
		/// <summary>
		/// Numbering starts at 1, so 0 is not a valid level type. The members that follow take 2 to
		/// 5.
		/// </summary>
		HIGHEST_LEVEL_REACHED = 1,
		
		CURRENT_AREA,
		
		CHARACTER_LEVEL,
		
		OTHER_SEQUENTIAL,
		
		OTHER_NONSEQUENTIAL
	};

	/// <summary>
	/// Status bar behavior.
	/// </summary>
	public enum CBStatusBarBehavior
	{
		/// <summary>
		/// The first member is 0, so a default value is Ignore.
		/// </summary>
		Ignore,
		RespectButtons,
		Respect
	};
}
