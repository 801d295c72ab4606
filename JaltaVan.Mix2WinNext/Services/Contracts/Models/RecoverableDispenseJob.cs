/*
 * A history dispense job extended with its Recoverable record.
 */
using JaltaVan.Mix2WinNext.Entities.Dispense;
using JaltaVan.Mix2WinNext.Entities.User;
using System.Linq;

namespace JaltaVan.Mix2WinNext.Services.Contracts.Models
{
    public class RecoverableDispenseJob : HistoryUdcpDispenseJob
    {
        public Recoverable Recoverable { get; set; }

        /// <summary>
        /// True when any colorant still has positive shots, while an empty list gives false.
        /// </summary>
        public bool NeedsCorrection => Colorants.Any(dc => dc.Shots > 0);
    }
}
