/*
 * A delivery record that stores copies of brand, product, color, base paint, can size and shot
 * size names and numbers beside their ids, together with the price figures of the job, so those
 * names and figures are kept with the record itself rather than only referenced.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using System;
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Entities.User
{
	public class Delivery
	{
		public int DeliveryId { get; set; }
		public DateTime? DeliveryDate { get; set; }
		public int BrandId { get; set; }
		public string BrandName { get; set; }
		public int ProductId { get; set; }
		public string ProductName { get; set; }
		public string ProductDisplayName { get; set; }
		public int RecipeId { get; set; }
		public int ColorId { get; set; }
		public string ColorName { get; set; }
		public string ColorNumber1 { get; set; }
		public string ColorNumber2 { get; set; }
		public int ColorCollectionId { get; set; }
		public string ColorCollectionName { get; set; }
		public int BasepaintId { get; set; }
		public string BasepaintName { get; set; }
		public double BasepaintAmount { get; set; }
		/// <summary>
		/// NumberOfCans is a short, so it holds at most 32767.
		/// </summary>
		public short NumberOfCans { get; set; }
		public string Comment { get; set; }
		public int TintingSystemId { get; set; }
		/// <summary>
		/// The can size id may be null; CanSizeContents and CanSizeName are copies held apart from
		/// the CanSize navigation.
		/// </summary>
		public int? CansizeId { get; set; }
		public bool RecoveredAndCorrected { get; set; }
		public string Rgb { get; set; }
		public double CieL { get; set; }
		public double Ciea { get; set; }
		public double Cieb { get; set; }
		/// <summary>
		/// The price fields below share names with Invoice properties, apart from HandlingCost
		/// (HandlingCosts there); Invoice's price level, base paint volume, margins and
		/// dictionaries have no field here.
		/// </summary>
		public double TotalPrice { get; set; }
		public double PriceGroup { get; set; }
		public double TotalColorantsPrice { get; set; }
		public double BasePaintPrice { get; set; }
		public double HandlingCost { get; set; }
		public double VatPercentage { get; set; }
		public double VatTotal { get; set; }
		public double TotalColorantVolume { get; set; }
		public double RecommendPriceTotal { get; set; }
		public double MaximumPriceTotal { get; set; }
		public double TotalColorantCost { get; set; }
		public double TotalVolume { get; set; }
		public double TotalFinancialChargesCost { get; set; }
		public double TotalPurchaseFreightCost { get; set; }
		public double FinancialChargesPercentage { get; set; }
		public double PurchaseFreightPercentage { get; set; }
		public double CanSizeContents { get; set; }
		public string CanSizeName { get; set; }
		/// <summary>
		/// The can size unit factor and the shot size amount and factor are nullable and may be
		/// absent.
		/// </summary>
		public double? CanSizeUnitConversionFactor { get; set; }
		public string CanSizeUnitName { get; set; }
		public string ShotSizeName { get; set; }
		public double? ShotSizeAmount { get; set; }
		public double? ShotSizeUnitConversionFactor { get; set; }
		public string SAPArticleID { get; set; }
		public string CurrencySymbol { get; set; }
		public virtual Cansize CanSize { get; set; }
		/// <summary>
		/// Holds DeliveredColorant rows, whose Name and Shots read and write ColorantName and
		/// ColorantAmount.
		/// </summary>
		public virtual ICollection<DeliveredColorant> DeliveredColorants { get; set; }
		public virtual DeliverySignature DeliverySignature { get; set; }
		public virtual ICollection<OrderDeliveryCustomer> OrderDeliveryCustomer { get; set; }
		public virtual Recoverable Recoverable { get; set; }
		public virtual LeftOver LeftOver { get; set; }
		public virtual DeliveryReflectance DeliveryReflectance { get; set; }
	}
}
