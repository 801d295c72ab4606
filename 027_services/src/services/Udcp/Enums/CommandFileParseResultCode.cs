namespace JaltaVan.Mix2WinNext.Services.Udcp.Enums
{
    public enum CommandFileParseResultCode
    {
        EOK = 0,
        EUNKNOWNCOMMAND,
        EINVALIDNROFPARAMETERS,
        ECOMMANDMISSING,
        EPARAMVALUERANGE,
        EABORTED
    }
}
