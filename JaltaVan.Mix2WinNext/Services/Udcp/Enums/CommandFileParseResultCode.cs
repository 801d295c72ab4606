/*
 * Result codes from parsing a command file, numbered implicitly from EOK at zero, so inserting a
 * member shifts every later code.
 */
namespace JaltaVan.Mix2WinNext.Services.Udcp.Enums
{
    public enum CommandFileParseResultCode
    {
        EOK = 0,
        EUNKNOWNCOMMAND,
        EINVALIDNROFPARAMETERS,
        ECOMMANDMISSING,
        EPARAMVALUERANGE,
        EABORTED,
        E_DSM_NONE_WARNING,
        E_DSM_UNEXISTING_UI_TEXT,
        E_DSM_UNKNOWN_TINTER_ADRESS_COMPONENT,
        E_DSM_WRONG_CYLINDRE_COLOR_TYPE,
        E_DSM_WRONG_CYLINDRE_COMPONENT_COLOR_TYPE,
        E_INTERN_ERROR
    }
}
