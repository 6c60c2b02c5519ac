// Stand-in for the OpenIAB plug-in's Options, OptionsVerifyMode and SearchStrategy.
using System.Collections.Generic;

namespace OnePF
{
	public enum OptionsVerifyMode
	{
		VERIFY_EVERYTHING = 0,
	}

	public enum SearchStrategy
	{
		INSTALLER_THEN_BEST_FIT = 2,
	}

	/// <summary>
	/// Settings given to OpenIAB.init.
	/// </summary>
	public class Options
	{
		public int discoveryTimeoutMs;
		public bool checkInventory;
		public int checkInventoryTimeoutMs;
		public OptionsVerifyMode verifyMode;
		public SearchStrategy storeSearchStrategy;
		public string[] prefferedStoreNames;
		public string[] availableStoreNames;
		public Dictionary<string, string> storeKeys;
	}
} // namespace OnePF
