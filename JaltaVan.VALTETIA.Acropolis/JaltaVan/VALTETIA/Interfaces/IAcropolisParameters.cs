/*
 * Exposes the general, optimizer, calculation, database and scales parameter sections through
 * read-only properties.
 */
using JaltaVan.VALTETIA.Acropolis.Parameters;

namespace JaltaVan.VALTETIA.Interfaces {
	public interface IAcropolisParameters {
		#region properties
		GeneralParameters General { get; }
		OptimizerParameters Optimizer { get; }
		CalculationParameters Calculations { get; }
		DatabaseParameters Database { get; }
		ScalesParameters Scales { get; }
		#endregion
	}
}
