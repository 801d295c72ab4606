/*
 * Holds the figures of one price calculation as plain settable properties with no logic of its
 * own, so each total or percentage is whatever the code that fills it stored; nothing here keeps
 * totals consistent with their parts.
 */
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Entities.Invoice
{
	/// <summary>
	/// The price calculated for a dispense job.
	/// </summary>
	public class Invoice
	{
		/// <summary>
		/// The only nullable number, so a job can have no price level, while every other figure
		/// defaults to zero.
		/// </summary>
		public int? PriceLevel { get; set; }
		public double PriceGroup { get; set; }
		public double TotalPrice { get; set; }
		public double TotalVolume { get; set; }
		public double TotalColorantVolume { get; set; }
		public double BasePaintVolume { get; set; }
		public double TotalColorantsPrice { get; set; }
		public double TotalColorantCost { get; set; }
		public double BasePaintPrice { get; set; }
		public double HandlingCosts { get; set; }
		public double VatPercentage { get; set; }
		public double VatTotal { get; set; }
		public double RecommendPriceTotal { get; set; }
		public double MaximumPriceTotal { get; set; }
		public Dictionary<string, double> PricePerColorant { get; set; }
		public double PurchaseFreightPercentage { get; set; }
		public double TotalPurchaseFreightCost { get; set; }
		public double FinancialChargesPercentage { get; set; }
		public double TotalFinancialChargesCost { get; set; }
		public double BasepaintMargin1 { get; set; }
		public double BasepaintMargin2 { get; set; }
		public double BasepaintMarginDelta { get; set; }
		public Dictionary<string, double> ColorantPrices { get; set; }
	}
}
