/*
 * Turns a manual job into a HistoryUdcpDispenseJob by building minimal Product, TintingSystem,
 * Shotsize, Cansize and ProductBasepaint entities from the job's flat values. This lets the
 * history job's derived members be read. In both new units, the volume flag comes from the
 * configured tinting system and the conversion factor from the manual job.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Entities.Dispense;
using CfgTintingSystem = JaltaVan.Mix2WinNext.Entities.Main.CfgTintingSystem;

namespace JaltaVan.Mix2WinNext.Entities.Extensions
{
	public static class ManualUdcpDispenseJobExtension
	{
		public static IHistoryUdcpDispenseJob ToHistoryUdcpDispenseJob(this ManualUdcpDispenseJob manualDispenseJob, CfgTintingSystem tintingSystem)
		{
			var historyDispenseJob = new HistoryUdcpDispenseJob
			{
				Product = new Product
				{
					TintingSystem = new TintingSystem() 
					{
						Shotsize = new Shotsize
						{
							Unit =  new Unit
							{
								IsVolume = tintingSystem.Shotsize.Unit.IsVolume,
								ConversionFactor = manualDispenseJob.UnitConversionFactor
							},
							Amount = manualDispenseJob.ShotsizeAmount
						}
					},
					Name = manualDispenseJob.ProductName
				},
				Cansize = new Cansize
				{
					Contents = manualDispenseJob.CansizeContents,
					Unit = new Unit
					{
						IsVolume = tintingSystem.Shotsize.Unit.IsVolume,
						ConversionFactor = manualDispenseJob.UnitConversionFactor
					}
				},
				ProductBasepaint = new ProductBasepaint
				{
					Name = manualDispenseJob.BasepaintName
				},
				NrOfCans = manualDispenseJob.NrOfCans,
				Colorants = manualDispenseJob.Colorants,
				Origin = manualDispenseJob.Origin
			};

			// The colorant list is shared with the manual job, not copied, so this loop changes
			// the same DispenseColorant objects. Each colorant must have non-null Cansize and
			// Shotsize.
			foreach (var colorant in historyDispenseJob.Colorants)
			{
				// Every colorant receives the same Unit instances as the job. A later change to
				// one of those units is therefore seen by all colorants and by the job.
				colorant.Cansize.Unit = historyDispenseJob.Cansize.Unit;
				colorant.Cansize.Contents = historyDispenseJob.Cansize.Contents;
				colorant.Shotsize.Amount = historyDispenseJob.Product.TintingSystem.Shotsize.Amount;
				colorant.Shotsize.Unit = historyDispenseJob.Product.TintingSystem.Shotsize.Unit;
			}

			return historyDispenseJob;
		}
	}
}
