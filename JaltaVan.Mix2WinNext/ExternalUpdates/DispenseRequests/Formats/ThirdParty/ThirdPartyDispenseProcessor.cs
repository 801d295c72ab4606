/*
 * Validates a third-party dispense request and, if every part resolves, turns it into a dispense
 * job on the queue. ProcessAsync checks that brand, product, color, base paint and can size are
 * each identified in some way, then resolves them in that order. Each lookup is narrowed by the
 * ones before it: products by brand and active tinting systems, colors and base paints by brand
 * and product, and can sizes by base paint name. It then asks the in-shop calculator for a recipe,
 * converts the recipe's colorants for the chosen can, attaches a found or newly created customer,
 * and enqueues the job. Any failed lookup logs its reason and returns the unsuccessful result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Entities.Dispense;
using JaltaVan.Mix2WinNext.ExternalUpdates.Contracts.DispenseRequests;
using JaltaVan.Mix2WinNext.Models.Shared.Colors;
using JaltaVan.Mix2WinNext.Models.Shared.Products;
using JaltaVan.Mix2WinNext.Models.Shared.Recipes;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Services.Contracts.Factories;
using JaltaVan.Mix2WinNext.Services.Contracts.InshopCalculation;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using JaltaVan.Mix2WinNext.Entities.General;
using JaltaVan.Mix2WinNext.Entities.User;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.DispenseRequests.Formats.ThirdParty
{
    public class ThirdPartyDispenseProcessor : IExternalDispenseProcessor
    {
        private readonly IQueueService _queueService;
        private readonly ILogger _logger;
        private readonly IBrandsService _brandsService;
        private readonly IProductService _productsService;
        private readonly IColorService _colorService;
        private readonly ICanSizeService _cansizeService;
        private readonly ICustomersService _customersService;
        private readonly IDispenserService _dispenserService;
        private readonly IInShopCalculator _inShopCalculator;
        private readonly ISettingsService _settingsService;
        private readonly IMixManRecipeBasedDispenseColorantFactory _mixManRecipeBasedDispenseColorantFactory;
        /// <summary>
        /// The parsed request this instance works on; each processor is bound to a single request.
        /// </summary>
        private readonly ThirdPartyDispenseRequest _request;

        /// <summary>
        /// Delegate that creates a processor bound to one parsed request, with the services
        /// supplied alongside it.
        /// </summary>
        public delegate ThirdPartyDispenseProcessor Factory(ThirdPartyDispenseRequest request);

        public ThirdPartyDispenseProcessor(
            ThirdPartyDispenseRequest request,
            IQueueService queueService,
            ILogger logger,
            IBrandsService brandsService,
            IProductService productsService,
            IColorService colorService,
            ICanSizeService cansizeService,
            ICustomersService customersService,
            IDispenserService dispenserService,
            IInShopCalculator inShopCalculator,
            ISettingsService settingsService,
            IMixManRecipeBasedDispenseColorantFactory mixManRecipeBasedDispenseColorantFactory)
        {
            _queueService = queueService;
            _logger = logger;
            _request = request;
            _brandsService = brandsService;
            _productsService = productsService;
            _colorService = colorService;
            _cansizeService = cansizeService;
            _customersService = customersService;
            _dispenserService = dispenserService;
            _inShopCalculator = inShopCalculator;
            _settingsService = settingsService;
            _mixManRecipeBasedDispenseColorantFactory = mixManRecipeBasedDispenseColorantFactory;
        }

        /// <summary>
        /// Returns a result built with false and 0 when any check or lookup fails or an exception
        /// occurs, and one built with true and 1 once the job has been enqueued.
        /// </summary>
        public async Task<ExternalDispenseProcessorResult> ProcessAsync()
        {
            var result = new ExternalDispenseProcessorResult(false, 0);
            try
            {
                // Each check needs only one way of identifying the item, and which one was given
                // decides the lookup branch later. Because these checks pass, any branch that
                // falls back to a name can rely on that name being non-empty.
                if (_request.BrandID == null && string.IsNullOrEmpty(_request.BrandName))
                {
                    _logger.LogError($"  DISPENSE REQUEST INVALID: NO brand id or brandname specified");
                    return result;
                }
                if (_request.ProductID == null && string.IsNullOrEmpty(_request.ProductName))
                {
                    _logger.LogError($"  DISPENSE REQUEST INVALID: NO product id or product name specified");
                    return result;
                }
                if (_request.ColorID == null && string.IsNullOrEmpty(_request.ColorName) && string.IsNullOrEmpty(_request.ColorNumber1) && string.IsNullOrEmpty(_request.ColorNumber2))
                {
                    _logger.LogError($"  DISPENSE REQUEST INVALID: NO color id, name or number specified");
                    return result;
                }
                if (_request.BasePaintID == null && string.IsNullOrEmpty(_request.BasePaintName))
                {
                    _logger.LogError($"  DISPENSE REQUEST INVALID: NO basepaint id or basepaint name specified");
                    return result;
                }
                if (_request.CanSizeID == null && string.IsNullOrEmpty(_request.CanSizeName) && _request.CanContents == null)
                {
                    _logger.LogError($"  DISPENSE REQUEST INVALID: NO cansize id, name or contents specified");
                    return result;
                }
                if (_request.NumberOfCans < 1)
                {
                    _logger.LogError($"  DISPENSE REQUEST INVALID: number of cans should be 1 or higher");
                    return result;
                }

                DispenseEntity dispenseEntity = new DispenseEntity();
                
                // When an ID is given it takes precedence over the name. The ID match accepts
                // either the brand's own ID or its main brand's ID, and the first matching entry
                // in the list is used.
                var brands = _brandsService.GetBrands(true);
                if (_request.BrandID.HasValue)
                {
                    var brand = brands.FirstOrDefault(
                        e => e.Brand.BrandId == _request.BrandID ||
                             e.MainBrand.BrandId == _request.BrandID);
                    if (brand == null)
                    {
                        _logger.LogError($"  DISPENSE REQUEST INVALID: NO brand for found brand id {_request.BrandID}");
                        return result;
                    }
                    dispenseEntity.Brand = brand;
                }
                else
                {
                    // Names compare case-insensitively by lowering both sides, so "premium"
                    // matches a brand named "Premium".
                    var brand = brands.FirstOrDefault(
                        e => (e.Brand?.Name?.ToLower() == _request.BrandName.ToLower()) ||
                             (e.MainBrand?.BrandName?.ToLower() == _request.BrandName.ToLower()));
                    if (brand == null)
                    {
                        _logger.LogError($"  DISPENSE REQUEST INVALID: NO brand found for brand  {_request.BrandName}");
                        return result;
                    }
                    dispenseEntity.Brand = brand;
                }

                // Only products of the chosen brand that work with the dispenser's active tinting
                // systems are candidates, so a product ID belonging to another brand still fails
                // here.
                var products = await _productsService.GetProductsAsync(new FindAvailableProductsQuery(dispenseEntity.Brand, null, null, _dispenserService.GetActiveTintingSystems()));
                if (_request.ProductID.HasValue)
                {
                    var product = products.FirstOrDefault(e => e.ProductId == _request.ProductID);
                    if (product == null)
                    {
                        _logger.LogError($"  DISPENSE REQUEST INVALID: NO product found for product id {_request.ProductID}");
                        return result;
                    }
                    dispenseEntity.Product = product;
                }
                else
                {
                    var product = products.FirstOrDefault(e => e.Name.SafeEquals(_request.ProductName)
                        || e.AlternativeName.SafeEquals(_request.ProductName));
                    if (product == null)
                    {
                        _logger.LogError($"  DISPENSE REQUEST INVALID: NO product found for product  {_request.ProductName}");
                        return result;
                    }
                    dispenseEntity.Product = product;
                }

                FoundColor color;
                // The direct lookup needs both ColorID and ColorCollectionID. A ColorID without a
                // collection falls through to the search below.
                if (_request.ColorID.HasValue && _request.ColorCollectionID != null)
                {
                    color = await _colorService.GetColorByIdAsync(new GetColorByIdQuery(dispenseEntity.Brand,
                        dispenseEntity.Product, _request.ColorID.Value, _request.ColorCollectionID.Value));
                    if (color == null)
                    {
                        _logger.LogError($"  DISPENSE REQUEST INVALID: color with id {_request.ColorID} not found");
                        return result;
                    }
                }
                else
                {
                    // The search term falls back from name to first number to second number. When
                    // all three are empty, the validation above guarantees that ColorID is set, so
                    // the search is narrowed by that ID instead.
                    string colorname = _request.ColorName;
                    if (string.IsNullOrEmpty(colorname))
                        colorname = _request.ColorNumber1;
                    if (string.IsNullOrEmpty(colorname))
                        colorname = _request.ColorNumber2;
                    var colors = await _colorService.FindColorsForBrandAsync(new FindColorsQuery(
                        dispenseEntity.Brand, colorname, false, false,
                        null, 500, dispenseEntity.Product,
                        string.IsNullOrEmpty(colorname) ? new[] { _request.ColorID.Value } : null, null));
                    // Exactly one hit is required; several hits are rejected rather than picking
                    // one of them.
                    if (colors.Count == 0)
                    {
                        _logger.LogError($"  DISPENSE REQUEST INVALID: color with name {colorname} not found");
                        return result;
                    }
                    if (colors.Count > 1)
                    {
                        _logger.LogError($"  DISPENSE REQUEST INVALID: color with name {colorname} returned {colors.Count} colors");
                        return result;
                    }
                    var foundColor = colors.First();
                    // The search hit is used only for its identifiers. The color is fetched again
                    // by those identifiers to get the full details, including the collection read
                    // below.
                    color = await _colorService.GetColorByIdAsync(new GetColorByIdQuery(
                        dispenseEntity.Brand,
                        foundColor.ColorCollectionColorId,
                        foundColor.CollectionId,
                        foundColor.ColorId));
                }

                dispenseEntity.ColorId = color.ColorId;
                dispenseEntity.ColorName = color.ColorName;
                dispenseEntity.ColorNumber1 = color.ColorNumberOne;
                dispenseEntity.ColorNumber2 = color.ColorNumberTwo;
                dispenseEntity.ColorCollectionName = color.ColorCollection.Name;
                dispenseEntity.ColorCollectionId = color.ColorCollection.ColorCollectionId;

                // Kept for the recipe query, which takes the color and its collection as separate
                // arguments.
                var selectedColor = color;
                var selectedColorCollection = color.ColorCollection;

                var basepaints = await _productsService.GetBasepaintsForProductAsync(new FindBasepaintsForProductQuery(dispenseEntity.Brand, dispenseEntity.Product));
                ProductBasepaint basepaint;
                // As with brand and product, the ID takes precedence. The name match ignores case
                // by lowering both sides.
                if (_request.BasePaintID.HasValue)
                {
                    basepaint = basepaints.FirstOrDefault(e => e.ProductBasepaintId == _request.BasePaintID);
                    if (basepaint == null)
                    {
                        _logger.LogError($"  DISPENSE REQUEST INVALID: no basepaint found with basepaint id {_request.BasePaintID}");
                        return result;
                    }
                }
                else
                {
                    basepaint = basepaints.FirstOrDefault(e => e.Name?.ToLower() == _request.BasePaintName.ToLower());
                    if (basepaint == null)
                    {
                        _logger.LogError($"  DISPENSE REQUEST INVALID: no basepaint found for basepaint  {_request.BasePaintName}");
                        return result;
                    }
                }

                dispenseEntity.ProductBasePaint = basepaint;

                // select the container size
                ProductBasepaintCansize basepaintCanSize = null;
                // Can sizes are filtered by the base paint's name, so the base paint has to be
                // resolved first.
                var canSizes = _cansizeService.GetCanSizes(new FindCansizesQuery(dispenseEntity.Brand, dispenseEntity.Product, dispenseEntity.ProductBasePaint.Name));
                // The choice order is ID, then name, then contents; the validation above
                // guarantees that at least one of them was given.
                if (_request.CanSizeID.HasValue)
                {
                    basepaintCanSize = canSizes.FirstOrDefault(e => e.CansizeId == _request.CanSizeID);
                    if (basepaintCanSize == null)
                    {
                        _logger.LogError($"  DISPENSE REQUEST INVALID: no cansize found with id  {_request.CanSizeID}");
                        return result;
                    }
                }
                else if (!string.IsNullOrEmpty(_request.CanSizeName))
                {
                    foreach (var canSize in canSizes)
                    {
                        // The name is the contents and the unit short name joined by a space,
                        // compared ignoring case. For example, contents 2.5 with unit L gives "2.5
                        // L", which a request name of "2.5 l" matches. The number is formatted
                        // with the current culture, so the expected decimal separator follows that
                        // culture.
                        if (string.Compare($"{canSize.Cansize.Contents} {canSize.Cansize.Unit.ShortName}", _request.CanSizeName,
                                StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            basepaintCanSize = canSize;
                            break;
                        }
                    }

                    if (basepaintCanSize == null)
                    {
                        _logger.LogError($"  DISPENSE REQUEST INVALID: no cansize found with name  {_request.CanSizeName}");
                        return result;
                    }
                }
                else
                {
                    // Contents are matched by exact equality with no tolerance, so a request for
                    // 2.49 does not match a 2.5 can.
                    basepaintCanSize = canSizes.FirstOrDefault(e => Equals(e.Cansize.Contents, _request.CanContents));
                    if (basepaintCanSize == null)
                    {
                        _logger.LogError($"  DISPENSE REQUEST INVALID: no cansize found with contents  {_request.CanContents}");
                        return result;
                    }
                }

                dispenseEntity.Cansize = basepaintCanSize.Cansize;

                // The recipe is requested by color, collection and base paint name. The can size
                // plays no part until the colorants are converted.
                var query = new GetRecipeWithBrandColorantsQuery(dispenseEntity.Brand, dispenseEntity.Product,
                    selectedColorCollection, selectedColor, dispenseEntity.ProductBasePaint.Name, null);
                var recipe = await _inShopCalculator.GetRecipeAsync(query);
                if (recipe == null)
                {
                    _logger.LogError($"  DISPENSE REQUEST INVALID: no recipes found");
                    return result;
                }

                // Starts empty, so a recipe with neither a stored nor a calculated part still
                // produces a job, just with no colorants.
                IEnumerable<DispenseColorant> recipeColorants = new List<DispenseColorant>();
                if (recipe.MixManRecipe != null)
                {
                    dispenseEntity.PigmentClassification = recipe.MixManRecipe.Recipe.PigmentClassification;
                    dispenseEntity.LargoRecipeID = recipe.MixManRecipe.Recipe.LargoRecipeID;
                    dispenseEntity.RecipeId = recipe.MixManRecipe.Recipe.RecipeId;
                    // The recipe's own base paint replaces the one resolved from the request, and
                    // its density is what the conversion below uses.
                    dispenseEntity.ProductBasePaint = recipe.MixManRecipe.Recipe.ProductBasepaint;
                    dispenseEntity.SetColorInformation(color, dispenseEntity.Product.TintingSystemId);
                    dispenseEntity.DateCreated = recipe.MixManRecipe.Recipe.DateCreated.ToShortDateString();
                    dispenseEntity.Laboratory = recipe.MixManRecipe.Recipe.Laboratory;

                    recipeColorants = _mixManRecipeBasedDispenseColorantFactory.Construct(recipe.MixManRecipe);
                }
                else if (recipe.CalculatedRecipe != null)
                {
                    // Single throws when the product has no base paint, or more than one, with the
                    // calculated recipe's base paint name. The outer catch then turns that into a
                    // failed result.
                    dispenseEntity.ProductBasePaint = dispenseEntity.Product.ProductBasepaints.Single(e => e.Name == recipe.CalculatedRecipe.BasePaintName);
                    dispenseEntity.DateCreated = DateTime.Now.ToShortDateString();
                    dispenseEntity.Laboratory = "Inshop calculation";

                    recipeColorants = recipe.CalculatedRecipe.Colorants;
                }

                // The conversion runs after the branches above because it needs the final base
                // paint's density, along with the chosen can and the tinting system's shot size.
                // The sequence is only enumerated when AddRange consumes it.
                var products_colorants = recipeColorants
                    .Select(dc => dc.Convert(dispenseEntity.Cansize, dispenseEntity.Product.TintingSystem.Shotsize,
                        dispenseEntity.ProductBasePaint.Density)); ;

                dispenseEntity.Colorants.AddRange(products_colorants);

                // The customer is resolved only after every lookup has succeeded, so a rejected
                // request never creates a customer.
                dispenseEntity.Customer = GetOrCreateCustomer();

                // add the new or selected recipe to the queue
                _queueService.Enqueue(
                    dispenseEntity.CreateUdcpJob(DispenseFlows.ExternalDispense, _request.NumberOfCans));

                _logger.LogError($"  DISPENSE REQUEST : send request to queue");
                return new ExternalDispenseProcessorResult(true, 1);
            }
            catch (Exception ex)
            { 
                _logger.LogError($"  DISPENSE REQUEST : exception occured while processing dispense request");
                _logger.LogError(ex);
            }

            return result;
        }

        /// <summary>
        /// When the general GDPR consent setting is on, the request's customer data is ignored and
        /// the shared no-customer record is returned. Otherwise the customer is found by the full
        /// name "First Last", or created from the request's address and contact fields. An existing
        /// customer is returned as is, without those fields being updated.
        /// </summary>
        private Customer GetOrCreateCustomer()
        {
            if (_settingsService.GetGeneralSettingBool(Settings.GENERALGDPRCONSENTREQUIRED))
                return _customersService.GetNoCustomer();

            // Missing name parts concatenate as empty strings, so a request with neither name
            // looks up, and may create, a customer whose name is a single space.
            var name = _request.CustomerFirstName + " " + _request.CustomerLastName;
            var customer = _customersService.GetCustomerByName(name);
            if (customer != null)
                return customer;

            // Fax and Contact have no counterpart in the request and are set to empty strings. The
            // street address joins street name and house number with a space.
            customer = new Customer
            {
                Name = name,
                OfficialName = name,
                StreetAddress = _request.CustomerStreetName + " " + _request.CustomerHouseNumber,
                City = _request.CustomerCity,
                ZipCode = _request.CustomerZipCode,
                Phone = _request.CustomerPhone,
                Fax = "",
                Email = _request.CustomerEmail,
                Contact = "",
                Comment = _request.CustomerComments,
                Active = true
            };
            _customersService.Create(customer);
            return customer;
        }
    }
}
