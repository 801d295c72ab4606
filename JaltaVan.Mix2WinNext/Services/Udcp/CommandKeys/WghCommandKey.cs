using System.Collections.Generic;
using System.Globalization;

namespace JaltaVan.Mix2WinNext.Services.Udcp.CommandKeys
{
    /// <summary>
    /// The UDCP @WGH command key: whether the amounts are weighed (grams) or measured (millilitres).
    /// </summary>
    public class WghCommandKey : UdcpCommandKey
    {
        public WghCommandKey(UnitType unitType)
            : base("WGH")
        {
            // This sends 0 for millilitres and 1 for grams, taken straight from the UnitType
            // numbers.
            Parameters.Add(((int)unitType).ToString(CultureInfo.InvariantCulture));
        }

        public override IList<string> Parameters { get; } = new List<string>();
    }
}
