namespace JaltaVan.Mix2WinNext.Common.Diagnostics
{
  /// <summary>
  /// Log categories (written in front of the message).
  /// </summary>
  public enum LogCategory
  {
    General,
    Application,
    /// <summary>
    /// Database and Db are separate values, not aliases.
    /// </summary>
    Database,
    Db,
    Debug,
    Event,
    Pusher,
    UDCP
  }
}
