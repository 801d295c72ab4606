/*
 * Creates a stir command that addresses colorant names instead of canister numbers.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp.Commands
{
    using System.Collections.Generic;

    public interface IStirColCommandFactory
    {
        IStirColCommand Create(IList<string> colorants);
    }
}
