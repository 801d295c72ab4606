/*
 * Low and high delta bounds for each of L, a, b, C and H, plus an overall DeltaE and an integer
 * Lock; nothing here orders a low bound below its high one.
 */
namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class BatchQualityControlDeltas
	{
		public int Lock { get; set; }
		public double DeltaLLow { get; set; }
		public double DeltaALow { get; set; }
		public double DeltaBLow { get; set; }
		public double DeltaCLow { get; set; }
		public double DeltaHLow { get; set; }
		public double DeltaLHigh { get; set; }
		public double DeltaAHigh { get; set; }
		public double DeltaBHigh { get; set; }
		public double DeltaCHigh { get; set; }
		public double DeltaHHigh { get; set; }
		public double DeltaE { get; set; }
	}
}
