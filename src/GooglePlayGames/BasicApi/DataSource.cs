namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Data source for loading data. This is used by most APIs that load data to indicate whether
    /// to load from a cache or to go to the network.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Read from the cache first, then the network if not found in cache.
        /// </summary>
        ReadCacheOrNetwork,

        /// <summary>
        /// Read only from the network.
        /// </summary>
        ReadNetworkOnly
    }
}
