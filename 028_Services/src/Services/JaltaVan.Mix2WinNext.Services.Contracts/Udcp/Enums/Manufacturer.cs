namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp.Enums
{
    public enum Manufacturer
    {
        AN,
        CPS,
        FFM,
        Dromont,
        Hero,
        Lenteq,
        Füll,
        Santint,
        Collomix,
        Unknown
    }
}
