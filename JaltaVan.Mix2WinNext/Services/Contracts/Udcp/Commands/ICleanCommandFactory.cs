/*
 * Creates a clean command for one canister number.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp.Commands
{
    public interface ICleanCommandFactory
    {
        ICleanCommand Create(int canister);
    }
}
