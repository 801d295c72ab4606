/*
 * A dispense job whose display values are stored directly rather than derived from database
 * entities, so each can be set on its own. Colorants is not initialized and stays null until
 * assigned. Customer, ColorName and ColorCollectionName are not carried over by
 * ToHistoryUdcpDispenseJob.
 */
using System;
using System.Collections.Generic;
using JaltaVan.Mix2WinNext.Entities.User;

namespace JaltaVan.Mix2WinNext.Entities.Dispense
{
	public class ManualUdcpDispenseJob : IUdcpDispenseJob
	{
		public bool ShowNextCanMessage { get; set; }
		public Guid Identifier { get; set; }
		public ShotsizeUnit ShotsizeUnit { get; set; }
		public double UnitConversionFactor { get; set; }
		public double ShotsizeAmount { get; set; }
		public string ProductName { get; set; }
		public string BasepaintName { get; set; }
		public string CansizeName { get; set; }
		public int CansizeContents { get; set; }
		public int CanHeight { get; set; }
		public int NrOfCans { get; set; }
		public IList<DispenseColorant> Colorants { get; set; }
		public int ActuallyDispensedCans { get; set; }
		public DispenseFlows Origin { get; set; }
		public Customer Customer { get; set; }
		public string ColorName { get; set; }
		public string ColorCollectionName { get; set; }
	}
}
