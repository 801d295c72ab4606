/*
 * Tracks a brand output operation by brand name, a readiness flag, its type and a replacing flag.
 */
namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class RunningBrandOutputOperation
	{
		public RunningBrandOutputOperation()
		{
		}

		/// <summary>
		/// Sets every property except ReplacingInProgress, which stays false.
		/// </summary>
		public RunningBrandOutputOperation(string mix2WinBrandName, bool readyToBeApplied, BrandOutputOperationType type)
		{
			Mix2WinBrandName = mix2WinBrandName;
			ReadyToBeApplied = readyToBeApplied;
			Type = type;
		}

		public string Mix2WinBrandName { get; set; }
		public bool ReadyToBeApplied { get; set; }
		public BrandOutputOperationType Type { get; set; }
		public bool ReplacingInProgress { get; set; }
	}
}
