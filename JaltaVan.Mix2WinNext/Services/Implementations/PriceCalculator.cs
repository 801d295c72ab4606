/*
 * Builds an invoice for a dispense job by pricing the base paint and its colorants from stored
 * price and margin records and from global price settings. Calculate reads the settings once. It
 * prices the base paint with freight, discount, bonus, financial charges, tax and margin, then
 * prices each colorant unless the base paint price record says to ignore colorants. It then
 * enforces the base paint minimum price, picks a price group from colorant cost per liter, and
 * adds handling cost and VAT. Optional product margins give a separate recommended and maximum
 * price, and the base paint and colorant volumes are added to the invoice.
 */
using System.Collections.Generic;
using System.Linq;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Entities;
using JaltaVan.Mix2WinNext.Entities.Extensions;
using JaltaVan.Mix2WinNext.Entities.Invoice;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    public class PriceCalculator : IPriceCalculator
    {
        private readonly IPricesService _priceService;
        private readonly ISettingsService _settingsService;

        public PriceCalculator(IPricesService priceService, ISettingsService settingsService)
        {
            _priceService = priceService;
            _settingsService = settingsService;
        }

        public Invoice Calculate(Entities.Dispense.IHistoryUdcpDispenseJob job)
        {
            // Without a base paint percentage the base paint volume cannot be derived, so an empty
            // invoice is returned and no settings or prices are read.
            if (!job.ProductBasepaint.BasepaintPercentage.HasValue)
            {
                return new Invoice();
            }

            // Size of one shot in the unit that colorant quantities are priced in, converted by
            // the shot size unit's conversion factor; colorant quantity is this times the number
            // of shots.
            double shotSizeAmount = job.Product.TintingSystem.Shotsize.Amount * job.Product.TintingSystem.Shotsize.Unit.ConversionFactor;

            // prices
            IList<CfgPriceSetting> priceSettings = _settingsService.GetPriceSettings();
            var bonus = priceSettings.FirstOrDefault(e => e.OptionName == Settings.PRICEOPTIONBONUS).AsDouble();
            var discount = priceSettings.FirstOrDefault(e => e.OptionName == Settings.PRICEOPTIONDISCOUNT).AsDouble();
            var vat = priceSettings.FirstOrDefault(e => e.OptionName == Settings.PRICEOPTIONVAT).AsDouble();
            var handlingCost = priceSettings.FirstOrDefault(e => e.OptionName == Settings.PRICEOPTIONHANDLINGCOST).AsDouble();
            var financialCharges = priceSettings.FirstOrDefault(e => e.OptionName == Settings.PRICEOPTIONFINANCIALCHARGES).AsDouble();
            var purchaseFreight = priceSettings.FirstOrDefault(e => e.OptionName == Settings.PRICEOPTIONPURCHASEFREIGHT).AsDouble();
            var useProductMargins = priceSettings.FirstOrDefault(e => e.OptionName == Settings.PRICEOPTIONUSEPRODUCTMARGINS).AsBool(true);
            var priceGroupType = priceSettings.FirstOrDefault(e => e.OptionName == Settings.PRICEOPTIONPRICEGROUP).AsString();
            var useBrandPriceGroup = priceSettings.FirstOrDefault(e => e.OptionName == Settings.PRICEOPTIONUSEBRANDPRICEGROUPS).AsBool(true);

            // These stay 0 when no base paint price or margin record is found, so a job without
            // price data still runs through to an invoice.
            var basepaintCost = 0.0;
            var basepaintTax = 0.0;
            double margin;
            var basepaintMinPrice = 0.0;

            var basepaintMargin1 = 0.0;
            var basepaintMargin2 = 0.0;
            var basepaintMargin3 = 0.0;

            var basepaintMargin = priceSettings.FirstOrDefault(e => e.OptionName == Settings.PRICEOPTIONBASEPAINTMARGIN).AsDouble();
            BasepaintsPrice priceMatchingBasepaint =
                _priceService.GetBasePaintPrice(job.Product.ProductId, job.ProductBasepaint.ProductBasepaintId, job.Cansize.CansizeId);
            if (priceMatchingBasepaint != null)
            {
                // Tax and minimum price are only taken when a cost is present; a record without a
                // cost leaves all three at 0.
                if (priceMatchingBasepaint.BasepaintCost != null)
                {
                    basepaintCost = (double)priceMatchingBasepaint.BasepaintCost;
                    basepaintTax = priceMatchingBasepaint.BasepaintTax ?? 0.0;
                    basepaintMinPrice = priceMatchingBasepaint.BasepaintMinPrice ?? 0.0;
                }
            }

            if (useProductMargins)
            {
                BasepaintsMargin priceMatchingBasepaintMargin = _priceService.GetBasePaintMargin(
                    job.Product.ProductId,
                    job.ProductBasepaint.ProductBasepaintId,
                    job.Cansize.CansizeId);

                if (priceMatchingBasepaintMargin != null)
                {
                    basepaintMargin1 = priceMatchingBasepaintMargin.Margin1;
                    basepaintMargin2 = priceMatchingBasepaintMargin.Margin2;
                    // The third product margin is a delta, used only at the end to raise the
                    // maximum price above the total price.
                    basepaintMargin3 = priceMatchingBasepaintMargin.Delta;
                }
            }

            // Freight and financial charges are tracked as amounts on the raw cost, before
            // discount, bonus and tax, and the colorant loop adds its own share to these totals.
            double totalPurchaseFreightCost = CalculatePercentualValue(basepaintCost, purchaseFreight);
            double totalFinancialChargesCost = CalculatePercentualValue(basepaintCost, financialCharges);

            // Every percentage is applied as a multiplier. Example: cost 10, freight 5, discount
            // 10, bonus 0, financial charges 0, tax 20 gives 10 × 1.05 × 0.9 × 1 × 1 × 1.2 =
            // 11.34.
            double priceTotal =
                basepaintCost *
                (1 + (purchaseFreight / 100)) *
                (1 - (discount / 100)) *
                (1 - (bonus / 100)) *
                (1 + (financialCharges / 100)) *
                (1 + (basepaintTax / 100));

            // The global base paint margin wins, and product margin 1 is used only when the global
            // one is 0 and product margins are on. With margin 25, 11.34 becomes 14.175.
            margin = basepaintMargin;
            if (margin == 0 && useProductMargins)
            {
                margin = basepaintMargin1;
            }

            if (margin > 0)
            {
                priceTotal = priceTotal * (1 + margin / 100);
            }

            priceTotal = System.Math.Round(priceTotal, 3);

            // colorants
            var pricePerColorant = new Dictionary<string, double>();
            double totalPrice = 0;
            double totalPriceWithMargin = 0;

            // A missing base paint price record counts as not ignoring, so colorants are then
            // still priced.
            if (!(priceMatchingBasepaint?.IgnoreColorantPricing ?? false))
            {
                IList<ColorantsPrice> colorantPrices = _priceService.GetColorantPrices();
                var colorantMargin = priceSettings.FirstOrDefault(e => e.OptionName == Settings.PRICEOPTIONCOLORANTMARGIN).AsDouble();
                foreach (var col in job.Colorants)
                {
                    // Colorants flagged not to dispense get quantity 0 here, but the cost below
                    // still charges them by their shot count.
                    var quantity = col.DoNotDispense ? 0 : (shotSizeAmount * col.Shots);
                    ColorantsPrice priceMatchingColorant = colorantPrices.FirstOrDefault(e => e.ColorantId == col.ColorantId);
                    // A colorant with no price record adds nothing to the totals and gets no entry
                    // in the per-colorant prices.
                    if (priceMatchingColorant != null)
                    {
                        var cost = priceMatchingColorant.Cost ?? 0.0;
                        var tax = priceMatchingColorant.Tax ?? 0.0;
                        var colMargin = priceMatchingColorant.Margin ?? 0.0;

                        if (col.DoNotDispense)
                        {
                            cost = cost * col.Shots;
                        }
                        else
                        {
                            cost = cost * quantity;
                        }

                        totalPurchaseFreightCost += CalculatePercentualValue(cost, purchaseFreight);
                        totalFinancialChargesCost += CalculatePercentualValue(cost, financialCharges);

                        cost =
                            cost *
                            (1 + (purchaseFreight / 100)) *
                            (1 - (discount / 100)) *
                            (1 - (bonus / 100)) *
                            (1 + (financialCharges / 100)) *
                            (1 + (tax / 100));

                        double priceForColorantWithMargin = cost;

                        // A colorant's own margin overrides the global colorant margin only when
                        // it is nonzero.
                        if (colMargin == 0)
                        {
                            colMargin = colorantMargin;
                        }

                        if (colMargin > 0)
                        {
                            priceForColorantWithMargin = priceForColorantWithMargin * (1 + (colMargin / 100));
                        }

                        // totalPrice sums colorant cost without margin and totalPriceWithMargin
                        // sums it with margin. Both are kept because the cost total drives the
                        // price group and the recommended price, while the margin total goes into
                        // the sale price.
                        totalPrice = totalPrice + cost;
                        totalPriceWithMargin = totalPriceWithMargin + priceForColorantWithMargin;

                        // Keyed by colorant name, so a later colorant with the same name replaces
                        // the earlier value.
                        pricePerColorant[col.Name] = cost;
                    }
                }
            }

            // handle basepaintMinPrice
            double totalPriceValue = 0;
            if ((totalPriceWithMargin + priceTotal) > 0)
            {
                double bprice = 0;
                // bprice stays 0 when the base paint has no price, even if colorants do.
                if (priceTotal > 0)
                {
                    bprice = totalPriceWithMargin + priceTotal;
                }

                // Below the minimum, base paint and colorant prices are scaled so that together
                // they reach it. Example: 6 + 2 = 8 with minimum 10 scales both by 10/8 to 7.5 and
                // 2.5. totalPriceValue stays 0 here, so it is filled in later together with the
                // handling cost.
                if (bprice < basepaintMinPrice)
                {
                    if (bprice != 0)
                    {
                        totalPriceWithMargin = totalPriceWithMargin * basepaintMinPrice / bprice;
                        priceTotal = priceTotal * basepaintMinPrice / bprice;
                    }
                    else
                    {
                        totalPriceWithMargin = 0;
                        priceTotal = 0;
                    }
                }
                else
                {
                    // At or above the minimum, the total is the combined price plus handling cost,
                    // or 0 when the base paint had no price.
                    totalPriceValue = bprice != 0 ? bprice + handlingCost : 0;
                }
            }

            // Rounded only after the minimum price scaling, so the scaled values are the ones
            // stored.
            totalPriceWithMargin = System.Math.Round(totalPriceWithMargin, 3);
            totalPrice = System.Math.Round(totalPrice, 3);

            // price group
            double pricegroup = 0;
            if (priceGroupType == Settings.PRICEGROUPTYPECALCULATED ||
                priceGroupType == Settings.PRICEGROUPTYPECALCULATEDTOTAL)
            {
                // Price per liter uses the colorant cost without margin. The brand's own groups
                // are used when enabled and present, otherwise the general groups.
                double pricePerLiter = totalPrice / job.Cansize.GetLiters();

                IList<PriceGroupsBrandPrice> priceGroupDetailsBrand = _priceService.GetPriceGroupsForBrand(job.Brand.MainBrand.BrandId);
                IList<PriceGroupsPrice> priceGroupDetails = _priceService.GetPriceGroups();

                if (useBrandPriceGroup && priceGroupDetailsBrand.Any())
                {
                    bool found = false;
                    var highestGroup = priceGroupDetailsBrand.Max(e => e.PriceGroup);
                    // The first group in list order whose price is at least the price per liter is
                    // chosen. Example: groups 1 at 2.0 and 2 at 5.0 with 3.5 per liter give group
                    // 2, while 6.0 per liter matches none and gives highest group + 1 = 3.
                    foreach (PriceGroupsBrandPrice priceGroup in priceGroupDetailsBrand)
                    {
                        var price = priceGroup.Price;
                        var pricepl = pricePerLiter;
                        if (price >= pricepl && price != null)
                        {
                            pricegroup = priceGroup.PriceGroup;
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        pricegroup = highestGroup + 1;
                    }
                }
                else if (priceGroupDetails.Any())
                {
                    bool found = false;
                    var highestGroup = priceGroupDetails.Max(e => e.PriceGroup);
                    foreach (PriceGroupsPrice priceGroup in priceGroupDetails)
                    {
                        var price = priceGroup.Price;
                        var pricepl = pricePerLiter;
                        if (price >= pricepl && price != null)
                        {
                            pricegroup = priceGroup.PriceGroup;
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        pricegroup = highestGroup + 1;
                    }
                }
            }

            // Sale price before VAT: base paint price plus colorant price with margin plus
            // handling cost.
            var recommendedPrice0 = priceTotal + totalPriceWithMargin;
            recommendedPrice0 = recommendedPrice0 + handlingCost;
            // Fills the total when the minimum price branch left it at 0.
            if (totalPriceValue == 0 && recommendedPrice0 > 0)
            {
                totalPriceValue = System.Math.Round(recommendedPrice0, 3);
            }

            // vat cost
            var vatTotal = 0.0;
            if (recommendedPrice0 > 0 && vat > 0)
            {
                // VAT is a percentage of the price including handling cost. Example: 20 at 20 %
                // adds 4, giving 24.
                var vatCost = recommendedPrice0 / 100 * vat;
                recommendedPrice0 = recommendedPrice0 + vatCost;

                vatTotal = System.Math.Round(vatCost, 3);
            }

            // With any VAT rate above 0 the total is replaced by the VAT-inclusive price, which
            // also replaces the bprice-plus-handling value set earlier.
            if (totalPriceValue == 0 || vat > 0)
            {
                totalPriceValue = System.Math.Round(recommendedPrice0, 3);
            }

            // finalize prices
            var recommendedPriceTotal = totalPriceValue;
            var maximumPriceTotal = totalPriceValue;

            // margin values
            if (useProductMargins && (basepaintMargin1 + basepaintMargin2 + basepaintMargin3) > 0)
            {
                // The recommended price starts from the raw base paint cost plus the colorant cost
                // without margin, not from the marked-up prices above.
                double recommendedPriceValue = basepaintCost + totalPrice;
                double marginValues = 0;
                if (basepaintMargin1 > 0)
                {
                    double margin1 = basepaintMargin1 * (recommendedPriceValue / 100);
                    marginValues = marginValues + margin1;
                }

                if (basepaintMargin2 > 0)
                {
                    double margin2 = basepaintMargin2 * (recommendedPriceValue / 100);
                    marginValues = marginValues + margin2;
                }

                // Example: base 10 and colorants 2 with margins 20 and 5 give 12 + 2.4 + 0.6 = 15,
                // then handling cost and VAT are added as for the total price.
                recommendedPriceValue = recommendedPriceValue + marginValues;
                recommendedPriceValue = recommendedPriceValue + handlingCost;
                if (vat > 0 && recommendedPriceValue > 0)
                {
                    var vatValue = recommendedPriceValue / 100 * vat;
                    recommendedPriceValue = recommendedPriceValue + vatValue;
                }

                recommendedPriceTotal = System.Math.Round(recommendedPriceValue, 3);
                if (basepaintMargin3 > 0)
                {
                    var maxPriceValue = totalPriceValue;
                    // The delta margin raises the final total price. Example: 24 with delta 10
                    // gives a maximum of 26.4.
                    var maxMarginValue = maxPriceValue / 100 * basepaintMargin3;

                    maximumPriceTotal = System.Math.Round(maxPriceValue + maxMarginValue, 3);
                }
            }

            // Base paint volume is its percentage of the can contents. Example: contents 1000 at
            // 90 % gives 900.
            var shotsTotal = job.Cansize.Contents * (job.ProductBasepaint.BasepaintPercentage ?? 0) / 100;

            // Colorant volume counts only dispensed colorants, each as shot size times shots.
            var volTotal = job.Colorants.Where(e => !e.DoNotDispense).Sum(col => shotSizeAmount * col.Shots);

            // return final priceObject
            var priceObject = new Invoice
            {
                PriceLevel = job.ProductBasepaint.PriceLevel,
                PriceGroup = pricegroup,
                TotalPrice = totalPriceValue,
                TotalVolume = volTotal + shotsTotal,
                TotalColorantVolume = volTotal,
                BasePaintVolume = shotsTotal,
                TotalColorantsPrice = totalPriceWithMargin,
                TotalColorantCost = totalPrice,
                BasePaintPrice = priceTotal,
                HandlingCosts = handlingCost,
                VatPercentage = vat,
                VatTotal = vatTotal,
                RecommendPriceTotal = recommendedPriceTotal,
                MaximumPriceTotal = maximumPriceTotal,
                PricePerColorant = pricePerColorant,
                PurchaseFreightPercentage = purchaseFreight,
                TotalPurchaseFreightCost = totalPurchaseFreightCost,
                FinancialChargesPercentage = financialCharges,
                TotalFinancialChargesCost = totalFinancialChargesCost,
                BasepaintMargin1 = basepaintMargin1,
                BasepaintMargin2 = basepaintMargin2,
                BasepaintMarginDelta = basepaintMargin3,
                ColorantPrices = pricePerColorant
            };

            return priceObject;
        }

        /// <summary>
        /// Returns the given percent of a value. Example: 200 at 5 % is 10.
        /// </summary>
        private static double CalculatePercentualValue(double value, double percentage)
        {
            return (value * percentage) / 100;
        }
    }
}
