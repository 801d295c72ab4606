using System.Collections.Generic;
using System.Globalization;

namespace JaltaVan.Mix2WinNext.Services.Udcp.CommandKeys
{
    /// <summary>
    /// The UDCP @SHL command key: the shelf position before and after dispensing and the can height.
    /// </summary>
    public class ShlCommandKey : UdcpCommandKey
    {
        /// <summary>
        /// The order pre-position, height, post-position is the wire order. Each position is either
        /// a ShelfPosition value or a positive height.
        /// </summary>
        public ShlCommandKey(int preposition, int canHeight, int postposition)
            : base("SHL")
        {
            Parameters.Add(preposition.ToString(CultureInfo.InvariantCulture));
            Parameters.Add(canHeight.ToString(CultureInfo.InvariantCulture));
            Parameters.Add(postposition.ToString(CultureInfo.InvariantCulture));
        }

        public override IList<string> Parameters { get; } = new List<string>();

        /// <summary>
        /// The shelf positions; a positive value is a can height in millimetres.
        /// </summary>
        public enum ShelfPosition
        {
            NoMovement = 0,
            AllUp = -1,
            MoveCompletelyDown = -2,
            ReferencePlane = -3
        }
    }
}
