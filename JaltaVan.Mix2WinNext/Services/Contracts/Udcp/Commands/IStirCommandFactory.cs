/*
 * Creates a stir command for a list of canister numbers.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp.Commands
{
    using System.Collections.Generic;

    public interface IStirCommandFactory
    {
        IStirCommand Create(IList<int> canisters);
    }
}
