using System.Collections.Generic;
using System.Globalization;

namespace JaltaVan.Mix2WinNext.Services.Udcp.CommandKeys
{
    /// <summary>
    /// The UDCP @UNT command key: the shot size and the unit conversion factor.
    /// </summary>
    public class UntCommandKey : UdcpCommandKey
    {
        /// <summary>
        /// DispenseCommand passes 1000 times the job's conversion factor, so a factor of 0.5
        /// arrives here as 500 and is sent as "500".
        /// </summary>
        public UntCommandKey(double shotsizeAmount, double unitFactor)
            : base("UNT")
        {
            Parameters.Add(shotsizeAmount.ToString(CultureInfo.InvariantCulture));
            Parameters.Add(unitFactor.ToString(CultureInfo.InvariantCulture));
        }

        public override IList<string> Parameters { get; } = new List<string>();
    }
}
