/*
 * Tests for the shared helpers. Each fact builds its input inline and checks the returned value or
 * the exact exception type. Only the locator test changes static state, so it runs in its own
 * non-parallel collection; every other class here is free to run in parallel.
 */
namespace Mix2WinNext.Tests.Common
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using System.Text;
  using JaltaVan.Mix2WinNext.Common;
  using JaltaVan.Mix2WinNext.Common.Diagnostics;
  using Xunit;

  /// <summary>
  /// Every class tagged with the name "IoC" joins this collection and runs one test at a time,
  /// apart from parallel collections, so changes to the static locator or the console cannot race
  /// other tests.
  /// </summary>
  [CollectionDefinition("IoC", DisableParallelization = true)]
  public class IoCCollection
  {
  }

  /// <summary>
  /// Runs after the parallel tests: it points the static locator at its own functions.
  /// </summary>
  [Collection("IoC")]
  public class IoCTests
  {
    [Fact]
    public void IoC_ResolvesThroughTheFunctionsItWasInitializedWith()
    {
      // Two null functions leave the locator uninitialized, and Get must then throw
      // InvalidOperationException.
      IoC.Initialize(null, null);
      Assert.False(IoC.IsInitialized);
      Assert.Throws<InvalidOperationException>(() => IoC.Get<string>());

      // The resolver answers "one:" plus the key for string and a boxed 42 for any other type, so
      // Get<string>("k") gives "one:k" and Get(typeof(int)) gives 42; the second function ignores
      // the type and lists "a", "b".
      IoC.Initialize((type, key) => type == typeof(string) ? "one:" + key : (object)42, type => new object[] { "a", "b" });
      Assert.True(IoC.IsInitialized);
      Assert.Equal("one:k", IoC.Get<string>("k"));
      Assert.Equal(42, IoC.Get(typeof(int)));
      Assert.Equal(new[] { "a", "b" }, IoC.GetAll<string>().ToArray());
    }
  }

  public class CommonRulesTests
  {
    public class LabelItem
    {
      public string Match { get; set; }

      public long? Code { get; set; }

      public bool Hide { get; set; }

      public double FontSize { get; set; }
    }

    [Fact]
    public void ToObject_ConvertsTheValuesOfTheKeysNamedLikeTheProperties()
    {
      // "MATCH" and "HIDE" still reach Match and Hide, so keys match property names without regard
      // to case. Strings become each property's type ("12" to 12L, "1" to true), and the unmatched
      // "Other" is ignored.
      var item = new Dictionary<string, object> { ["MATCH"] = "AB", ["Code"] = "12", ["HIDE"] = "1", ["FontSize"] = "8.5", ["Other"] = "x" }.ToObject<LabelItem>();
      Assert.Equal(("AB", 12L, true, 8.5), (item.Match, item.Code, item.Hide, item.FontSize));
      // A value that cannot convert to the property's type makes the whole conversion throw.
      Assert.Throws<InvalidOperationException>(() => new Dictionary<string, object> { ["Code"] = "twelve" }.ToObject<LabelItem>());
    }

    [Fact]
    public void DeserializeXml_GivesTheObject_OrNullForXmlThatDoesNotHoldIt()
    {
      Assert.Equal("AB", new StringReader("<LabelItem><Match>AB</Match></LabelItem>").DeserializeXml<LabelItem>().Match);
      // A root element other than LabelItem yields null rather than an exception.
      Assert.Null(new MemoryStream(Encoding.UTF8.GetBytes("<Other/>")).DeserializeXml<LabelItem>());
    }

    [Fact]
    public void EanBarCode_ChecksLengthDigitsAndCheckDigit()
    {
      // Standard EAN weighting: 4 0 0 6 3 8 1 3 3 3 9 3 weighted 1,3,1,3… sums to 89, so the check
      // digit is 10 − 9 = 1. For the 8-digit code, weights 3,1 over 9638507 sum to 86, giving 4.
      Assert.True(EanBarCode.IsValid("4006381333931"));
      Assert.True(EanBarCode.IsValid("96385074"));
      Assert.False(EanBarCode.IsValid("4006381333932"));
      Assert.False(EanBarCode.IsValid("400638133393A"));
      Assert.False(EanBarCode.IsValid("12345"));
    }

    [Fact]
    public void Shots_RoundToTheConfiguredFraction_AndCompareApproximately()
    {
      Assert.Equal(1.24, 1.235.RoundToShotFraction());
      Assert.True(((double?)null).ApproximatelyEquals(null));
      Assert.False(((double?)1.0).ApproximatelyEquals(null));
      // A difference of 1e-10 passes the tolerance, but one of 0.01 does not.
      Assert.True(0.1000000001.ApproximatelyEquals(0.1));
      Assert.False(0.1.ApproximatelyEquals(0.11));
    }

    [Fact]
    public void StringUtils_Rules()
    {
      Assert.Throws<ArgumentNullException>(() => ((string)null).ThrowArgumentNullIfNullOrArgumentIfEmpty("p"));
      // Assert.Throws matches the exact type, so an empty string gives a plain ArgumentException,
      // not the null variant.
      var empty = Assert.Throws<ArgumentException>(() => string.Empty.ThrowArgumentNullIfNullOrArgumentIfEmpty("p"));
      Assert.IsType<ArgumentException>(empty);
      // The folder, the extension and the hyphen are dropped, while the underscore is kept.
      Assert.Equal("BrandX_2", System.IO.Path.Combine("updates", "Brand-X_2.bo2").SanitizeBrandDatabaseName());
      Assert.Equal("RAL 9010 purewhite", "RAL 9010, pure-white.".RemovePunctuationMarks());
      Assert.True(new[] { "Brand1" }.SafeContains("brand1"));
      Assert.False(((string)null).SafeContains("x"));
      // A comma is accepted as the decimal separator.
      Assert.True("12,5".TryParseAsDouble(out var value) && value == 12.5);
      Assert.Null("x".ToNullableInt());
      Assert.Equal("abc", "abcdef".Truncate(3));
    }

    [Fact]
    public void BrandUpdateResults_SuccessNamesAreOneResult_WithTheirMessage()
    {
      // Both names are one enum value, so either compares equal to the other.
      Assert.Equal(BrandUpdateResults.Success, BrandUpdateResults.PartialUpdateSuccessful);
      // The bool argument selects the partial-update message instead of the general completed or
      // failed one.
      Assert.Equal(Translations.PARTIALUPDATESUCCESFUL, BrandUpdateResults.UpdatedSuccuss.GetBrandUpdateResultTranslationId(true));
      Assert.Equal(Translations.BRANDUPDATECOMPLETED, BrandUpdateResults.Ok.GetBrandUpdateResultTranslationId());
      Assert.Equal(Translations.FAILED, BrandUpdateResults.UpdateError.GetBrandUpdateResultTranslationId());
      Assert.Equal(Translations.PARTIALUPDATEFAILED, BrandUpdateResults.MigrationNotExecuted.GetBrandUpdateResultTranslationId(true));
      Assert.Equal(LogLevel.Warn, LogLevel.Warning);
    }

    [Fact]
    public void MemoryTributary_ReadsBackWhatWasWrittenAcrossBlocks()
    {
      // Multiplying by 7 and truncating to a byte varies the values, so data placed in the wrong
      // block would show as a mismatch.
      var data = Enumerable.Range(0, 200000).Select(i => (byte)(i * 7)).ToArray();
      var stream = new MemoryTributary("table");
      stream.Write(data, 0, 100);
      stream.Write(data, 100, data.Length - 100);
      stream.Position = 0;
      var read = new byte[data.Length + 10];
      var count = 0;
      int n;
      // The loop adds up whatever each Read returns and stops when Read returns 0 at the end of
      // the data.
      while ((n = stream.Read(read, count, 70000)) > 0)
      {
        count += n;
      }

      Assert.Equal(data.Length, count);
      Assert.Equal(data, read.Take(count).ToArray());
    }

    [Fact]
    public void RgbColor_ConvertsHexIntegerAndLab()
    {
      // A leading '#' and lowercase digits are accepted; the output is uppercase without '#'.
      Assert.Equal("1A2B3C", new RgbColor("#1a2b3c").ToRgbHexString());
      Assert.Equal("1A2B3C", new RgbColor(0x1A2B3C).ToRgbHexString());
      Assert.Equal("FFFFFF", new RgbColor(new LabColor(new[] { 100.0, 0, 0 })).ToRgbHexString());
      // These Lab values are sRGB pure red; the bounds allow for rounding in the conversion.
      var red = new RgbColor(new LabColor(new[] { 53.24, 80.09, 67.20 }));
      Assert.True(red.Red > 240 && red.Green < 30 && red.Blue < 30);
    }
  }
}
