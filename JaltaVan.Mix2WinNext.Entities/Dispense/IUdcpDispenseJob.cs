/*
 * Members a dispense needs whatever its source: shot size unit and amount, product, base and can
 * labels, can counts, colorants and origin. Both ManualUdcpDispenseJob and HistoryUdcpDispenseJob
 * implement it.
 */
using System;
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Entities.Dispense
{
	public interface IUdcpDispenseJob
	{
		bool ShowNextCanMessage { get; set; }
		Guid Identifier { get; }
		ShotsizeUnit ShotsizeUnit { get; }
		double UnitConversionFactor { get; }
		double ShotsizeAmount { get; }
		string ProductName { get; }
		string BasepaintName { get; }
		string CansizeName { get; }
		int CansizeContents { get; }
		int CanHeight { get; set; }
		int NrOfCans { get; set; }
		IList<DispenseColorant> Colorants { get; set; }
		int ActuallyDispensedCans { get; set; }
		DispenseFlows Origin { get; set; }
	}
}
