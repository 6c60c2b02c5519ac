using System.Collections.Generic;

namespace UnityCustom.Social
{
	/// <summary>
	/// What a Facebook feed post shows: link, texts, picture, action and story properties.
	/// </summary>
	[System.Serializable]
	public class FacebookFeedInteractionInfos
	{
		[System.Serializable]
		public class FeedProperty
		{
			public string name;
			public string[] values;
		}

		public string toId = string.Empty;
		public string androidLink = string.Empty;
		public string LinkName = string.Empty;
		public string LinkCaption = string.Empty;
		public string LinkDescription = string.Empty;
		public string picture = string.Empty;
		public string mediaSource = string.Empty;
		public string actionName = string.Empty;
		public string actionLink = string.Empty;
		public string reference = string.Empty;
		public FeedProperty[] properties;

		/// <summary>
		/// The story properties by name, or null when there are none.
		/// </summary>
		public Dictionary<string, string[]> GetProperties()
		{
			if (properties == null || properties.Length == 0)
			{
				return null;
			}

			Dictionary<string, string[]> result = new Dictionary<string, string[]>(properties.Length);
			for (int i = 0; i < properties.Length; ++i)
			{
				result[properties[i].name] = properties[i].values;
			}
			return result;
		}
	}
}
