/*
 * Contract that loads by name and archive path, optionally limited to forced settings, returning a
 * boolean.
 */
namespace JaltaVan.Mix2WinNext.ExternalUpdates.Contracts.Profiles
{
    public interface IProfileSettingsProcessor
    {
        bool Load(string name, string archiveFullPath, bool onlyForcedSettings);
    }
}
