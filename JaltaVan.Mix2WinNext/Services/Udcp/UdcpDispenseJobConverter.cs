/*
 * Turns a dispense job into Novaflow command text: one header line, then one line per colorant.
 * The lines are filled from resource format templates, with every quantity converted to kilograms.
 * The header carries the colour name, a delivery-based order number, the total weight and today's
 * date.
 */
using System;
using System.Linq;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Entities.Dispense;

namespace JaltaVan.Mix2WinNext.Services.Udcp
{
    public class UdcpDispenseJobConverter
    {
        private const string Kg = "kg";
        
        public string CreateNovaflowDispenseCommand(IHistoryUdcpDispenseJob job, int deliveryId)
        {
            // Numbers are formatted with en-US rules but no group separator, so N15 renders 1234.5
            // as 1234.500000000000000 rather than 1,234.500000000000000.
            var culture = CreateUsCultureWithoutThousandSeparator();
            // The delivery id is formatted with the current culture, unlike the quantities.
            var deliveryName = deliveryId.ToString(System.Globalization.CultureInfo.CurrentCulture);
            var orderNr = "OrderNr:" + deliveryName + " " + job.Product?.Name;
            var totalQuantity = job.Colorants.Sum(dispenseColorant => ConvertColorantQuantityToKilogram(dispenseColorant));
            // The null argument fills its template slot with an empty string, because
            // string.Format renders null arguments that way.
            var command = string.Format(culture, Resources.NovaFlowDispenseCommandHeader, "COR1_H00", (job.ColorName ?? string.Empty).Truncate(20), "N.A.", "N.A.", deliveryName.Truncate(10), orderNr.Truncate(40), "COR1_H01", totalQuantity.ToString("N15", culture), Kg, null, DateTime.Now.ToString("MM/dd/yyyy", culture)) + Environment.NewLine;

            foreach (var colorant in job.Colorants)
            {
                command += string.Format(culture, Resources.NovaFlowDispenseCommandColorant, "COR1_D00", colorant.Name.Truncate(20), ("Colorant " + colorant.Name).Truncate(40), ConvertColorantQuantityToKilogram(colorant).ToString("N15", culture), Kg) + Environment.NewLine;
            }

            return command;
        }
        
        private System.Globalization.CultureInfo CreateUsCultureWithoutThousandSeparator() 
        {
            // CreateSpecificCulture returns a writable culture, which is why its NumberFormat can
            // be changed on the next line.
            var culture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
            culture.NumberFormat.NumberGroupSeparator = string.Empty;
            return culture;
        }

        private double ConvertColorantQuantityToKilogram(DispenseColorant colorant)
        {
            // A 1 kg, non-volume shot size with a conversion factor of 1, so converting into it
            // expresses the colorant's quantity in kilograms.
            var kgShotsize = new Shotsize
            {
                Amount = 1.0,
                Unit = new Unit { ConversionFactor = 1.0, IsVolume = false, ShortName = Kg }
            };

            var dispenseColorant = colorant.Convert(colorant.Cansize, kgShotsize, colorant.Density);

            // Multiplies shots by the 1.0 kg shot amount; for example, 0.25 shots of this shot
            // size returns 0.25 kg.
            return dispenseColorant.Shots * dispenseColorant.Shotsize.Amount;
        }
    }
}
