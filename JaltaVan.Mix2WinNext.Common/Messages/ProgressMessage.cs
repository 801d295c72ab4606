namespace JaltaVan.Mix2WinNext.Common.Messages
{
  /// <summary>
  /// Progress (percentage) of a long running operation identified by a key.
  /// </summary>
  public class ProgressMessage
  {
    /// <summary>
    /// The value is stored as given, without clamping to 0–100.
    /// </summary>
    public ProgressMessage(string key, int progress)
    {
      this.Key = key;
      this.Progress = progress;
    }

    public string Key { get; }

    public int Progress { get; }
  }
}
