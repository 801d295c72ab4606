/*
 * Copies reference data from a brand database into the user database and saves user-made colors
 * there. SyncAsync and SaveAsync each begin a transaction through the user-database factory. They
 * store a user context in _dbUser and a brand context in _dbOriginalBrand, then run
 * SyncBrandToUserDBAsync. SaveAsync goes on to copy the dispensed product, base paints and custom
 * cansize, to create or reuse a color collection, color and reflectance, and to add the recipe.
 * The private helpers read the two context fields, so they only work during one of these calls,
 * and each call commits at its end or rolls back in finally.
 */
using JaltaVan.Mix2WinNext.Commands.Contracts;
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Database.Brand;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.DataAccessLayer.Shared;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Entities;
using JaltaVan.Mix2WinNext.Entities.Extensions;
using JaltaVan.Mix2WinNext.Entities.Dispense;
using JaltaVan.Mix2WinNext.Entities.General;
using JaltaVan.Mix2WinNext.Entities.User;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using JaltaVan.Mix2WinNext.Services.Contracts.OwnColors;
using System.Data.Entity;
using JaltaVan.Mix2WinNext.Music;
using Brand = JaltaVan.Mix2WinNext.Database.Brand.Entities.Brand;
using Entity = JaltaVan.Mix2WinNext.Entities.General;
using DispenseEntity = JaltaVan.Mix2WinNext.Models.Shared.Recipes.DispenseEntity;
using CSharpFunctionalExtensions;
using JaltaVan.Mix2WinNext.Models.Shared.Colors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Standards = JaltaVan.Valviza.Standards;
using JaltaVan.Mix2WinNext.Models.Shared.Recipes;

namespace JaltaVan.Mix2WinNext.Services.OwnColors
{
    using Entities = JaltaVan.Mix2WinNext.Database.Brand.Entities;
    /// <summary>
    /// Implements IOwnColorsService by mixing two kinds of writes. Some are direct Entity Framework
    /// changes on _dbUser, each followed by SaveChanges. Others are commands and queries sent
    /// through the invokers. During SyncAsync and SaveAsync both kinds are given the same
    /// transaction id.
    /// </summary>
    public class OwnColorsService : IOwnColorsService
    {
        /// <summary>
        /// Minimal FoundColor that carries only a color id and marks its origin as Remote.
        /// AddRecipeAsync builds one from the dispensed color id so it can feed the recipe query.
        /// </summary>
        private class OnlineSearchColor : FoundColor
        {
            public OnlineSearchColor(int colorId)
            {
                ColorId = colorId;
                Origin = ColorOrigin.Remote;
            }
        }

        /// <summary>
        /// Opens a context on a brand database by its name; SyncAsync and SaveAsync open the
        /// database of the main brand being handled.
        /// </summary>
        private readonly IContextFactory<BrandDbContext> _brandFactory;
        /// <summary>
        /// Factory for the user database. It is also cast to ISupportTransaction to begin, commit
        /// and roll back transactions, so its concrete type must implement that interface or those
        /// casts throw.
        /// </summary>
        private readonly IContextFactory<UserDbContext> _ownColorsContextFactory;
        private readonly ICommandHandlerInvoker _commandHandlerInvoker;
        private readonly IQueryHandlerInvoker _queryHandlerInvoker;

        /// <summary>
        /// Brand context for the running SyncAsync or SaveAsync call and the source side of every
        /// Sync and Copy helper. It is assigned in a using header, so it is disposed when the brand
        /// part of that call ends.
        /// </summary>
        private BrandDbContext _dbOriginalBrand;
        /// <summary>
        /// User context bound to the current transaction and the destination side of the helpers.
        /// It is assigned at the start of SyncAsync and SaveAsync, so helpers that use it must not
        /// run before one of those calls has set it.
        /// </summary>
        private UserDbContext _dbUser;
        /// <summary>
        /// When true, GetOrAddCansize writes through _dbUser and its transaction instead of opening
        /// a fresh context. Only SyncCustomCansize sets it, and it resets the flag in finally so a
        /// failure cannot leave it on.
        /// </summary>
        private bool _useUserDbForCansize;

        private readonly IAcropolisService _acropolisService;
        private readonly ILogger _logger;
        private readonly IBrandsService _brandService;
        private readonly IRecipeService _recipeService;

        public OwnColorsService(
            ICommandHandlerInvoker commandHandlerInvoker,
            IQueryHandlerInvoker queryHandlerInvoker,
            IContextFactory<BrandDbContext> brandFactory,
            IContextFactory<UserDbContext> ownColorsContextFactory,
            IAcropolisService acropolisService,
            IBrandsService brandService,
            IRecipeService recipeService,
            ILogger logger)
        {
            _queryHandlerInvoker = queryHandlerInvoker;
            _commandHandlerInvoker = commandHandlerInvoker;
            _brandFactory = brandFactory;
            _ownColorsContextFactory = ownColorsContextFactory;
            _acropolisService = acropolisService;
            _logger = logger;
            _brandService = brandService;
            _recipeService = recipeService;
        }

