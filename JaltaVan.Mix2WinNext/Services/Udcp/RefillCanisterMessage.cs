/*
 * Holds the canisters a refill notice is about, together with a display text. The text is the
 * translated prefix, a newline, then the canisters' colorant names separated by commas.
 */
using System.Collections.Generic;
using System.Linq;
using JaltaVan.Mix2WinNext.Models.Shared.Udcp;

namespace JaltaVan.Mix2WinNext.Services.Udcp
{
    public class RefillCanisterMessage
    {
        public IEnumerable<IUdcpCanister> Canisters { get; }
        public string Message { get; }

        public RefillCanisterMessage(IEnumerable<IUdcpCanister> canisters, string translation)
        {
            Canisters = canisters;
            // Canisters is enumerated here once to build the text; an empty sequence leaves only
            // the prefix and a trailing newline.
            Message = translation + System.Environment.NewLine + string.Join(", ", Canisters.Select(c=>c.ColorantName).ToArray());
        }
    }
}
