using System.Collections.Generic;
using System.Globalization;

namespace JaltaVan.Mix2WinNext.Services.Udcp.CommandKeys
{
    /// <summary>
    /// The UDCP @LQT command key: the number of cans to dispense.
    /// </summary>
    public class LqtCommandKey : UdcpCommandKey
    {
        /// <summary>
        /// This is a single invariant-culture integer, and DispenseCommand always passes 1.
        /// </summary>
        public LqtCommandKey(int quantity)
            : base("LQT")
        {
            Parameters.Add(quantity.ToString(CultureInfo.InvariantCulture));
        }

        public override IList<string> Parameters { get; } = new List<string>();
    }
}
