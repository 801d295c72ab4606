namespace JaltaVan.Mix2WinNext.Common.Attributes
{
  using System;

  /// <summary>
  /// The translation id of an enum member's display text.
  /// </summary>
  [AttributeUsage(AttributeTargets.Field)]
  public sealed class TranslationKeyAttribute : Attribute
  {
    /// <summary>
    /// A long key, the same type as the Translations ids.
    /// </summary>
    public TranslationKeyAttribute(long key)
    {
      this.Key = key;
    }

    public long Key { get; }
  }
}
