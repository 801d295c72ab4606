namespace JaltaVan.Mix2WinNext.Common
{
  using System.Linq;

  /// <summary>
  /// EAN (GTIN) bar codes.
  /// </summary>
  public static class EanBarCode
  {
    /// <summary>
    /// Indicates whether the text is an EAN-8, UPC-A (12), EAN-13 or GTIN-14 code with a correct check digit.
    /// </summary>
    public static bool IsValid(string code)
    {
      if (code == null || !new[] { 8, 12, 13, 14 }.Contains(code.Length) || !code.All(char.IsDigit))
      {
        return false;
      }

      // From the right, leaving out the check digit, the digits weigh 3, 1, 3, 1, ...
      var sum = code.Reverse().Skip(1).Select((c, i) => (c - '0') * (i % 2 == 0 ? 3 : 1)).Sum();
      // Example 4006381333931: the weighted sum of the first twelve digits is 89, so the check
      // digit is (10 - 9) % 10 = 1. The outer % 10 turns a sum ending in 0 into check digit 0.
      return (10 - (sum % 10)) % 10 == code[code.Length - 1] - '0';
    }
  }
}
