namespace JaltaVan.Mix2WinNext.Common.MRD
{
  /// <summary>
  /// The manual recipe display (MRD) settings: the can size limits (S, M, L) and the symbols shown for them.
  /// </summary>
  public static class MRDSettings
  {
    public static bool IsDisplayEnabled { get; set; } = true;

    /// <summary>
    /// Static, process-wide values: every reader sees the last assignment; sizes default to 0 and
    /// symbols to null.
    /// </summary>
    public static double SSize { get; set; }

    public static double MSize { get; set; }

    public static double LSize { get; set; }

    public static string SSymbol { get; set; }

    public static string MSymbol { get; set; }

    public static string LSymbol { get; set; }

    public static bool DisplayZero { get; set; } = true;
  }
}
