namespace JaltaVan.Mix2WinNext.Common.Attributes
{
  using System;

  /// <summary>
  /// The first translation id of a device's messages.
  /// </summary>
  [AttributeUsage(AttributeTargets.Field)]
  public sealed class BaseMessageIdAttribute : Attribute
  {
    /// <summary>
    /// Stores the id as given; no range check is made.
    /// </summary>
    public BaseMessageIdAttribute(int value)
    {
      this.Value = value;
    }

    public int Value { get; }
  }
}
