/*
 * A dispense job backed by brand database entities, adding customer, colour and measurement data.
 * The display members ShotsizeUnit, UnitConversionFactor, ShotsizeAmount, ProductName,
 * BasepaintName, CansizeName and CansizeContents are not stored. They are computed on every read
 * from Product, its TintingSystem.Shotsize, ProductBasepaint and Cansize. Those objects must
 * therefore be assigned before any of these members is read. Colorants starts as an empty list.
 */
using System;
using System.Collections.Generic;
using JaltaVan.Valviza.Standards;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Entities.Extensions;
using JaltaVan.Mix2WinNext.Entities.General;
using JaltaVan.Mix2WinNext.Entities.User;

namespace JaltaVan.Mix2WinNext.Entities.Dispense
{
	public class HistoryUdcpDispenseJob : IHistoryUdcpDispenseJob
	{
		public HistoryUdcpDispenseJob()
		{
			Colorants = new List<DispenseColorant>();
		}

		public bool ShowNextCanMessage { get; set; }
		public Guid Identifier { get; set; }
		public int DeliveryId { get; set; }
		/// <summary>
		/// Only volume versus weight is checked here, so this never yields Pump.
		/// </summary>
		public ShotsizeUnit ShotsizeUnit => !Product.TintingSystem.Shotsize.Unit.IsVolume ? ShotsizeUnit.grams : ShotsizeUnit.milliliter;
		public double UnitConversionFactor => Product.TintingSystem.Shotsize.Unit.ConversionFactor;
		public double ShotsizeAmount => Product.TintingSystem.Shotsize.Amount;
		public string ProductName => Product.Name;
		public string BasepaintName => ProductBasepaint.Name;
		/// <summary>
		/// GetBrandCansizeName throws if Cansize is null. It returns the first brand cansize name,
		/// or else the contents followed by the upper-cased unit short name.
		/// </summary>
		public string CansizeName => Cansize.GetBrandCansizeName();
		/// <summary>
		/// Contents times 1000 times the unit conversion factor, truncated toward zero. For
		/// example, 2.5 with factor 1 gives 2500, and 0.3333 with factor 1 gives 333.
		/// </summary>
		public int CansizeContents => (int)(Cansize.Contents * (1000 * Cansize.Unit.ConversionFactor));
		public int CanHeight { get; set; }
		public int NrOfCans { get; set; }
		public IList<DispenseColorant> Colorants { get; set; }
		public bool CanDequeue { get; set; }
		public int? RecipeId { get; set; }
		public ExtendedBrand Brand { get; set; }
		public Product Product { get; set; }
		public Cansize Cansize { get; set; }
		public ProductBasepaint ProductBasepaint { get; set; }
		public int? ColorId { get; set; }
		public string ColorName { get; set; }
		public string ColorNumber1 { get; set; }
		public string ColorNumber2 { get; set; }
		public string ColorCollectionName { get; set; }
		public int? ColorCollectionId { get; set; }
		public string Comment { get; set; }
		public string OrderReference { get; set; }
		public Customer Customer { get; set; }
		public int ActuallyDispensedCans { get; set; }
		public DispenseFlows Origin { get; set; }
		public bool RecoveredAndCorrected { get; set; }
		public string Rgb { get; set; }
		public double CieL { get; set; }
		public double Ciea { get; set; }
		public double Cieb { get; set; }
		public string SapArticleId { get; set; }
		public Reflections Reflections { get; set; }
		public Reflections OriginalReflections { get; set; }
	}
}
