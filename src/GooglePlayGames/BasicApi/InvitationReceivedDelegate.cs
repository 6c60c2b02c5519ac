using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// A delegate function representing a callback for handling a received
    /// invitation.
    /// </summary>
    /// <param name="invitation">The invitation object for this event</param>
    /// <param name="shouldAutoAccept">
    /// If set to <c>true</c> is a signal to the callback that automatch has
    /// detected a fast turn-based match and wants to auto-accept the invitation.
    /// </param>
    public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);
} // namespace GooglePlayGames.BasicApi
