/*
 * Bit flags naming color strength methods; the five single BDepth flags select B-value tables by
 * index.
 */
using System;

namespace JaltaVan.Valviza.ColorCalculations.Interop
{
  [Flags]
    public enum ColorStrengthMethods : int
    {
      None = 0,
      BDepth_1_1 = 1 << 0,
      BDepth_1_3 = 1 << 1,
      BDepth_1_9 = 1 << 2,
      BDepth_1_25 = 1 << 3,
      BDepth_1_200 = 1 << 4,
      BDepth_ClosestToZero = 1 << 5 
    }
}
