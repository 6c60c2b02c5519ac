// Stand-in for the Facebook SDK for Unity 6.x (FB, FBResult and its delegates): init and login succeed for a local
// user, a feed post is printed. As from the SDK's native dialogs, the answers come on the next frame.
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;

public delegate void InitDelegate();

public delegate void FacebookDelegate(FBResult result);

/// <summary>
/// The answer of a Facebook call: its JSON text, or an error.
/// </summary>
public class FBResult
{
	public FBResult(string text, string error = null)
	{
		Text = text;
		Error = error;
	}

	public string Error { get; private set; }

	public string Text { get; private set; }
}

/// <summary>
/// Facebook calls.
/// </summary>
public sealed class FB
{
	#region members
	private const string LOCAL_USER_ID = "100000000000001";
	private static int s_postsCnt;
	private static FacebookAnswers s_answers;
	#endregion

	#region functions
	public static bool IsInitialized { get; private set; }

	public static bool IsLoggedIn { get; private set; }

	public static void Init(InitDelegate onInitComplete)
	{
		Answer(() =>
		{
			IsInitialized = true;
			onInitComplete();
		});
	}

	public static void ActivateApp()
	{
		Debug.Log("[Facebook] App activated");
	}

	public static void Login(string scope, FacebookDelegate callback)
	{
		Answer(() =>
		{
			IsLoggedIn = true;
			Debug.Log("[Facebook] Logged in as local user " + LOCAL_USER_ID);
			callback(new FBResult(Json.Serialize(new Dictionary<string, object> { { "is_logged_in", true }, { "user_id", LOCAL_USER_ID } })));
		});
	}

	public static void Logout()
	{
		IsLoggedIn = false;
		Debug.Log("[Facebook] Logged out");
	}

	/// <summary>
	/// Posts to the user's feed: the post is printed.
	/// </summary>
	public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture, string mediaSource, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties, FacebookDelegate callback)
	{
		Dictionary<string, object> post = new Dictionary<string, object> { { "to", toId }, { "link", link }, { "name", linkName }, { "caption", linkCaption }, { "description", linkDescription }, { "picture", picture }, { "source", mediaSource }, { "action_name", actionName }, { "action_link", actionLink }, { "ref", reference }, { "properties", properties } };
		Answer(() =>
		{
			Debug.Log("[Facebook] Feed post: " + Json.Serialize(post));
			++s_postsCnt;
			callback(new FBResult(Json.Serialize(new Dictionary<string, object> { { "post_id", LOCAL_USER_ID + "_" + s_postsCnt } })));
		});
	}

	/// <summary>
	/// Queues an answer on the SDK's object, made when first needed.
	/// </summary>
	private static void Answer(Action answer)
	{
		if (s_answers == null)
		{
			GameObject sdkObject = new GameObject("UnityFacebookSDKPlugin");
			UnityEngine.Object.DontDestroyOnLoad(sdkObject);
			s_answers = sdkObject.AddComponent<FacebookAnswers>();
		}
		s_answers.m_pending.Add(answer);
	}
	#endregion
}

/// <summary>
/// The SDK's object: gives the queued answers on its next Update.
/// </summary>
internal class FacebookAnswers : MonoBehaviour
{
	internal readonly List<Action> m_pending = new List<Action>();

	private void Update()
	{
		Action[] answers = m_pending.ToArray();
		m_pending.Clear();
		foreach (Action answer in answers)
		{
			answer();
		}
	}
}
