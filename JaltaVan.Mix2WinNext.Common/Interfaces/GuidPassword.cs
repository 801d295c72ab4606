namespace JaltaVan.Mix2WinNext.Common.Interfaces
{
  using System;

  /// <summary>
  /// A guid and the password made from it.
  /// </summary>
  public class GuidPassword
  {
    /// <summary>
    /// Pairs the guid with its password as given; nothing is derived here.
    /// </summary>
    public GuidPassword(Guid guid, string password)
    {
      this.Guid = guid;
      this.Password = password;
    }

    public Guid Guid { get; }

    public string Password { get; }
  }
}
