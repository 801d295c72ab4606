namespace JaltaVan.Mix2WinNext.ExternalUpdates
{
    /// <summary>
    /// Whether updates should be processed immediately at startup, or be delayed by a few seconds
    /// (to allow the UI to have finished loading first).
    /// </summary>
    enum StartupType
    {
        /// <summary>
        /// None is value 0, so an unset StartupType defaults to it.
        /// </summary>
        None,
        Delayed,
        Direct
    }
}
