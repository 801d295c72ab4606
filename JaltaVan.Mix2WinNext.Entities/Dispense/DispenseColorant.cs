/*
 * Holds one colorant line of a dispense: its id, name, shot count, density, can size, shot size
 * and RGB text. Convert rescales the shot count to a target shot size and, if one is given, to a
 * target can size. Convert then returns a new DispenseColorant and leaves this instance's property
 * values unchanged. Cansize and Shotsize are get-only and can only be set through a constructor,
 * but the objects they refer to can still be changed by callers.
 */
using System;
using JaltaVan.Valviza.MixManIII.Calculations;
using JaltaVan.Valviza.MixManIII.Calculations.Models;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Entities.Dispense
{
	public class DispenseColorant
	{
		public DispenseColorant()
		{
		}

		public DispenseColorant(int colorantId, string name, double shots, bool doNotDispense, double? density, Cansize cansize, Shotsize shotsize, string rgb)
		{
			ColorantId = colorantId;
			Name = name;
			Shots = shots;
			DoNotDispense = doNotDispense;
			Density = density;
			Cansize = cansize;
			Shotsize = shotsize;
			Rgb = rgb;
		}

		/// <summary>
		/// The Cansize and Shotsize references are passed on as they are, so the copy shares those
		/// objects with the source colorant.
		/// </summary>
		public DispenseColorant(DispenseColorant dispenseColorant)
			: this(dispenseColorant.ColorantId, dispenseColorant.Name, dispenseColorant.Shots, dispenseColorant.DoNotDispense, dispenseColorant.Density, dispenseColorant.Cansize, dispenseColorant.Shotsize, dispenseColorant.Rgb)
		{
		}

		/// <summary>
		/// Builds a new Brand-entities Shotsize and a new Unit, copying each field from the given
		/// Main.Shotsize, so the result holds no reference to the argument. shotsize.Unit must be
		/// non-null.
		/// </summary>
		public DispenseColorant(int colorantId, string name, double shots, bool doNotDispense, double? density, Cansize cansize, Main.Shotsize shotsize, string rgb)
			: this(colorantId, name, shots, doNotDispense, density, cansize, new Shotsize()
			{
				Amount = shotsize.Amount,
				Name = shotsize.Name,
				ShortName = shotsize.ShortName,
				ShotsizeId = shotsize.ShotsizeId,
				Unit = new Unit()
				{
					Name = shotsize.Unit.Name,
					ConversionFactor = shotsize.Unit.ConversionFactor,
					IsVolume = shotsize.Unit.IsVolume,
					UnitId = shotsize.Unit.UnitId,
					ShortName = shotsize.Unit.ShortName,
					DisplayOrder = shotsize.Unit.DisplayOrder,
				},
				UnitId = shotsize.UnitId
			}, rgb)
		{
		}

		public int ColorantId { get; set; }

		public virtual string Name { get; set; }

		public virtual double Shots { get; set; }

		public bool DoNotDispense { get; set; }

		public double? Density { get; set; }

		public Cansize Cansize { get; }

		public Shotsize Shotsize { get; }

		public virtual string Rgb { get; set; }

		public DispenseColorant Convert(Cansize cansizeTo, Shotsize tintingSystemShotsize, double? basepaintDensity)
		{
			// shotsizeTo is built from this colorant's current shot size and shotsizeFrom from
			// tintingSystemShotsize. Both are passed to ConvertNumberOfShots in that order,
			// together with this colorant's density.
			var shotsizeUnitTo = new UnitModel(Shotsize.Unit.ConversionFactor, Shotsize.Unit.IsVolume);
			var shotsizeTo = new ShotsizeModel(Shotsize.Amount, shotsizeUnitTo);
			var shotsizeUnitFrom = new UnitModel(tintingSystemShotsize.Unit.ConversionFactor, tintingSystemShotsize.Unit.IsVolume);
			var shotsizeFrom = new ShotsizeModel(tintingSystemShotsize.Amount, shotsizeUnitFrom);

			var shots = UnitConverter.ConvertNumberOfShots(Shots, Density, shotsizeTo, shotsizeFrom);

			Cansize cansize;

			// With a target can size, this can's contents are converted into the target unit using
			// the base paint density. The shot count is then multiplied by target contents over
			// that amount. For example, if ConvertAmount returns 1.0 and cansizeTo.Contents is
			// 2.5, copyFactor is 2.5 and 4 shots become 10.
			if (cansizeTo != null)
			{
				var cansizeUnitFrom = new UnitModel(Cansize.Unit.ConversionFactor, Cansize.Unit.IsVolume);
				var cansizeUnitTo = new UnitModel(cansizeTo.Unit.ConversionFactor, cansizeTo.Unit.IsVolume);
				var amount = UnitConverter.ConvertAmount(Cansize.Contents, basepaintDensity, cansizeUnitFrom, cansizeUnitTo);
				var copyFactor = cansizeTo.Contents / amount;
				shots *= copyFactor;
			}

			// With no target can size, the current can size is kept and only the shot-size
			// conversion affects the count.
			cansize = cansizeTo ?? Cansize;

			// The new colorant keeps the tintingSystemShotsize object itself as its Shotsize, not
			// a copy.
			return new DispenseColorant(ColorantId, Name, shots, DoNotDispense, Density, cansize, tintingSystemShotsize, Rgb);
		}
	}
}