        /// <summary>
        /// Copies a brand's reference data into the user database. A null brand and the own-colors
        /// brand itself are skipped. Only argument, not-supported, SQL and invalid-operation
        /// exceptions are logged and swallowed. Any other exception still runs the rollback in
        /// finally and then reaches the caller.
        /// </summary>
        public async Task SyncAsync(ExtendedBrand brand)
        {
            if (brand == null || brand.IsOwnColors)
            {
                return;
            }

            using (new SuspendedResiliencyStrategy())
            {
                // The product cache is cleared before the transaction starts, the same as in
                // SaveAsync.
                _acropolisService.ClearProductCache();

                // The id returned here is handed to the user context below and, through
                // SyncBrandToUserDBAsync, to the shotsize and identity-insert commands.
                Guid? transactionId = ((ISupportTransaction)_ownColorsContextFactory).BeginTransaction();
                _dbUser = _ownColorsContextFactory.Create(null, false, transactionId);

                try
                {
                    // Change tracking is switched on because the helpers add entities and rely on
                    // SaveChanges to find them. SyncColorants also edits tracked colorants in
                    // place, and those edits only reach the database when changes are detected.
                    _dbUser.Configuration.AutoDetectChangesEnabled = true;

                    // The brand database is chosen by the main brand's DatabaseName, so
                    // brand.MainBrand must be set.
                    using (_dbOriginalBrand = _brandFactory.Create(brand.MainBrand.DatabaseName))
                    {
                        await SyncBrandToUserDBAsync(transactionId).ConfigureAwait(false);
                    }

                    // Clearing the id after a successful commit is what stops finally from rolling
                    // back. If CommitTransaction returns false, the id stays set and the
                    // transaction is rolled back.
                    if (((ISupportTransaction)_ownColorsContextFactory).CommitTransaction(transactionId.Value))
                    {
                        transactionId = null;
                    }
                }
                catch (Exception e) when (e is ArgumentException || e is ArgumentNullException || e is NotSupportedException || e is System.Data.SqlClient.SqlException || e is InvalidOperationException)
                {
                    _logger.LogError(e, "Synchronizing failed with an exception.");
                }
                finally
                {
                    if (transactionId != null)
                    {
                        ((ISupportTransaction)_ownColorsContextFactory).RollbackTransaction(transactionId.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Saves a dispensed recipe as an own color and returns true only when the final commit
        /// succeeds. Any exception is logged and gives false, and a commit that returns false also
        /// gives false. The created brand, product, base paint name, collection and color are
        /// written into context.Created step by step, so the caller can see some of them even when
        /// the save fails and is rolled back.
        /// </summary>
        public async Task<bool> SaveAsync(DispenseEntity entity, SaveColorContext context)
        {
            using (new SuspendedResiliencyStrategy())
            {
                _acropolisService.ClearProductCache();

                // SaveAsync reads transactionId.Value further down, so a null id ends in an
                // InvalidOperationException, which the catch turns into false.
                Guid? transactionId = ((ISupportTransaction)_ownColorsContextFactory).BeginTransaction();
                _dbUser = _ownColorsContextFactory.Create(null, false, transactionId);

                try
                {
                    _dbUser.Configuration.AutoDetectChangesEnabled = true;

                    // The same reference sync as in SyncAsync runs first, so the units, cansizes,
                    // tinting systems and brands that later steps refer to already exist in the
                    // user database.
                    using (_dbOriginalBrand = _brandFactory.Create(entity.Brand.MainBrand.DatabaseName))
                    {
                        await SyncBrandToUserDBAsync(transactionId).ConfigureAwait(false);

                        // First throws when no brand is flagged as own colors; the catch then
                        // returns false. The created brand pairs that brand's MainBrand with the
                        // user-database Brand row whose id matches the dispensed brand, which
                        // SyncBrands has just made sure exists.
                        ExtendedBrand ownColorsBrand = _brandService.GetBrands(false).First(e => e.IsOwnColors);
                        Brand brand = _dbUser.Brands.First(e => e.BrandId == entity.Brand.Brand.BrandId);
                        context.Created.Brand = new ExtendedBrand { MainBrand = ownColorsBrand.MainBrand, Brand = brand };

                        // GetOrAddProduct keeps the original ProductId, so the brand-database id
                        // can be used directly in the user database.
                        Entities.Product newProduct = GetOrAddProduct(entity.Product);
                        // The product is read again without tracking, with its tinting system unit
                        // and shotsize unit included, so the object returned through context
                        // carries those related values.
                        context.Created.Product = _dbUser.Products.AsNoTracking().Include(e => e.TintingSystem.Unit).Include(e => e.TintingSystem.Shotsize.Unit).First(e => e.ProductId == newProduct.ProductId);

                        // Copies every base paint of the original product and returns the
                        // user-database row for the dispensed one; only its name is reported back.
                        Entities.ProductBasepaint newProductBasePaint = SyncProductBasePaints(entity.Product, newProduct, entity.ProductBasePaint);
                        context.Created.BasePaint = newProductBasePaint.Name;

                        // Only negative ids, the range GetOrAddCansize gives to new cansizes, are
                        // copied and linked here. Positive ids come from the brand cansizes synced
                        // above.
                        if (entity.Cansize != null && entity.Cansize.CansizeId < 0)
                        {
                            SyncCustomCansize(entity);
                        }

                        // The collection is found by name, so two saves with the same collection
                        // name share one collection. It is then linked to a brand and to the
                        // product, and each link is added only once.
                        Entities.ColorCollection newColorCollection = GetOrAddColorCollection(context.ColorCollection);
                        context.Created.ColorCollection = AddBrandColorCollection(entity.Product, newColorCollection);
                        AddProductColorCollection(newColorCollection, newProduct);

                        // A positive ColorId points at a color in the brand database, which is
                        // copied or reused. Otherwise a fresh color is built from the dispense
                        // job's measured reflections.
                        if (entity.ColorId != null && entity.ColorId > 0)
                        {
                            // The tinting system passed here is the original product's, used to
                            // find the original color's reflectance in the brand database.
                            Entities.Color newColor = await GetOrAddColorAsync(entity.ColorId.Value, entity.Product.TintingSystemId, newProduct, context, transactionId.Value).ConfigureAwait(false);

                            // There is one availability row per color and product. An existing row
                            // is left as it is, so reusing a color for a product that already has
                            // one adds nothing.
                            Entities.ColorProductAvailability newColorProductAvaibility = _dbUser.ColorProductAvailability.FirstOrDefault(e => e.ColorId == newColor.ColorId && e.ProductId == newProduct.ProductId);
                            if (newColorProductAvaibility == null)
                            {
                                newColorProductAvaibility = new Entities.ColorProductAvailability { Availability = ProductAvailabilityType.Available, ColorId = newColor.ColorId, ProductId = newProduct.ProductId };
                                _dbUser.ColorProductAvailability.Add(newColorProductAvaibility);
                                _dbUser.SaveChanges();
                            }

                            // Adds the color to the collection, together with its names, comment
                            // and customer link, then stores the recipe against the new collection
                            // color id.
                            Entities.FlattenedColorCollectionColor addedColor = await AddColorCollectionColorAsync(newColor, newColorCollection, context, newProduct, newProductBasePaint, transactionId.Value).ConfigureAwait(false);
                            context.Created.Color = addedColor;

                            await AddRecipeAsync(transactionId.Value, entity, addedColor.ColorCollectionColorId, newColor.ColorId).ConfigureAwait(false);
                        }
                        else
                        {
                            // Returns null when neither the measured nor the original reflections
                            // are valid. The color is then created without a reflectance link.
                            Entities.Reflectance reflectance = GetOrAddReflectance(entity.CreateUdcpJob(DispenseFlows.Manual));

                            // AddColorCommand takes two flags that GetOrAddColorAsync fills from
                            // the original color's IsGccrColor and IsReadymixColor; a color
                            // without a brand origin gets false for both.
                            Result<Entities.Color> colorResult = await _commandHandlerInvoker.InvokeAsync(new AddColorCommand(false, false), transactionId.Value).ConfigureAwait(false);

                            Entities.Color newColor = colorResult.Value;

                            if (reflectance != null)
                            {
                                await _commandHandlerInvoker.InvokeAsync(
                                    new AddColorReflectanceCommand(
                                        colorResult.Value.ColorId,
                                        reflectance.ReflectanceId,
                                        newProduct.TintingSystemId),
                                    transactionId.Value).ConfigureAwait(false);

                                // The color is read again after the reflectance link has been
                                // added, and the returned entity replaces the one from the add
                                // command.
                                var color = await _queryHandlerInvoker.InvokeAsync(
                                    new GetColorWithReflectanceQuery(context.Created.Brand, colorResult.Value.ColorId),
                                    transactionId.Value).ConfigureAwait(false);
                                newColor = color.Value;
                            }

                            // Same once-per-color-and-product availability check as in the
                            // brand-color branch.
                            Entities.ColorProductAvailability newColorProductAvaibility = _dbUser.ColorProductAvailability.FirstOrDefault(e => e.ColorId == newColor.ColorId && e.ProductId == newProduct.ProductId);
                            if (newColorProductAvaibility == null)
                            {
                                newColorProductAvaibility = new Entities.ColorProductAvailability { Availability = ProductAvailabilityType.Available, ColorId = newColor.ColorId, ProductId = newProduct.ProductId };
                                _dbUser.ColorProductAvailability.Add(newColorProductAvaibility);
                                _dbUser.SaveChanges();
                            }

                            Entities.FlattenedColorCollectionColor addedColor = await AddColorCollectionColorAsync(newColor, newColorCollection, context, newProduct, newProductBasePaint, transactionId.Value).ConfigureAwait(false);
                            context.Created.Color = addedColor;

                            await AddRecipeAsync(transactionId.Value, entity, addedColor.ColorCollectionColorId, newColor.ColorId).ConfigureAwait(false);
                        }
                    }

                    // Both branches reach this point. A true commit clears the id, so finally
                    // skips the rollback.
                    if (((ISupportTransaction)_ownColorsContextFactory).CommitTransaction(transactionId.Value))
                    {
                        transactionId = null;
                        return true;
                    }
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "Save color failed with an exception");
                    return false;
                }
                finally
                {
                    if (transactionId != null)
                    {
                        ((ISupportTransaction)_ownColorsContextFactory).RollbackTransaction(transactionId.Value);
                    }
                }
            }

            // Reached only when CommitTransaction returned false. By then the finally block has
            // already rolled the transaction back.
            return false;
        }

        public Task<CustomerColorCollectionColor> GetCustomerColorCollectionColorAsync(int colorCollectionColorId)
        {
            return _queryHandlerInvoker.InvokeAsync(new FindCustomerColorCollectionColorQuery(colorCollectionColorId));
        }

        /// <summary>
        /// Builds a reflectance from a dispense job and returns the matching user-database row,
        /// adding one when none matches. When both sets are valid, the original reflections win
        /// over the current ones. When neither is valid the method returns null and writes nothing.
        /// </summary>
        public Entities.Reflectance GetOrAddReflectance(IHistoryUdcpDispenseJob job)
        {
            Standards.Reflections reflections = job.Reflections;
            Standards.Reflections originalReflections = job.OriginalReflections;

            bool hasReflections = reflections.AreValid();
            bool hasOriginalReflections = originalReflections.AreValid();

            if (hasReflections || hasOriginalReflections)
            {
                // The CIE values come straight from the job, while gloss and Data come from
                // whichever reflections are chosen below. Any '#' is removed from Rgb, so
                // "#FFAA00" becomes "FFAA00", and a null Rgb becomes an empty string.
                Entities.Reflectance reflectance = new Entities.Reflectance
                {
                    Acc = string.Empty,
                    CieL = job.CieL,
                    Ciea = job.Ciea,
                    Cieb = job.Cieb,
                    Rgb = job.Rgb?.Replace("#", string.Empty) ?? string.Empty
                };

                if (hasOriginalReflections)
                {
                    SetReflectanceInfo(ref reflectance, originalReflections);
                }
                else
                {
                    SetReflectanceInfo(ref reflectance, reflections);
                }

                // The private overload compares the new reflectance with existing rows before it
                // inserts anything.
                return GetOrAddReflectance(reflectance);
            }

            return null;
        }

        /// <summary>
        /// Adds or updates the user-given name. An existing UserName entry for the collection color
        /// is updated; otherwise a new one is added. Neither command is given a transaction id.
        /// </summary>
        public async Task UpdateColorCollectionColorNameAsync(int colorCollectionColorId, string newName)
        {
            ColorCollectionColorName colorCollectionColorName = await _queryHandlerInvoker.InvokeAsync(new GetColorCollectionColorNameQuery(colorCollectionColorId, ColorNameTypeId.UserName)).ConfigureAwait(false);
            if (colorCollectionColorName != null)
            {
                await _commandHandlerInvoker.InvokeAsync(new UpdateColorCollectionColorNameCommand(colorCollectionColorId, ColorNameTypeId.UserName, newName)).ConfigureAwait(false);
            }
            else
            {
                await _commandHandlerInvoker.InvokeAsync(new AddColorCollectionColorNameCommand(colorCollectionColorId, ColorNameTypeId.UserName, newName)).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Moves a collection color to another customer through the shared update command.
        /// </summary>
        public Task ReassignCustomerColorCollectionColorAsync(int colorCollectionColorId, int newCustomerId)
        {
            return UpdateCustomerColorCollectionColor(colorCollectionColorId, newCustomerId);
        }

        /// <summary>
        /// Removal sends the same update command with newCustomerId left null; the command's
        /// handler decides what null means.
        /// </summary>
        public Task RemoveCustomerColorCollectionColorAsync(int colorCollectionColorId)
        {
            return UpdateCustomerColorCollectionColor(colorCollectionColorId);
        }

        private Task UpdateCustomerColorCollectionColor(int colorCollectionColorId, int? newCustomerId = null)
        {
            return _commandHandlerInvoker.InvokeAsync(new UpdateCustomerColorCollectionColorCommand(colorCollectionColorId, newCustomerId));

        }

        /// <summary>
        /// Copies the gloss values and the serialized reflections onto the reflectance. Null
        /// reflections or null ReflectionsData give null gloss values, and a null serialization
        /// result gives an empty Data string. Only properties of the passed object are set, so the
        /// caller's object is the one that changes.
        /// </summary>
        private void SetReflectanceInfo(ref Entities.Reflectance reflectance, Standards.Reflections reflections)
        {
            reflectance.Gloss2014 = reflections?.ReflectionsData?.Gloss2014UnitsNoSCE;
            reflectance.GlossDataColor = reflections?.ReflectionsData?.DcGlossUnitsNoSCE;
            reflectance.Data = Standards.Base.BaseSerialization<Standards.Reflections>.Serialize(reflections)?.OuterXml ?? string.Empty;

        }

        /// <summary>
        /// Looks for a stored row with equal CIE L, a and b and the same Rgb, and inserts a copy
        /// only when none fits. It works through its own context, created from the factory with no
        /// arguments, not through _dbUser. A new row gets the highest id plus one: an empty table
        /// starts at 1, and ids 1 to 7 give 8.
        /// </summary>
        private Entities.Reflectance GetOrAddReflectance(Entities.Reflectance reflectance)
        {
            using (var db = _ownColorsContextFactory.Create())
            {
                // Rows added here store Rgb without '#', so the input is stripped the same way
                // before it is compared and saved.
                var rgb = reflectance.Rgb.Replace("#", string.Empty);

                foreach (var item in db.Reflectances.Where(e => e.CieL == reflectance.CieL && e.Ciea == reflectance.Ciea && e.Cieb == reflectance.Cieb && e.Rgb == rgb))
                {
                    // The match uses containment, not equality: a candidate fits when its Data
                    // text appears inside the new Data text.
                    if (reflectance.Data.Contains(item.Data))
                    {
                        return item;
                    }
                }

                Entities.Reflectance result = new Entities.Reflectance
                {
                    ReflectanceId = db.Reflectances.DefaultIfEmpty().Max(e => e == null ? 0 : e.ReflectanceId) + 1,
                    Acc = reflectance.Acc,
                    CieL = reflectance.CieL,
                    Ciea = reflectance.Ciea,
                    Cieb = reflectance.Cieb,
                    Rgb = rgb,
                    Gloss2014 = reflectance.Gloss2014,
                    GlossDataColor = reflectance.GlossDataColor,
                    Data = reflectance.Data
                };

                db.Reflectances.Add(result);

                db.SaveChanges();

                return result;
            }
        }

        /// <summary>
        /// Makes the dispensed custom cansize exist in the user database inside the save
        /// transaction and links it once to the dispensed base paint. It then replaces
        /// entity.Cansize with the stored row, so later steps see that row and its id.
        /// </summary>
        private void SyncCustomCansize(DispenseEntity entity)
        {
            Cansize matchingCansize;
            _useUserDbForCansize = true;
            try
            {
                matchingCansize = GetOrAddCansize(entity.Brand, entity.Product.TintingSystem, entity.Cansize);
            }
            finally
            {
                _useUserDbForCansize = false;
            }
            // The link is keyed on the base paint id and the cansize id, and an existing link is
            // left as it is.
            if (_dbUser.ProductBasepaintCansizes.FirstOrDefault(pbc => pbc.ProductBasepaintId == entity.ProductBasePaint.ProductBasepaintId && pbc.CansizeId == matchingCansize.CansizeId) == null)
            {
                ProductBasepaintCansize newProductBasepaintCansize = _dbUser.ProductBasepaintCansizes.Create();
                newProductBasepaintCansize.CansizeId = matchingCansize.CansizeId;
                newProductBasepaintCansize.ProductBasepaintId = entity.ProductBasePaint.ProductBasepaintId;
                _dbUser.ProductBasepaintCansizes.Add(newProductBasepaintCansize);
                _dbUser.SaveChanges();
            }

            entity.Cansize = matchingCansize;
        }

        /// <summary>
        /// Finds a cansize with the same unit and contents, or adds one with a new negative id,
        /// then makes sure it is linked to the tinting system and the brand under its brand cansize
        /// name. Outside SyncCustomCansize it opens its own context and disposes it. Inside it,
        /// ownDb is null, the using block does nothing, and all work goes through _dbUser. All
        /// additions are saved together at the end.
        /// </summary>
        public Cansize GetOrAddCansize(ExtendedBrand brand, TintingSystem tintingSystem, Cansize cansize)
        {
            using (var ownDb = _useUserDbForCansize ? null : _ownColorsContextFactory.Create())
            {
                var db = ownDb ?? _dbUser;
                // This is a relative tolerance for comparing doubles. For contents of 2.5 the
                // epsilon is 2.5e-15, so values that differ only by rounding still match. Contents
                // of zero give an epsilon of zero, which means an exact match.
                double epsilon = Math.Abs(cansize.Contents) * 1e-15;

                Cansize result = db.Cansizes.Include(e => e.TintingSystemCansizes).Include(e => e.BrandCansizes).Include(e => e.Unit).AsNoTracking().FirstOrDefault(c => Math.Abs(c.Contents - cansize.Contents) <= epsilon && c.UnitId == cansize.UnitId);

                if (result == null)
                {
                    // New ids count down from the smallest existing id. A table with ids 1 to 40
                    // has minimum 1, giving 0, which the next step turns into -1. An empty table
                    // also gives -1, and a minimum of -3 gives -4.
                    int id = db.Cansizes.DefaultIfEmpty().Min(c => c == null ? 0 : c.CansizeId) - 1;

                    // Zero is skipped, so new ids are always negative.
                    if (id == 0)
                    {
                        id--;
                    }

                    Cansize newCansize = db.Cansizes.Create();
                    newCansize.UnitId = cansize.UnitId;
                    newCansize.Contents = cansize.Contents;
                    newCansize.CansizeId = id;

                    db.Cansizes.Add(newCansize);

                    result = newCansize;
                }

                // The name comes from the requested cansize, not the stored row, and the same name
                // is used for both link rows.
                string cansizeName = cansize.GetBrandCansizeName();

                // Link rows are checked without tracking and added only when missing, so repeated
                // calls for the same cansize add nothing.
                if (db.TintingSystemCansizes.AsNoTracking().FirstOrDefault(tsc => tsc.TintingSystemId == tintingSystem.TintingSystemId && tsc.CansizeId == result.CansizeId) == null)
                {
                    TintingSystemCansize newTintingSystemCanSize = db.TintingSystemCansizes.Create();
                    newTintingSystemCanSize.CansizeId = result.CansizeId;
                    newTintingSystemCanSize.TintingSystemId = tintingSystem.TintingSystemId;
                    newTintingSystemCanSize.Name = cansizeName;

                    db.TintingSystemCansizes.Add(newTintingSystemCanSize);
                }

                if (db.BrandCansizes.AsNoTracking().FirstOrDefault(bc => bc.BrandId == brand.Brand.BrandId && bc.CansizeId == result.CansizeId) == null)
                {
                    BrandCansize newBrandCanSize = db.BrandCansizes.Create();
                    newBrandCanSize.CansizeId = result.CansizeId;
                    newBrandCanSize.BrandId = brand.Brand.BrandId;
                    newBrandCanSize.Name = cansizeName;

                    db.BrandCansizes.Add(newBrandCanSize);
                }

                db.SaveChanges();

                return result;
            }
        }

        /// <summary>
        /// Links a collection and a product once; a second save with the same pair returns early.
        /// </summary>
        private void AddProductColorCollection(ColorCollection collection, Product product)
        {
            ProductColorCollection productColorCollection = _dbUser.ProductColorCollections.FirstOrDefault(e => e.ColorCollectionId == collection.ColorCollectionId && e.ProductId == product.ProductId);
            if (productColorCollection != null)
            {
                return;
            }

            productColorCollection = new ProductColorCollection();
            productColorCollection.ColorCollectionId = collection.ColorCollectionId;
            productColorCollection.ProductId = product.ProductId;

            _dbUser.ProductColorCollections.Add(productColorCollection);

            _dbUser.SaveChanges();
        }

        /// <summary>
        /// When the dispense has a RecipeId, the stored recipe is looked up through the recipe
        /// service, with the dispensed color passed as an online-search color. ColorId must have a
        /// value whenever RecipeId does, because its Value is read. Without a RecipeId, or when the
        /// lookup gives no recipe, the dispense entity is converted with ToRecipe. The recipe is
        /// then attached to the collection color inside the save transaction.
        /// </summary>
        private async Task AddRecipeAsync(Guid transactionId, DispenseEntity dispenseEntity, int colorCollectionColorId, int colorId)
        {
            RecipeWithBrandColorants recipeWithBrandColorants = null;

            if (dispenseEntity.RecipeId.HasValue)
            {
                recipeWithBrandColorants = await _recipeService.GetRecipeAsync(new GetRecipeWithBrandColorantsQuery(dispenseEntity.Brand, dispenseEntity.Product, null, new OnlineSearchColor(dispenseEntity.ColorId.Value), dispenseEntity.ProductBasePaint.Name, dispenseEntity.RecipeId.Value)).ConfigureAwait(false);
            }

            Entities.Recipe recipe = recipeWithBrandColorants?.Recipe ?? dispenseEntity.ToRecipe();

            await _commandHandlerInvoker.InvokeAsync(new AddColorCollectionColorRecipeCommand(recipe, colorCollectionColorId, colorId), transactionId).ConfigureAwait(false);
        }

        private void AddRecipeRemark(ColorCollectionColorRecipe recipe, string remarkName)
        {
            if (string.IsNullOrWhiteSpace(remarkName))
            {
                return;
            }

            int id = _dbUser.Remarks.DefaultIfEmpty().Max(x => x == null ? 0 : x.RemarkId) + 1;

            Entities.Remark remark = new Entities.Remark
            {
                RemarkId = id,
                GlobalId = id,
                RecipeRemarks = new List<RecipeRemark>
                    {
                        new RecipeRemark
                        {
                            ProductBasepaintId = recipe.ProductBasepaintId,
                            RecipeId = recipe.RecipeId,
                            RemarkId = id
                        }
                    },
                RemarkNames = new List<Entities.RemarkName>
                    {
                        new Entities.RemarkName
                        {
                            RemarkId = id,
                            Name = remarkName,
                            LanguageId = -1,
                            Description = null,
                            ShortName = null
                        }
                    }
            };

            _dbUser.Remarks.Add(remark);

            _dbUser.SaveChanges();
        }

        private ReadymixUndercoat GetReadymixUndercoat(Recipe recipe)
        {
            return null;
        }

        /// <summary>
        /// Maps a brand-database color to a user-database color, and the original color must exist
        /// because First throws otherwise. If it has a reflectance for the original tinting system,
        /// that reflectance is matched or copied in the user database. A user color already tied to
        /// it for the product's tinting system is then reused; otherwise a new color gets the link
        /// and is read back. Without a reflectance, a new color is added on every call.
        /// </summary>
        private async Task<Color> GetOrAddColorAsync(int orgColorId, int orgTintingSystemId, Product product, SaveColorContext context, Guid transactionId)
        {
            orgColorId.ThrowArgumentNullIfNull(nameof(orgColorId));
            orgTintingSystemId.ThrowArgumentNullIfNull(nameof(orgTintingSystemId));
            product.ThrowArgumentNullIfNull(nameof(product));
            context.ThrowArgumentNullIfNull(nameof(context));

            Color orgColor = _dbOriginalBrand.Colors.First(e => e.ColorId == orgColorId);
            ColorReflectance orgColorReflectance = _dbOriginalBrand.ColorReflectances.Include(e => e.Reflectance).FirstOrDefault(e => e.ColorId == orgColorId && e.TintingSystemId == orgTintingSystemId);

            if (orgColorReflectance != null)
            {
                Reflectance reflectance = GetOrAddReflectance(orgColorReflectance.Reflectance);
                // The search uses the copied reflectance id and the product's tinting system. The
                // Include loads the reused color's reflectance links along with it.
                ColorReflectance colorReflectance = _dbUser.ColorReflectances.Include(e => e.Color.ColorReflectances).Include(e => e.Reflectance).FirstOrDefault(e => e.ReflectanceId == reflectance.ReflectanceId && e.TintingSystemId == product.TintingSystemId);
                if (colorReflectance != null)
                {
                    return colorReflectance.Color;
                }

                // The new color takes its two flags from the original color.
                var colorResult = await _commandHandlerInvoker.InvokeAsync(new AddColorCommand(orgColor.IsGccrColor, orgColor.IsReadymixColor), transactionId).ConfigureAwait(false);

                await _commandHandlerInvoker.InvokeAsync(new AddColorReflectanceCommand(colorResult.Value.ColorId, reflectance.ReflectanceId, product.TintingSystemId), transactionId).ConfigureAwait(false);

                var color = await _queryHandlerInvoker.InvokeAsync(
                    new GetColorWithReflectanceQuery(context.Created.Brand, colorResult.Value.ColorId), transactionId).ConfigureAwait(false);
                return color.Value;
            }

            var result = await _commandHandlerInvoker.InvokeAsync(new AddColorCommand(orgColor.IsGccrColor, orgColor.IsReadymixColor), transactionId).ConfigureAwait(false);

            return result.Value;
        }

        /// <summary>
        /// Adds the color to the collection through a command and stores a comment when one is
        /// given. It then adds two names, context.ColorName as UserName and context.ColorNumber1 as
        /// Simple, and links the collection color to the customer, product and base paint.
        /// context.Customer and context.Created.ColorCollection are both read, so both must be set
        /// before the call.
        /// </summary>
        private async Task<Entities.FlattenedColorCollectionColor> AddColorCollectionColorAsync(Color newColor, ColorCollection colorCollection, SaveColorContext context, Product newProduct, ProductBasepaint newProductBasePaint, Guid transactionId)
        {
            newColor.ThrowArgumentNullIfNull(nameof(newColor));
            colorCollection.ThrowArgumentNullIfNull(nameof(colorCollection));
            context.ThrowArgumentNullIfNull(nameof(context));
            newProduct.ThrowArgumentNullIfNull(nameof(newProduct));
            newProductBasePaint.ThrowArgumentNullIfNull(nameof(newProductBasePaint));

            var result = await _commandHandlerInvoker.InvokeAsync(new AddColorCollectionColorCommand(newColor, colorCollection), transactionId).ConfigureAwait(false);
            Entities.ColorCollectionColor colorCollectionColor = result.Value;

            AddColorCollectionColorComment(colorCollectionColor, context.ColorCollectionColorComment);

            await _commandHandlerInvoker.InvokeAsync(new AddColorCollectionColorNameCommand(colorCollectionColor.ColorCollectionColorId, ColorNameTypeId.UserName, context.ColorName), transactionId).ConfigureAwait(false);
            await _commandHandlerInvoker.InvokeAsync(new AddColorCollectionColorNameCommand(colorCollectionColor.ColorCollectionColorId, ColorNameTypeId.Simple, context.ColorNumber1), transactionId).ConfigureAwait(false);

            await _commandHandlerInvoker.InvokeAsync(new AddCustomerColorCollectionColorCommand(context.Customer.CustomerId, colorCollectionColor.ColorCollectionColorId, newProduct.ProductId, newProductBasePaint.ProductBasepaintId), transactionId).ConfigureAwait(false);

            // The flattened result copies the new collection color and sets BrandColorCollectionId
            // to its ColorCollectionId. The brand collection fields are taken from
            // context.Created.ColorCollection, and Color is the color object passed in.
            return new Entities.FlattenedColorCollectionColor
            {
                ColorCollectionColorId = colorCollectionColor.ColorCollectionColorId,
                ColorCollectionId = colorCollectionColor.ColorCollectionId,
                BrandColorCollectionId = colorCollectionColor.ColorCollectionId,
                ColorId = colorCollectionColor.ColorId,
                PageNr = colorCollectionColor.PageNr,
                RowNr = colorCollectionColor.RowNr,
                ColumnNr = colorCollectionColor.ColumnNr,
                Barcode = colorCollectionColor.Barcode,
                PageName = colorCollectionColor.PageName,
                RowName = colorCollectionColor.RowName,
                ColumnName = colorCollectionColor.ColumnName,
                DisplayLocation = colorCollectionColor.DisplayLocation,
                ColorCollectionColorNames = colorCollectionColor.ColorCollectionColorNames,
                ColorCollection = colorCollectionColor.ColorCollection,
                Color = newColor,
                RelatedProductColors = colorCollectionColor.RelatedProductColors,
                ColorClasses = colorCollectionColor.ColorClasses,
                ColorSchemes = colorCollectionColor.ColorSchemes,
                ColorName = colorCollectionColor.ColorName1,
                ColorNumberOne = colorCollectionColor.ColorNumber1,
                ColorNumberTwo = colorCollectionColor.ColorNumber2,
                BrandColorCollectionBrandId = context.Created.ColorCollection.BrandId,
                BrandColorCollectionName = context.Created.ColorCollection.Name,
                BrandColorCollectionInShopCalcType = context.Created.ColorCollection.InShopCalctypeId
            };
        }

        private Entities.ColorNameType AddColorNameType(int id, string name, string shortName, int displayOrder)
        {
            Entities.ColorNameType result = _dbUser.ColorNameTypes.FirstOrDefault(e => e.ColorNameTypeId == id);
            if (result == null)
            {
                result = new Entities.ColorNameType { ColorNameTypeId = id, Name = name, ShortName = shortName, DisplayOrder = displayOrder };
                _dbUser.ColorNameTypes.Add(result);
                _dbUser.SaveChanges();
            }

            return result;
        }

        private void AddColorCollectionColorName(Entities.ColorCollectionColor colorCollectionColor, string colorName, int id, string name, string shortName, int displayOrder)
        {
            if (!string.IsNullOrWhiteSpace(colorName))
            {
                Entities.ColorNameType colorNameType = AddColorNameType(id, name, shortName, displayOrder);
                Entities.ColorCollectionColorName newColorCollectionColorName = new Entities.ColorCollectionColorName
                {
                    ColorNameId = GenerateNewColorNameId(),
                    OriginId = -1,
                    ColorCollectionColorId = colorCollectionColor.ColorCollectionColorId,
                    LanguageId = -1,
                    DisplayOrder = 1,
                    ColorNameTypeId = colorNameType.ColorNameTypeId,
                    Name = colorName,
                    SearchName = colorName
                };

                _dbUser.ColorCollectionColorNames.Add(newColorCollectionColorName);

                _dbUser.SaveChanges();
            }
        }

        /// <summary>
        /// Blank or whitespace-only comments are skipped, so no empty comment row is written.
        /// </summary>
        private void AddColorCollectionColorComment(Entities.ColorCollectionColor colorCollectionColor, string comment)
        {
            if (string.IsNullOrWhiteSpace(comment))
            {
                return;
            }

            ColorCollectionColorComment newColorCollectionColorComment = new ColorCollectionColorComment
            {
                ColorCollectionColorId = colorCollectionColor.ColorCollectionColorId,
                Comment = comment
            };

            _dbUser.ColorCollectionColorComments.Add(newColorCollectionColorComment);

            _dbUser.SaveChanges();
        }

        /// <summary>
        /// Collections are matched by their exact name. A new collection gets the highest id plus
        /// one and an empty short name. GenerateNewColorCollectionId takes a BrandDbContext and is
        /// given _dbUser, so UserDbContext must convert to BrandDbContext.
        /// </summary>
        private Entities.ColorCollection GetOrAddColorCollection(string name)
        {
            Entities.ColorCollection colorCollection = _dbUser.ColorCollections.FirstOrDefault(e => e.Name == name);
            if (colorCollection != null)
            {
                return colorCollection;
            }

            Entities.ColorCollection temp = new Entities.ColorCollection
            {
                ColorCollectionId = GenerateNewColorCollectionId(_dbUser),
                Name = name,
                ShortName = string.Empty
            };

            _dbUser.ColorCollections.Add(temp);

            _dbUser.SaveChanges();

            return temp;
        }

        /// <summary>
        /// An existing brand collection with this collection id is returned whatever its brand. A
        /// new one takes its brand from the original product, copies the collection's name and
        /// short name, and has no display order or calc type.
        /// </summary>
        private Entities.BrandColorCollection AddBrandColorCollection(Entities.Product orgProduct, Entities.ColorCollection collection)
        {
            Entities.BrandColorCollection brandCollection = _dbUser.BrandColorCollections.FirstOrDefault(e => e.ColorCollectionId == collection.ColorCollectionId);
            if (brandCollection != null)
            {
                return brandCollection;
            }

            brandCollection = new Entities.BrandColorCollection
            {
                BrandId = orgProduct.BrandId,
                ColorCollectionId = collection.ColorCollectionId,
                Name = collection.Name,
                ShortName = collection.ShortName,
                DisplayOrder = null,
                InShopCalctypeId = null
            };

            _dbUser.BrandColorCollections.Add(brandCollection);

            _dbUser.SaveChanges();

            return brandCollection;
        }

        /// <summary>
        /// Copies every base paint that the original product has in the brand database, then
        /// returns the one for orgBasePaint. If orgBasePaint belongs to that product, the last call
        /// finds the row the loop has just added; otherwise that call adds it.
        /// </summary>
        private Entities.ProductBasepaint SyncProductBasePaints(Entities.Product orgProduct, Entities.Product product, Entities.ProductBasepaint orgBasePaint)
        {
            foreach (ProductBasepaint currentBasePaint in _dbOriginalBrand.ProductBasepaints.Where(e => e.ProductId == orgProduct.ProductId))
            {
                SyncProductBasePaint(orgProduct, product, currentBasePaint);
            }

            return SyncProductBasePaint(orgProduct, product, orgBasePaint);
        }

        /// <summary>
        /// The original ProductBasepaintId is kept, but the row gets the user-database product's
        /// id. An existing row is returned at once, so its cansizes, constraints and KS values are
        /// copied only when the base paint is first added.
        /// </summary>
        private Entities.ProductBasepaint SyncProductBasePaint(Entities.Product orgProduct, Entities.Product product, Entities.ProductBasepaint orgBasePaint)
        {
            Entities.ProductBasepaint result = _dbUser.ProductBasepaints.FirstOrDefault(e => e.ProductBasepaintId == orgBasePaint.ProductBasepaintId);
            if (result != null)
            {
                return result;
            }

            result = new Entities.ProductBasepaint
            {
                ProductBasepaintId = orgBasePaint.ProductBasepaintId,
                ProductId = product.ProductId,
                Name = orgBasePaint.Name,
                ShortName = orgBasePaint.ShortName,
                Density = orgBasePaint.Density,
                MinColorantPercentage = orgBasePaint.MinColorantPercentage,
                MaxColorantPercentage = orgBasePaint.MaxColorantPercentage,
                BasepaintPercentage = orgBasePaint.BasepaintPercentage,
                PriceLevel = orgBasePaint.PriceLevel,
                DispenseSpeedTypeId = null,
                SapSefi = null,
                MaxColorantsPerRecipe = orgBasePaint.MaxColorantsPerRecipe,
                Penalty = orgBasePaint.Penalty
            };

            _dbUser.ProductBasepaints.Add(result);

            // The base paint is saved before the Copy steps, whose rows carry its id.
            _dbUser.SaveChanges();

            CopyBasePaintCansizes(orgBasePaint, result);
            CopyBasePaintConstraints(orgProduct, product, orgBasePaint, result);
            CopyProductBasePaintKs(orgBasePaint, result);
            CopyProductColorantConstraints(orgProduct, product, orgBasePaint, result);
            CopyProductColorantKs(orgProduct, product, orgBasePaint, result);

            return result;
        }

        /// <summary>
        /// Copies every cansize link of the base paint, including barcode, punch, heights, weight
        /// and article id. CansizeId is reused unchanged, so it depends on SynCansizes having
        /// copied the cansize rows earlier in the same call.
        /// </summary>
        private void CopyBasePaintCansizes(Entities.ProductBasepaint basePaint, Entities.ProductBasepaint newBasepaint)
        {
            foreach (ProductBasepaintCansize productBasepaintCansize in _dbOriginalBrand.ProductBasepaintCansizes.Include(e => e.Cansize.Unit).Where(e => e.ProductBasepaintId == basePaint.ProductBasepaintId))
            {
                Entities.ProductBasepaintCansize result = new Entities.ProductBasepaintCansize
                {
                    ProductBasepaintId = newBasepaint.ProductBasepaintId,
                    CansizeId = productBasepaintCansize.CansizeId,
                    Barcode = productBasepaintCansize.Barcode,
                    Punch = productBasepaintCansize.Punch,
                    Height = productBasepaintCansize.Height,
                    AlternativeHeight = productBasepaintCansize.AlternativeHeight,
                    Weight = productBasepaintCansize.Weight,
                    SapArticleId = productBasepaintCansize.SapArticleId
                };

                _dbUser.ProductBasepaintCansizes.Add(result);
            }

            _dbUser.SaveChanges();
        }

        /// <summary>
        /// Copies the minimum and maximum colorant percentages for the base paint, limited to the
        /// original product and its tinting system. Each constraint's product colorant is first
        /// matched or added in the user database, and the new row takes the product's tinting
        /// system and that colorant's id.
        /// </summary>
        private void CopyBasePaintConstraints(Entities.Product orgProduct, Entities.Product product, Entities.ProductBasepaint basePaint, Entities.ProductBasepaint newBasepaint)
        {
            foreach (ProductBasepaintConstraint productBasepaintConstraint in _dbOriginalBrand.ProductBasepaintConstraints.Include(e => e.ProductColorant.TintingSystemColorant.TintingSystem).Where(e => e.ProductBasepaintId == basePaint.ProductBasepaintId && e.ProductId == orgProduct.ProductId && e.TintingSystemId == orgProduct.TintingSystemId))
            {
                Entities.ProductColorant dest = GetOrAddProductColorant(productBasepaintConstraint.ProductColorant);

                Entities.ProductBasepaintConstraint result = new Entities.ProductBasepaintConstraint
                {
                    ProductBasepaintId = newBasepaint.ProductBasepaintId,
                    ProductId = newBasepaint.ProductId,
                    TintingSystemId = product.TintingSystemId,
                    ColorantId = dest.ColorantId,
                    MinColorantPercentage = productBasepaintConstraint.MinColorantPercentage,
                    MaxColorantPercentage = productBasepaintConstraint.MaxColorantPercentage
                };

                _dbUser.ProductBasepaintConstraints.Add(result);
            }

            _dbUser.SaveChanges();
        }

        /// <summary>
        /// Follows the same pattern as CopyBasePaintConstraints for colorant-set constraints. Each
        /// row keeps its ColorantSetId after its product colorant has been matched or added.
        /// </summary>
        private void CopyProductColorantConstraints(Entities.Product orgProduct, Entities.Product product, Entities.ProductBasepaint basePaint, Entities.ProductBasepaint newBasepaint)
        {
            foreach (ProductColorantConstraint productColorantConstraint in _dbOriginalBrand.ProductColorantConstraints.Include(e => e.ProductColorant.TintingSystemColorant.TintingSystem).Where(e => e.ProductBasepaintId == basePaint.ProductBasepaintId && e.ProductId == orgProduct.ProductId && e.TintingSystemId == orgProduct.TintingSystemId))
            {
                Entities.ProductColorant dest = GetOrAddProductColorant(productColorantConstraint.ProductColorant);

                Entities.ProductColorantConstraint result = new Entities.ProductColorantConstraint
                {
                    ProductBasepaintId = newBasepaint.ProductBasepaintId,
                    ProductId = newBasepaint.ProductId,
                    TintingSystemId = product.TintingSystemId,
                    ColorantId = dest.ColorantId,
                    ColorantSetId = productColorantConstraint.ColorantSetId
                };

                _dbUser.ProductColorantConstraints.Add(result);
            }

            _dbUser.SaveChanges();
        }

        /// <summary>
        /// Copies the per-colorant K and S columns, 400 to 700 in steps of 20, unchanged. ProductId
        /// and TintingSystemId come from the user-database product, and ColorantId comes from the
        /// matched product colorant.
        /// </summary>
        private void CopyProductColorantKs(Entities.Product orgProduct, Entities.Product product, Entities.ProductBasepaint basePaint, Entities.ProductBasepaint newBasepaint)
        {
            foreach (ProductColorantKS productColorantKS in _dbOriginalBrand.ProductColorantKS.Include(e => e.ProductColorant.TintingSystemColorant.TintingSystem).Where(e => e.ProductBasepaintId == basePaint.ProductBasepaintId && e.ProductId == orgProduct.ProductId && e.TintingSystemId == orgProduct.TintingSystemId))
            {
                Entities.ProductColorant dest = GetOrAddProductColorant(productColorantKS.ProductColorant);

                Entities.ProductColorantKS result = new Entities.ProductColorantKS
                {
                    ProductBasepaintId = newBasepaint.ProductBasepaintId,
                    ProductId = product.ProductId,
                    TintingSystemId = product.TintingSystemId,
                    ColorantId = dest.ColorantId,
                    K400 = productColorantKS.K400,
                    K420 = productColorantKS.K420,
                    K440 = productColorantKS.K440,
                    K460 = productColorantKS.K460,
                    K480 = productColorantKS.K480,
                    K500 = productColorantKS.K500,
                    K520 = productColorantKS.K520,
                    K540 = productColorantKS.K540,
                    K560 = productColorantKS.K560,
                    K580 = productColorantKS.K580,
                    K600 = productColorantKS.K600,
                    K620 = productColorantKS.K620,
                    K640 = productColorantKS.K640,
                    K660 = productColorantKS.K660,
                    K680 = productColorantKS.K680,
                    K700 = productColorantKS.K700,
                    S400 = productColorantKS.S400,
                    S420 = productColorantKS.S420,
                    S440 = productColorantKS.S440,
                    S460 = productColorantKS.S460,
                    S480 = productColorantKS.S480,
                    S500 = productColorantKS.S500,
                    S520 = productColorantKS.S520,
                    S540 = productColorantKS.S540,
                    S560 = productColorantKS.S560,
                    S580 = productColorantKS.S580,
                    S600 = productColorantKS.S600,
                    S620 = productColorantKS.S620,
                    S640 = productColorantKS.S640,
                    S660 = productColorantKS.S660,
                    S680 = productColorantKS.S680,
                    S700 = productColorantKS.S700,
                };

                _dbUser.ProductColorantKS.Add(result);
            }

            _dbUser.SaveChanges();
        }

        /// <summary>
        /// Copies the base paint's Saunderson, gloss and film-thickness values and its K, S, AbsS,
        /// Light and Dark columns unchanged, one new row for each source row.
        /// </summary>
        private void CopyProductBasePaintKs(Entities.ProductBasepaint orgBasePaint, Entities.ProductBasepaint newBasepaint)
        {
            foreach (ProductBasepaintKS productBasepaintKS in _dbOriginalBrand.ProductBasepaintKS.Include(e => e.CriteriaSet).Where(e => e.ProductBasepaintId == orgBasePaint.ProductBasepaintId))
            {
                Entities.ProductBasepaintKS result = new Entities.ProductBasepaintKS()
                {
                    ProductBasepaintId = newBasepaint.ProductBasepaintId,
                    SaundersonAlpha = productBasepaintKS.SaundersonAlpha,
                    SaundersonK1 = productBasepaintKS.SaundersonK1,
                    SaundersonK2 = productBasepaintKS.SaundersonK2,
                    Gloss2014Units = productBasepaintKS.Gloss2014Units,
                    GlossCorrection = productBasepaintKS.GlossCorrection,
                    WetFilmThickness = productBasepaintKS.WetFilmThickness,
                    K400 = productBasepaintKS.K400,
                    K420 = productBasepaintKS.K420,
                    K440 = productBasepaintKS.K440,
                    K460 = productBasepaintKS.K460,
                    K480 = productBasepaintKS.K480,
                    K500 = productBasepaintKS.K500,
                    K520 = productBasepaintKS.K520,
                    K540 = productBasepaintKS.K540,
                    K560 = productBasepaintKS.K560,
                    K580 = productBasepaintKS.K580,
                    K600 = productBasepaintKS.K600,
                    K620 = productBasepaintKS.K620,
                    K640 = productBasepaintKS.K640,
                    K660 = productBasepaintKS.K660,
                    K680 = productBasepaintKS.K680,
                    K700 = productBasepaintKS.K700,
                    S400 = productBasepaintKS.S400,
                    S420 = productBasepaintKS.S420,
                    S440 = productBasepaintKS.S440,
                    S460 = productBasepaintKS.S460,
                    S480 = productBasepaintKS.S480,
                    S500 = productBasepaintKS.S500,
                    S520 = productBasepaintKS.S520,
                    S540 = productBasepaintKS.S540,
                    S560 = productBasepaintKS.S560,
                    S580 = productBasepaintKS.S580,
                    S600 = productBasepaintKS.S600,
                    S620 = productBasepaintKS.S620,
                    S640 = productBasepaintKS.S640,
                    S660 = productBasepaintKS.S660,
                    S680 = productBasepaintKS.S680,
                    S700 = productBasepaintKS.S700,
                    AbsS400 = productBasepaintKS.AbsS400,
                    AbsS420 = productBasepaintKS.AbsS420,
                    AbsS440 = productBasepaintKS.AbsS440,
                    AbsS460 = productBasepaintKS.AbsS460,
                    AbsS480 = productBasepaintKS.AbsS480,
                    AbsS500 = productBasepaintKS.AbsS500,
                    AbsS520 = productBasepaintKS.AbsS520,
                    AbsS540 = productBasepaintKS.AbsS540,
                    AbsS560 = productBasepaintKS.AbsS560,
                    AbsS580 = productBasepaintKS.AbsS580,
                    AbsS600 = productBasepaintKS.AbsS600,
                    AbsS620 = productBasepaintKS.AbsS620,
                    AbsS640 = productBasepaintKS.AbsS640,
                    AbsS660 = productBasepaintKS.AbsS660,
                    AbsS680 = productBasepaintKS.AbsS680,
                    AbsS700 = productBasepaintKS.AbsS700,
                    Light400 = productBasepaintKS.Light400,
                    Light420 = productBasepaintKS.Light420,
                    Light440 = productBasepaintKS.Light440,
                    Light460 = productBasepaintKS.Light460,
                    Light480 = productBasepaintKS.Light480,
                    Light500 = productBasepaintKS.Light500,
                    Light520 = productBasepaintKS.Light520,
                    Light540 = productBasepaintKS.Light540,
                    Light560 = productBasepaintKS.Light560,
                    Light580 = productBasepaintKS.Light580,
                    Light600 = productBasepaintKS.Light600,
                    Light620 = productBasepaintKS.Light620,
                    Light640 = productBasepaintKS.Light640,
                    Light660 = productBasepaintKS.Light660,
                    Light680 = productBasepaintKS.Light680,
                    Light700 = productBasepaintKS.Light700,
                    Dark400 = productBasepaintKS.Dark400,
                    Dark420 = productBasepaintKS.Dark420,
                    Dark440 = productBasepaintKS.Dark440,
                    Dark460 = productBasepaintKS.Dark460,
                    Dark480 = productBasepaintKS.Dark480,
                    Dark500 = productBasepaintKS.Dark500,
                    Dark520 = productBasepaintKS.Dark520,
                    Dark540 = productBasepaintKS.Dark540,
                    Dark560 = productBasepaintKS.Dark560,
                    Dark580 = productBasepaintKS.Dark580,
                    Dark600 = productBasepaintKS.Dark600,
                    Dark620 = productBasepaintKS.Dark620,
                    Dark640 = productBasepaintKS.Dark640,
                    Dark660 = productBasepaintKS.Dark660,
                    Dark680 = productBasepaintKS.Dark680,
                    Dark700 = productBasepaintKS.Dark700,
                };

                // Criteria set ids can differ between the two databases, so the set is matched or
                // added by name and its user-database id is stored. When the source has no id or
                // no loaded set, CriteriaSetId is left unset.
                if (productBasepaintKS.CriteriaSetId.HasValue && productBasepaintKS.CriteriaSet != null)
                {
                    result.CriteriaSetId = GetOrAddCriteriaSet(productBasepaintKS.CriteriaSet).CriteriaSetId;
                }

                _dbUser.ProductBasepaintKS.Add(result);
            }

            _dbUser.SaveChanges();
        }

        /// <summary>
        /// Looks the product up by its original id. When it is missing, its fields are copied under
        /// the same ProductId, so later lookups by the brand id, such as the reload in SaveAsync,
        /// find it.
        /// </summary>
        private Entities.Product GetOrAddProduct(Entities.Product orgProduct)
        {
            Entities.Product result = _dbUser.Products.FirstOrDefault(e => e.ProductId == orgProduct.ProductId);
            if (result != null)
            {
                return result;
            }

            result = new Entities.Product
            {
                ProductId = orgProduct.ProductId,
                InShopCalctypeId = orgProduct.InShopCalctypeId,
                Name = orgProduct.Name,
                ShortName = orgProduct.ShortName,
                Description = orgProduct.Description,
                BrandId = orgProduct.BrandId,
                TintingSystemId = orgProduct.TintingSystemId,
                DisplayOrder = orgProduct.DisplayOrder,
                AlternativeName = orgProduct.AlternativeName,
                DateCreated = orgProduct.DateCreated,
                DateExpire = orgProduct.DateExpire,
                BinderClassification = orgProduct.BinderClassification,
                SDSDescription = orgProduct.SDSDescription,
                TDSDescription = orgProduct.TDSDescription
            };

            _dbUser.Products.Add(result);

            _dbUser.SaveChanges();

            return result;
        }

        /// <summary>
        /// Matches on the product, tinting system and colorant ids taken from the original row, so
        /// these ids are used as they are in both databases. A new row copies those ids and the
        /// penalty.
        /// </summary>
        private Entities.ProductColorant GetOrAddProductColorant(Entities.ProductColorant orgProductColorant)
        {
            Entities.ProductColorant destProductColorant = _dbUser.ProductColorants.FirstOrDefault(e => e.ProductId == orgProductColorant.ProductId && e.TintingSystemId == orgProductColorant.TintingSystemId && e.ColorantId == orgProductColorant.ColorantId);
            if (destProductColorant != null)
            {
                return destProductColorant;
            }

            destProductColorant = new Entities.ProductColorant
            {
                ProductId = orgProductColorant.ProductId,
                TintingSystemId = orgProductColorant.TintingSystemId,
                Penalty = orgProductColorant.Penalty,
                ColorantId = orgProductColorant.ColorantId
            };

            _dbUser.ProductColorants.Add(destProductColorant);

            _dbUser.SaveChanges();

            return destProductColorant;
        }

        /// <summary>
        /// The order is fixed so that each step adds the rows that later steps copy ids for. Units
        /// come first, because shotsizes, cansizes, tinting systems and brands copy UnitId.
        /// Shotsizes and cansizes come before tinting systems and their cansize links, and
        /// colorants before the colorant links. Calc types come before brands, which copy
        /// InShopCalctypeId, and brands come before brand cansizes and brand colorants. Only the
        /// shotsize step sends commands, so it is the only one given the transaction id.
        /// </summary>
        private async Task SyncBrandToUserDBAsync(Guid? transactionId = null)
        {
            SyncUnits();
            await SyncShotSizesAsync(transactionId).ConfigureAwait(false);
            SynCansizes();
            SyncColorants();
            SyncTintingSystems();
            SyncTintingSystemsColorants();
            SyncTintingSystemsCanSizes();
            SyncInShopCalcTypes();
            SyncBrands();
            SyncBrandCansizes();
            SyncBrandColorants();
        }

        /// <summary>
        /// Copies missing shotsizes through AddShotsizeCommand with their original ShotsizeId. The
        /// loop sits between identity insert on and off for the Shotsizes table, so the explicit
        /// ids can be stored. The user list is read once before the loop, and the commands carry
        /// the transaction id when one is given.
        /// </summary>
        private async Task SyncShotSizesAsync(Guid? transactionId = null)
        {
            List<Shotsize> orgShotSizes = _dbOriginalBrand.Shotsizes.AsNoTracking().ToList();
            List<Shotsize> userDbShotSizes = _dbUser.Shotsizes.AsNoTracking().ToList();

            await IdentityInsertAsync("Shotsizes", true, transactionId).ConfigureAwait(false);

            foreach (Shotsize orgShotSize in orgShotSizes)
            {
                Shotsize shotSize = userDbShotSizes.FirstOrDefault(e => e.ShotsizeId == orgShotSize.ShotsizeId);
                if (shotSize == null)
                {
                    shotSize = new Shotsize
                    {
                        Name = orgShotSize.Name,
                        ShortName = orgShotSize.ShortName,
                        Amount = orgShotSize.Amount,
                        UnitId = orgShotSize.UnitId,
                        ShotsizeId = orgShotSize.ShotsizeId
                    };

                    if (transactionId.HasValue)
                    {
                        await _commandHandlerInvoker.InvokeAsync(new AddShotsizeCommand(shotSize), transactionId.Value).ConfigureAwait(false);
                    }
                    else
                    {
                        await _commandHandlerInvoker.InvokeAsync(new AddShotsizeCommand(shotSize)).ConfigureAwait(false);
                    }
                }
            }

            await IdentityInsertAsync("Shotsizes", false, transactionId).ConfigureAwait(false);
        }

        /// <summary>
        /// Adds each brand unit whose UnitId is missing in the user database, with the same id and
        /// conversion factor. Existing units are not updated, and one SaveChanges covers all
        /// additions.
        /// </summary>
        private void SyncUnits()
        {
            List<Entities.Unit> orgUnits = _dbOriginalBrand.Units.AsNoTracking().ToList();
            List<Entities.Unit> users = _dbUser.Units.AsNoTracking().ToList();

            foreach (Entities.Unit orgUnit in orgUnits)
            {
                Entities.Unit unit = users.FirstOrDefault(e => e.UnitId == orgUnit.UnitId);
                if (unit == null)
                {
                    unit = new Entities.Unit
                    {
                        UnitId = orgUnit.UnitId,
                        Name = orgUnit.Name,
                        ShortName = orgUnit.ShortName,
                        DisplayOrder = orgUnit.DisplayOrder,
                        IsVolume = orgUnit.IsVolume,
                        ConversionFactor = orgUnit.ConversionFactor
                    };

                    _dbUser.Units.Add(unit);
                }
            }

            _dbUser.SaveChanges();
        }

        /// <summary>
        /// Missing tinting systems keep their id, unit and shotsize but take the user database's
        /// criteria set id, matched or added by name.
        /// </summary>
        private void SyncTintingSystems()
        {
            List<Entities.TintingSystem> orgTintingSystems = _dbOriginalBrand.TintingSystems.AsNoTracking().ToList();
            List<Entities.TintingSystem> destTintingSystems = _dbUser.TintingSystems.AsNoTracking().ToList();

            foreach (Entities.TintingSystem orgTintingSystem in orgTintingSystems)
            {
                Entities.TintingSystem tintingSystem = destTintingSystems.FirstOrDefault(e => e.TintingSystemId == orgTintingSystem.TintingSystemId);
                if (tintingSystem == null)
                {
                    Entities.CriteriaSet criteriaSet = _dbOriginalBrand.CriteriaSets.FirstOrDefault(e => e.CriteriaSetId == orgTintingSystem.CriteriaSetId);
                    // GetOrAddCriteriaSet saves at once, so the id is known before the tinting
                    // system row is built.
                    Entities.CriteriaSet destCriteriaSet = GetOrAddCriteriaSet(criteriaSet);
                    tintingSystem = new Entities.TintingSystem
                    {
                        TintingSystemId = orgTintingSystem.TintingSystemId,
                        Name = orgTintingSystem.Name,
                        ShortName = orgTintingSystem.ShortName,
                        UnitId = orgTintingSystem.UnitId,
                        ShotsizeId = orgTintingSystem.ShotsizeId,
                        CriteriaSetId = destCriteriaSet.CriteriaSetId
                    };

                    _dbUser.TintingSystems.Add(tintingSystem);
                }
            }

            _dbUser.SaveChanges();
        }

        /// <summary>
        /// Adds missing cansizes by CansizeId with their unit and contents only. Their names arrive
        /// later with the tinting system and brand cansize links.
        /// </summary>
        private void SynCansizes()
        {
            List<Cansize> orgCanSizes = _dbOriginalBrand.Cansizes.AsNoTracking().ToList();
            List<Cansize> users = _dbUser.Cansizes.AsNoTracking().ToList();

            foreach (Cansize orgCanSize in orgCanSizes)
            {
                Cansize cansize = users.FirstOrDefault(e => e.CansizeId == orgCanSize.CansizeId);
                if (cansize == null)
                {
                    cansize = new Cansize
                    {
                        CansizeId = orgCanSize.CansizeId,
                        UnitId = orgCanSize.UnitId,
                        Contents = orgCanSize.Contents
                    };

                    _dbUser.Cansizes.Add(cansize);
                }
            }

            _dbUser.SaveChanges();
        }

        /// <summary>
        /// Unlike the other Sync steps, this one updates as well as adds. Every matched or newly
        /// created colorant gets the brand's density and Rgb, so changes to those two fields in the
        /// brand data reach the user database on each sync.
        /// </summary>
        private void SyncColorants()
        {
            List<Colorant> orgColorants = _dbOriginalBrand.Colorants.AsNoTracking().ToList();
            // This list is loaded with tracking because its entries are edited in place below.
            List<Colorant> destColorants = _dbUser.Colorants.ToList();

            foreach (Colorant orgCol in orgColorants)
            {
                Colorant col = destColorants.FirstOrDefault(e => e.ColorantId == orgCol.ColorantId);
                if (col == null)
                {
                    col = _dbUser.Colorants.Create();

                    _dbUser.Colorants.Add(col);
                }

                col.ColorantId = orgCol.ColorantId;
                col.Density = orgCol.Density;
                col.Rgb = orgCol.Rgb;
            }

            _dbUser.SaveChanges();
        }

        /// <summary>
        /// Link rows are matched on the tinting system and cansize id pair and are copied with name
        /// and short name when missing.
        /// </summary>
        private void SyncTintingSystemsCanSizes()
        {
            List<TintingSystemCansize> orgTintingSystemCansizes = _dbOriginalBrand.TintingSystemCansizes.AsNoTracking().ToList();
            List<TintingSystemCansize> destTintingSystemCansizes = _dbUser.TintingSystemCansizes.AsNoTracking().ToList();

            foreach (TintingSystemCansize orgCanSize in orgTintingSystemCansizes)
            {
                TintingSystemCansize cansize = destTintingSystemCansizes.FirstOrDefault(e => e.TintingSystemId == orgCanSize.TintingSystemId && e.CansizeId == orgCanSize.CansizeId);
                if (cansize == null)
                {
                    TintingSystemCansize tintingSystemAnsize = new TintingSystemCansize
                    {
                        TintingSystemId = orgCanSize.TintingSystemId,
                        CansizeId = orgCanSize.CansizeId,
                        Name = orgCanSize.Name,
                        ShortName = orgCanSize.ShortName
                    };

                    _dbUser.TintingSystemCansizes.Add(tintingSystemAnsize);
                }
            }

            _dbUser.SaveChanges();
        }

        /// <summary>
        /// Link rows are matched on the tinting system and colorant id pair, and missing ones are
        /// copied with their names and DoNotDispense.
        /// </summary>
        private void SyncTintingSystemsColorants()
        {
            List<TintingSystemColorant> orgTintingSystemColorants = _dbOriginalBrand.TintingSystemColorants.AsNoTracking().ToList();
            List<TintingSystemColorant> destTintingSystemColorants = _dbUser.TintingSystemColorants.AsNoTracking().ToList();

            foreach (TintingSystemColorant orgColorant in orgTintingSystemColorants)
            {
                TintingSystemColorant colorant = destTintingSystemColorants.FirstOrDefault(e => e.TintingSystemId == orgColorant.TintingSystemId && e.ColorantId == orgColorant.ColorantId);
                if (colorant == null)
                {
                    TintingSystemColorant tintingSystemColorant = new TintingSystemColorant
                    {
                        TintingSystemId = orgColorant.TintingSystemId,
                        ColorantId = orgColorant.ColorantId,
                        Name = orgColorant.Name,
                        ShortName = orgColorant.ShortName,
                        DoNotDispense = orgColorant.DoNotDispense
                    };

                    _dbUser.TintingSystemColorants.Add(tintingSystemColorant);
                }
            }

            _dbUser.SaveChanges();
        }

        private void SyncInShopCalcTypes()
        {
            List<Entities.InShopCalctype> orgCalctypes = _dbOriginalBrand.InShopCalctypes.AsNoTracking().ToList();
            List<Entities.InShopCalctype> destCalcypes = _dbUser.InShopCalctypes.AsNoTracking().ToList();

            foreach (Entities.InShopCalctype orgCalcType in orgCalctypes)
            {
                Entities.InShopCalctype calcType = destCalcypes.FirstOrDefault(e => e.InShopCalctypeId == orgCalcType.InShopCalctypeId);
                if (calcType == null)
                {
                    calcType = new InShopCalctype
                    {
                        InShopCalctypeId = orgCalcType.InShopCalctypeId,
                        Name = orgCalcType.Name,
                        ShortName = orgCalcType.ShortName
                    };

                    _dbUser.InShopCalctypes.Add(orgCalcType);
                }
            }

            _dbUser.SaveChanges();
        }

        /// <summary>
        /// Missing brands are added under their original BrandId, so SaveAsync can then find the
        /// dispensed brand in the user database by that id.
        /// </summary>
        private void SyncBrands()
        {
            List<Entities.Brand> orgBrands = _dbOriginalBrand.Brands.AsNoTracking().ToList();
            List<Entities.Brand> destBrands = _dbUser.Brands.AsNoTracking().ToList();

            foreach (Entities.Brand orgBrand in orgBrands)
            {
                Entities.Brand brand = destBrands.FirstOrDefault(e => e.BrandId == orgBrand.BrandId);
                if (brand == null)
                {
                    brand = new Entities.Brand
                    {
                        BrandId = orgBrand.BrandId,
                        Name = orgBrand.Name,
                        ShortName = orgBrand.ShortName,
                        UnitId = orgBrand.UnitId,
                        InShopCalctypeId = orgBrand.InShopCalctypeId
                    };

                    _dbUser.Brands.Add(brand);
                }
            }

            _dbUser.SaveChanges();
        }

        /// <summary>
        /// Rows are matched on the brand and cansize id pair; missing pairs are added with their
        /// names.
        /// </summary>
        private void SyncBrandCansizes()
        {
            List<BrandCansize> orgBrandCanSizes = _dbOriginalBrand.BrandCansizes.AsNoTracking().ToList();
            List<BrandCansize> destBrandCanSizes = _dbUser.BrandCansizes.AsNoTracking().ToList();

            foreach (BrandCansize orgCanSize in orgBrandCanSizes)
            {
                BrandCansize brandCansize = destBrandCanSizes.FirstOrDefault(e => e.BrandId == orgCanSize.BrandId && e.CansizeId == orgCanSize.CansizeId);
                if (brandCansize == null)
                {
                    BrandCansize newBrandCanSize = new BrandCansize
                    {
                        BrandId = orgCanSize.BrandId,
                        CansizeId = orgCanSize.CansizeId,
                        Name = orgCanSize.Name,
                        ShortName = orgCanSize.ShortName
                    };

                    _dbUser.BrandCansizes.Add(newBrandCanSize);
                }
            }

            _dbUser.SaveChanges();
        }

        /// <summary>
        /// Rows are matched on the brand and colorant id pair. Barcode and classification are
        /// copied with the names, for missing pairs only.
        /// </summary>
        private void SyncBrandColorants()
        {
            List<BrandColorant> orgBrandColorants = _dbOriginalBrand.BrandColorants.AsNoTracking().ToList();
            List<BrandColorant> destBrandColorants = _dbUser.BrandColorants.AsNoTracking().ToList();

            foreach (BrandColorant orgCol in orgBrandColorants)
            {
                BrandColorant col = destBrandColorants.FirstOrDefault(e => e.BrandId == orgCol.BrandId && e.ColorantId == orgCol.ColorantId);
                if (col == null)
                {
                    BrandColorant brandColorant = new BrandColorant
                    {
                        BrandId = orgCol.BrandId,
                        ColorantId = orgCol.ColorantId,
                        Name = orgCol.Name,
                        ShortName = orgCol.ShortName,
                        Barcode = orgCol.Barcode,
                        Classification = orgCol.Classification
                    };

                    _dbUser.BrandColorants.Add(brandColorant);
                }
            }

            _dbUser.SaveChanges();
        }

        /// <summary>
        /// Sets are matched by name and short name rather than by id, because a new set gets the
        /// highest user-database id plus one, which may differ from its brand id. The set is saved
        /// immediately, so callers can use its id right away.
        /// </summary>
        private Entities.CriteriaSet GetOrAddCriteriaSet(Entities.CriteriaSet orgCritSet)
        {
            Entities.CriteriaSet critSet = _dbUser.CriteriaSets.FirstOrDefault(e => e.Name == orgCritSet.Name && e.ShortName == orgCritSet.ShortName);
            if (critSet != null)
            {
                return critSet;
            }

            Entities.CriteriaSet result = new Entities.CriteriaSet
            {
                CriteriaSetId = GenerateNewCriteriaSetId(_dbUser),
                Name = orgCritSet.Name,
                ShortName = orgCritSet.ShortName,
                Data = orgCritSet.Data
            };

            _dbUser.CriteriaSets.Add(result);
            _dbUser.SaveChanges();

            return result;
        }

        /// <summary>
        /// Sends the identity insert switch for one table. It runs inside the given transaction
        /// when an id is passed and without one otherwise, the same way the shotsize commands are
        /// sent.
        /// </summary>
        private async Task IdentityInsertAsync(string table, bool turnOn, Guid? transactionId = null)
        {
            if (transactionId.HasValue)
            {
                await _commandHandlerInvoker.InvokeAsync(new IdentityInsertCommand(table, turnOn), transactionId.Value).ConfigureAwait(false);
            }
            else
            {
                await _commandHandlerInvoker.InvokeAsync(new IdentityInsertCommand(table, turnOn)).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// DefaultIfEmpty yields a single null for an empty table, which the lambda turns into 0,
        /// so ids start at 1. With ids 3 and 9 the next id is 10.
        /// </summary>
        private static int GenerateNewColorCollectionId(BrandDbContext context)
        {
            return context.ColorCollections.DefaultIfEmpty().Max(e => e == null ? 0 : e.ColorCollectionId) + 1;
        }

        private int GenerateNewColorNameId()
        {
            return _dbUser.ColorCollectionColorNames.DefaultIfEmpty().Max(e => e == null ? 0 : e.ColorNameId) + 1;
        }

        /// <summary>
        /// Works the same way as GenerateNewColorCollectionId: the highest criteria set id plus
        /// one, or 1 for an empty table.
        /// </summary>
        private static int GenerateNewCriteriaSetId(BrandDbContext context)
        {
            return context.CriteriaSets.DefaultIfEmpty().Max(e => e == null ? 0 : e.CriteriaSetId) + 1;
        }
    }
}
