/*
 * Represents one key in a command block, with its list of parameter strings and an AddQuotes
 * helper for values.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp
{
    using System.Collections.Generic;

    public interface IUdcpCommandKey
    {
        string Key { get; }
        IList<string> Parameters { get; }
        string AddQuotes(string value);
    }
}
