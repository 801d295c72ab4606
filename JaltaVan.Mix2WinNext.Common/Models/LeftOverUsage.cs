namespace JaltaVan.Mix2WinNext.Common.Models
{
  /// <summary>
  /// How a left over is used in a dispense job (the user's choice in the left over instruction dialog).
  /// </summary>
  public enum LeftOverUsage
  {
  }
}
