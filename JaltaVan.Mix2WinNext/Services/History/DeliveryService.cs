/*
 * Records a dispensed job as a delivery in the user database and serves later reads and updates of
 * deliveries. RegisterDeliveryAsync runs in a fixed order. It syncs own colors, builds an unsaved
 * Delivery with price and can-size data, and saves it either through an order/customer command or
 * directly. It then copies DeliveryId back onto the job, links the job's reflectance to that id,
 * and finally notifies the ERP export. The remaining methods change a delivery's date or customer,
 * pass searches and sales-data queries through, and rebuild a measured color from a stored
 * reflectance, gloss-correcting it when gloss data is present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JaltaVan.VALTETIA.Acropolis.Results;
using JaltaVan.Mix2WinNext.Commands.Contracts;
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Extensions;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Entities.Dispense;
using JaltaVan.Mix2WinNext.Entities.Extensions;
using JaltaVan.Mix2WinNext.Entities.Invoice;
using JaltaVan.Mix2WinNext.Entities.User;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Models.Shared.Spectro;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts.Queries.Deliveries;
using JaltaVan.Mix2WinNext.Services.Contracts.History;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using JaltaVan.Mix2WinNext.Services.Contracts.OwnColors;
using JaltaVan.Mix2WinNext.Services.Contracts.Spectro;
using JaltaVan.Mix2WinNext.Services.Spectro;

namespace JaltaVan.Mix2WinNext.Services.History
{
    public class DeliveryService : IDeliveryService
    {
        private readonly ICommandHandlerInvoker _commandHandlerInvoker;
        private readonly IQueryHandlerInvoker _queryHandlerInvoker;
        private readonly IERPExportService _erpService;
        private readonly IOwnColorsService _ownColorsService;
        private readonly ISettingsService _settingsService;
        private readonly IPriceCalculator _priceCalculator;
        private readonly IContextFactory<UserDbContext> _userDbContextFactory;
        private readonly IGlossService _glossService;

        /// <inheritdoc />
        public DeliveryService(
            IQueryHandlerInvoker queryHandlerInvoker,
            ICommandHandlerInvoker commandHandlerInvoker,
            IOwnColorsService ownColorsService,
            IPriceCalculator priceCalculator,
            ISettingsService settingsService,
            IERPExportService erpService,
            IContextFactory<UserDbContext> userDbContextFactory,
            IGlossService glossService)
        {
            _queryHandlerInvoker = queryHandlerInvoker;
            _commandHandlerInvoker = commandHandlerInvoker;
            _priceCalculator = priceCalculator;
            _erpService = erpService;
            _ownColorsService = ownColorsService;
            _settingsService = settingsService;
            _userDbContextFactory = userDbContextFactory;
            _glossService = glossService;
        }

        /// <inheritdoc />
        public Task RegisterDeliveryAsync(IHistoryUdcpDispenseJob dispensedJob)
        {
            // Stamps the delivery with the current UTC time; callers that need another date, or
            // none, use the overload.
            return this.RegisterDeliveryAsync(dispensedJob, DateTime.UtcNow);
        }

        /// <inheritdoc />
        public async Task RegisterDeliveryAsync(IHistoryUdcpDispenseJob dispensedJob, DateTime? deliveryDate)
        {
            // A null job is ignored: nothing is saved and the ERP export is not notified.
            if (dispensedJob == null)
            {
                return;
            }

            // To be able to register a delivery, disensing and reflection results should be synced to the database
            // in case if they have not been already.
            await _ownColorsService.SyncAsync(dispensedJob.Brand).ConfigureAwait(false);

            // Building the delivery can add a can-size record through GetOrAddCansize, even though
            // the delivery itself is not yet saved.
            var delivery = this.CreateDeliveryFromDispenseJob(dispensedJob, deliveryDate);

            // The order is looked up by the job's OrderReference but is read only in the customer
            // branch below.
            var order = await _queryHandlerInvoker.InvokeAsync(
                    new FindOrderQuery(dispensedJob.OrderReference))
                .ConfigureAwait(false);

            // Create Delivery Signature
            if (AppSettings.ShopAssistantId.HasValue)
            {
                // The signature is attached to the delivery object, so it is saved together with
                // it; without a configured shop assistant no signature is created.
                delivery.DeliverySignature = new DeliverySignature
                {
                    Delivery = delivery,
                    UserId = AppSettings.ShopAssistantId.Value
                };
            }

            // Create OrderDeliveryCustomer when customer information is available
            if (dispensedJob.Customer != null)
            {
                // With a customer, the delivery is saved through AddOrderDeliveryCommand as part
                // of an OrderDeliveryCustomer that links it to the customer and the found order.
                var orderDeliveryCustomer = new OrderDeliveryCustomer
                                                {
                                                    Delivery = delivery,
                                                    CustomerId = dispensedJob.Customer.CustomerId,
                                                    OrderId = order.OrderId
                                                };

                // Add order delivery
                await _commandHandlerInvoker
                    .InvokeAsync(new AddOrderDeliveryCommand(orderDeliveryCustomer))
                    .ConfigureAwait(false);
            }
            else
            {
                // Add delivery without customer information
                using (var dbUser = _userDbContextFactory.Create())
                {
                    // Without a customer, the delivery and its attached colorants and signature
                    // are added in a short-lived context that is disposed after the save.
                    dbUser.Deliveries.Add(delivery);
                    await dbUser.SaveChangesAsync().ConfigureAwait(false);
                }
            }
            // Set DeliveryId on IUdcpDispenseJob
            dispensedJob.DeliveryId = delivery.DeliveryId;

            // Create DeliveryReflectance relation
            this.CreateDeliveryReflectanceRelation(dispensedJob);

            // The ERP export is told last, after the job carries its DeliveryId and the
            // reflectance link has been written.
            _erpService.OnJobDispensed(dispensedJob);
        }

        /// <inheritdoc />
        public async Task<bool> SetDeliveryDateAsync(int deliveryId, DateTime? deliveryDate)
        {
            // Each call uses its own context, so the update does not depend on entities loaded
            // elsewhere.
            using (var dbUser = _userDbContextFactory.Create())
            {
                // Retrieve the appropriate delivery from the db and update it.
                dbUser.Configuration.AutoDetectChangesEnabled = true;

                // SingleOrDefault returns null when no delivery has this id and throws if more
                // than one matches.
                var delivery = dbUser.Deliveries.SingleOrDefault(x => x.DeliveryId == deliveryId);
                if (delivery != null)
                {
                    delivery.DeliveryDate = deliveryDate;
                    // Returns true only when the save reports at least one written row; setting
                    // the same date again can write nothing and give false.
                    return await dbUser.SaveChangesAsync().ConfigureAwait(false) > 0;
                }
            }

            // An unknown deliveryId gives false with no change made.
            return false;
        }

        /// <inheritdoc />
        public Task<List<OrderDeliveryCustomer>> SearchAsync(FindOrderDeliveriesQuery query)
        {
            return _queryHandlerInvoker.InvokeAsync(query);
        }

        /// <inheritdoc />
        public SpectroMeasuredColor GetDeliveryMeasurement(DeliveryReflectance deliveryReflectance)
        {
            // A null reflectance gives a null color instead of an exception.
            if (deliveryReflectance != null)
            {
                // The stored reflectance text is parsed into geometry, reflections and the
                // optional SCE and gloss values.
                var reflections = ReflectanceDeserializer.Parse(deliveryReflectance?.Reflectance);

                // The sample count is 1 + (last − first) / interval; for example 400 to 700 nm in
                // steps of 10 gives 1 + 300 / 10 = 31 points.
                var measuredSample = new MeasuredSample(
                    reflections.ReflectionsData.Geometry.FirstWavelength,
                    reflections.ReflectionsData.Geometry.WavelengthInterval,
                    1 + ((reflections.ReflectionsData.Geometry.LastWavelength -
                          reflections.ReflectionsData.Geometry.FirstWavelength) /
                         reflections.ReflectionsData.Geometry.WavelengthInterval),
                    reflections.ReflectionsData.Reflections,
                    reflections.ReflectionsData.ReflectionsSCE,
                    0,
                    false,
                    true);

                // Gloss correction runs when SCE reflections exist or either gloss value is
                // present; a missing gloss value is passed as 0 and the level is always
                // GlossLevel.Optimum.
                if (measuredSample.Reflections.HasReflectionsSCE ||
                    ((reflections.ReflectionsData.Gloss2014Units != null) ||
                     (reflections.ReflectionsData.GlossDataColor != null)))
                {
                    // Perform gloss-correction
                    var glossCorrection = _glossService.ApplyGlossCorrection(
                        measuredSample,
                        reflections.ReflectionsData.Gloss2014Units ?? 0,
                        reflections.ReflectionsData.GlossDataColor ?? 0,
                        GlossLevel.Optimum
                    );

                    // Clone gives ReflectionsNotGlossCorrected its own array instead of sharing
                    // the parsed one.
                    return new SpectroMeasuredColor(measuredSample)
                    {
                        ReflectionsNotGlossCorrected = (double[])reflections.ReflectionsData.Reflections.Clone(),
                        Gloss2014Correction = glossCorrection
                    };
                }
                else
                {
                    // Without SCE or gloss data the color carries only the measured sample and no
                    // correction.
                    return new SpectroMeasuredColor(measuredSample);
                }
            }

            return null;
        }

        /// <inheritdoc />
        public async Task UpdateCustomerAsync(Delivery delivery, Customer customer)
        {
            // The customer change is carried out entirely by the UpdateCustomerDeliveryCommand
            // handler.
            await _commandHandlerInvoker
                .InvokeAsync(new UpdateCustomerDeliveryCommand(delivery, customer))
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public Task<string> GetSalesDataAsXmlAsync()
        {
            // The sales data comes back as one XML string built by the FindSalesDataQuery handler.
            return _queryHandlerInvoker.InvokeAsync(new FindSalesDataQuery());
        }

        #region private members

        /// <summary>
        /// Must run after the delivery is saved, because it reads job.DeliveryId for the link row.
        /// </summary>
        private void CreateDeliveryReflectanceRelation(IHistoryUdcpDispenseJob job)
        {
            // When GetOrAddReflectance returns null, no link is written, although a context is
            // still created and disposed.
            var reflectance = _ownColorsService.GetOrAddReflectance(job);

            using (var dbUser = _userDbContextFactory.Create())
            {
                if (reflectance != null)
                {
                    var deliveryReflectance = new DeliveryReflectance
                    {
                        DeliveryId = job.DeliveryId,
                        ReflectanceId = reflectance.ReflectanceId
                    };

                    // Add deliveryReflectance relation
                    dbUser.DeliveryReflectances.Add(deliveryReflectance);
                    // This save is synchronous, unlike the awaited saves in RegisterDeliveryAsync.
                    dbUser.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Builds the Delivery and its colorants in memory only; the caller decides how it is
        /// saved.
        /// </summary>
        private Delivery CreateDeliveryFromDispenseJob(IHistoryUdcpDispenseJob dispensedJob, DateTime? deliveryDate)
        {
            var canSize = _ownColorsService.GetOrAddCansize(
                dispensedJob.Brand,
                dispensedJob.Product.TintingSystem,
                dispensedJob.Cansize);

            // The price is computed once, and both the per-colorant prices and all totals below
            // are taken from it.
            var price = _priceCalculator.Calculate(dispensedJob);

            // Each dispensed colorant is wrapped in a DeliveredColorant so it can be stored with
            // the delivery.
            var deliveredColorants = dispensedJob.Colorants.Select(
                (DispenseColorant colorant) =>
                    {
                        return new DeliveredColorant(colorant);
                    }).ToList();

            foreach (var deliveredColorant in deliveredColorants)
            {
                // Colorants whose name has no entry in PricePerColorant keep their default price
                // instead of throwing.
                if (price.PricePerColorant.ContainsKey(deliveredColorant.Name))
                {
                    deliveredColorant.ColorantPrice = price.PricePerColorant[deliveredColorant.Name];
                }
            }

            // The alternative name is used only when the setting is on and that name is not blank;
            // ProductName below always keeps the regular name.
            string productDisplayName =
                this._settingsService.GetColorSettings().GetSettingAsBoolean(
                    Settings.COLOROPTIONUSEALTERNATIVENAME) &&
                !string.IsNullOrWhiteSpace(dispensedJob.Product.AlternativeName)
                    ? dispensedJob.Product.AlternativeName
                    : dispensedJob.Product.Name;

            // First throws when the price settings have no currency-symbol option, which aborts
            // the whole registration.
            string currencySymbol = this._settingsService
                                        .GetPriceSettings()
                                        .First(e => e.OptionName == Settings.PRICEOPTIONCURRENCYSYMBOL)
                                        .AsString();

            // Missing ids become 0, blank color texts and comment become null, a missing
            // collection name becomes empty, and NumberOfCans is cast to short. The leading "#" is
            // removed from Rgb, so "#A1B2C3" becomes "A1B2C3". CanSizeName is the can-size name
            // for this job's brand, or null when that brand has none.
            var delivery = new Delivery
            {
                BrandId = dispensedJob.Brand.Brand.BrandId,
                BrandName = dispensedJob.Brand.MainBrand.BrandName,
                ProductId = dispensedJob.Product.ProductId,
                ProductName = dispensedJob.Product.Name,
                ProductDisplayName = productDisplayName,
                RecipeId = dispensedJob.RecipeId ?? 0,
                ColorId = dispensedJob.ColorId ?? 0,
                ColorName = StringUtils.WhiteSpaceToNull(dispensedJob.ColorName),
                ColorNumber1 = StringUtils.WhiteSpaceToNull(dispensedJob.ColorNumber1),
                ColorNumber2 = StringUtils.WhiteSpaceToNull(dispensedJob.ColorNumber2),
                ColorCollectionId = dispensedJob.ColorCollectionId ?? 0,
                ColorCollectionName = dispensedJob.ColorCollectionName ?? string.Empty,
                BasepaintId = dispensedJob.ProductBasepaint.ProductBasepaintId,
                BasepaintName = dispensedJob.ProductBasepaint.Name,
                BasepaintAmount = canSize.Contents,
                NumberOfCans = (short)dispensedJob.ActuallyDispensedCans,
                DeliveryDate = deliveryDate,
                Comment = !string.IsNullOrWhiteSpace(dispensedJob.Comment) ? dispensedJob.Comment : null,
                TintingSystemId = dispensedJob.Product.TintingSystemId,
                CansizeId = canSize.CansizeId,
                DeliveredColorants = deliveredColorants,
                RecoveredAndCorrected = dispensedJob.RecoveredAndCorrected,
                Rgb = dispensedJob.Rgb?.Replace("#", string.Empty),
                CieL = dispensedJob.CieL,
                Ciea = dispensedJob.Ciea,
                Cieb = dispensedJob.Cieb,
                TotalPrice = price.TotalPrice,
                PriceGroup = price.PriceGroup,
                TotalColorantsPrice = price.TotalColorantsPrice,
                BasePaintPrice = price.BasePaintPrice,
                HandlingCost = price.HandlingCosts,
                VatPercentage = price.VatPercentage,
                VatTotal = price.VatTotal,
                TotalColorantVolume = price.TotalColorantVolume,
                RecommendPriceTotal = price.RecommendPriceTotal,
                MaximumPriceTotal = price.MaximumPriceTotal,
                TotalColorantCost = price.TotalColorantCost,
                TotalVolume = price.TotalVolume,
                TotalFinancialChargesCost = price.TotalFinancialChargesCost,
                TotalPurchaseFreightCost = price.TotalPurchaseFreightCost,
                FinancialChargesPercentage = price.FinancialChargesPercentage,
                PurchaseFreightPercentage = price.PurchaseFreightPercentage,
                CanSizeContents = canSize.Contents,
                CanSizeName = canSize.BrandCansizes.FirstOrDefault(e => e.BrandId == dispensedJob.Brand.Brand.BrandId)
                                  ?.Name,
                CanSizeUnitConversionFactor = canSize?.Unit?.ConversionFactor,
                CanSizeUnitName = canSize?.Unit?.Name,
                ShotSizeName = dispensedJob.Product?.TintingSystem?.Shotsize?.Name,
                ShotSizeAmount = dispensedJob.Product?.TintingSystem?.Shotsize?.Amount,
                ShotSizeUnitConversionFactor =
                    dispensedJob.Product?.TintingSystem?.Shotsize?.Unit?.ConversionFactor,
                SAPArticleID = dispensedJob.SapArticleId,
                CurrencySymbol = currencySymbol
            };

            return delivery;
        }

        #endregion
    }
}
