namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// The source from which data should be reloaded.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// A cached result may be returned without going to the network.
        /// </summary>
        ReadCacheOrNetwork,
        ReadNetworkOnly,
    }
} // namespace GooglePlayGames.BasicApi
