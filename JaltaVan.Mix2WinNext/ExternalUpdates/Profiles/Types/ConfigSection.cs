/*
 * Sections of an external configuration profile; Unknown is the default zero value.
 */
namespace JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Types {
  public enum ConfigSection {
    Unknown,
    General,
    Acropolis,
    Color,
    Price,
    Printer,
    Music,
    DefaultSpectro,
    DefaultDispenser,
    Layout
  }
}
