// Stand-in for the Google Play Games plug-in's Invitation (multiplayer); only named by InvitationReceivedDelegate.
namespace GooglePlayGames.BasicApi.Multiplayer
{
	/// <summary>
	/// An invitation to a multiplayer match; the game holds no multiplayer, so none is ever received.
	/// </summary>
	public class Invitation
	{
	}
} // namespace GooglePlayGames.BasicApi.Multiplayer
