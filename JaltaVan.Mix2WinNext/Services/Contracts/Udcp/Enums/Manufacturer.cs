/*
 * Lists dispenser manufacturers and their driver variants, including simulators, some in Udcp18
 * and UdcpCf forms. The values are implicit, so Unknown is 9, and inserting a member shifts every
 * later number.
 */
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
        Unknown,
        FifeUdcp18,
        FifeUdcpCf,
        GraccoUdcp18,
        GraccoUdcpCf,
        WernerAndPfleidererUdcp18,
        WernerAndPfleidererUdcpCf,
        ValsparUdcp18,
        ValsparUdcpCf,
        Simulator18,
        SimulatorCf,
        MixLink,
        Ziber
    }
}
