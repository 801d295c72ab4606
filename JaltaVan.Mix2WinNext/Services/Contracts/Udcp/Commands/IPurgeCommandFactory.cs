/*
 * Creates a purge command that covers a list of canister numbers.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp.Commands
{
    using System.Collections.Generic;
    
    public interface IPurgeCommandFactory
    {
        IPurgeCommand Create(IList<int> canisters);
    }
}
