/*
 * Lists the two startup kinds, V19 and LSO.
 */
namespace JaltaVan.Mix2WinNext.UI.Shared
{
    public enum StartupType
    {
        V19,

        LSO
    }
}
