/*
 * Command names mapped to fixed codes zero to fifteen; the explicit values keep each code stable
 * if members are reordered.
 */
namespace JaltaVan.Mix2WinNext.Services.Udcp.Enums
{
    public enum CommandExtension
    {
        RESET = 0,
        MACHINE_INFO = 1,
        VERSION = 2,
        PURGE = 3,
        PURGECOL = 4,
        PURGEVOL = 5,
        PURGECOLVOL = 6,
        CLEAN = 7,
        CLEANCOL = 8,
        STIR = 9,
        STIRCOL = 10,
        FILLCANISTER = 11,
        SETCANCOLNAME = 12,
        SHOWSERVICEWINDOW = 13,
        RESUME_FORMULA = 14,
        SHUTDOWN = 15
    }
}
