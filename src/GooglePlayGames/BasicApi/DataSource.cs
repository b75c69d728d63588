namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// An enumeration of possible data sources for returning data from APIs.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Returns data from the cache if it's there, otherwise the data will be loaded from the
        /// server.
        /// </summary>
        ReadCacheOrNetwork,

        /// <summary>
        /// The API will always attempt to retrieve data from the server.  This should only be used
        /// when the current data is considered stale as the server read may cost the user money
        /// if they are offline.
        /// </summary>
        ReadNetworkOnly,
    }
}
