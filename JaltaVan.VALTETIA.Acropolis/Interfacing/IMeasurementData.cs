/*
 * Read-only view of one measured sample: a reflection array with its start, end and step
 * wavelengths, a validity flag, a D65/10 Lab value, an optional SCE reflection set flagged by
 * HasReflectionsSCE, and string properties.
 */
using System.Collections.Generic;
namespace JaltaVan.VALTETIA.Acropolis.Interfacing {
	public interface IMeasurementData {
		#region properties
		string Name { get; }
		double[] Reflections { get; }
		int WavelengthInterval { get; }
		int StartWavelength { get; }
		int EndWavelength { get; }
		bool Valid { get; }
		double[] LabD6510 { get; }
		bool HasReflectionsSCE { get; }
		double[] ReflectionsSCE { get; }
		Dictionary<string, string> MeasurementProperties { get; }
		#endregion
	}
}
