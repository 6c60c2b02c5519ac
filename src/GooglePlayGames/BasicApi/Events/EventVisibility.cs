namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// Visibility of a Play Games Platform event in the client UI.
    /// </summary>
    public enum EventVisibility
    {
        /// <summary>
        /// The event should not appear in the client UI.
        /// </summary>
        Hidden = 1,

        /// <summary>
        /// The event should appear in the client UI in a way which encourages
        /// the player to reveal it. For example, a gray box with “?” to be
        /// tapped, revealing a name and number.
        /// </summary>
        Revealed = 2
    }
} // namespace GooglePlayGames.BasicApi.Events
