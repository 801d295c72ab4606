/*
 * Runs the command and query handlers from the built composition root against real database
 * contexts, with each scenario writing rows first and then checking what the matching query
 * returns. Every test instance makes one container and registers it as the static IoC, so the
 * collection runs serially and each instance disposes its container. Rows are kept apart between
 * runs by a random tag, or by random ids of 100000 and up, and Brand() creates a brand database
 * named after that tag. Synchronous handlers are resolved and called through reflection in Handle,
 * while asynchronous ones go through the invokers, whose tasks are blocked on with Wait or Result.
 * Main and User seed data through one short-lived context each, saving the changes before it is
 * disposed.
 */
namespace Mix2WinNext.Tests.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using Autofac;
    using JaltaVan.Mix2WinNext;
    using JaltaVan.Mix2WinNext.Commands.Contracts;
    using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
    using JaltaVan.Mix2WinNext.Commands.Contracts.Commands.LeftOvers;
    using JaltaVan.Mix2WinNext.Commands.Contracts.Commands.Recoverables;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
    using JaltaVan.Mix2WinNext.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Entities.User;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts.Constraints;
    using JaltaVan.Mix2WinNext.Queries.Contracts.Queries.Deliveries;
    using Xunit;
    using Brand = JaltaVan.Mix2WinNext.Database.Brand.Entities;

    /// <summary>The tests set the static IoC, which the invokers use: they run alone.</summary>
    [CollectionDefinition("Commands", DisableParallelization = true)]
    public class CommandsCollection
    {
    }

    /// <summary>
    /// The command and query handlers as the composition root joins them (CommandsModule, QueriesModule), on the SQL
    /// Server stand-in.
    /// </summary>
    [Collection("Commands")]
    public class CommandsAndQueriesTests : IDisposable
    {
        /// <summary>
        /// One container per test instance; Dispose releases it.
        /// </summary>
        private readonly IContainer container;
        /// <summary>
        /// "T" followed by the first 12 hex digits of a new GUID. It serves as an option name,
        /// customer name, brand name and database suffix, so rows from different runs never match
        /// one another's lookups.
        /// </summary>
        private readonly string tag = "T" + Guid.NewGuid().ToString("N").Substring(0, 12);

        public CommandsAndQueriesTests()
        {
            // Runs before Build, so the container is made after the install has taken effect.
            Databases.PresentationCoreStandIn.Install();
            this.container = CompositionRoot.Build();
            // Sets the static IoC that the invokers read, which is why this collection disables
            // parallel runs.
            CompositionRoot.InitializeIoC(this.container);
        }

        public void Dispose() => this.container.Dispose();

        /// <summary>
        /// Resolved again on every use instead of being cached.
        /// </summary>
        private ICommandHandlerInvoker Commands => this.container.Resolve<ICommandHandlerInvoker>();

        private IQueryHandlerInvoker Queries => this.container.Resolve<IQueryHandlerInvoker>();

        /// <summary>Runs a synchronous handler, which CommandsModule registers as ICommandHandler (the invoker reaches the asynchronous ones only).</summary>
        private void Handle(IM2WNCommand command)
        {
            // Closes ICommandHandler<> over the command's runtime type; using the static type
            // IM2WNCommand would resolve nothing.
            var handlerType = typeof(ICommandHandler<>).MakeGenericType(command.GetType());
            // Calls Handle by reflection, so an exception the handler throws reaches the test
            // wrapped in a TargetInvocationException.
            handlerType.GetMethod("Handle").Invoke(this.container.Resolve(handlerType), new object[] { command });
        }

        private T Query<T>() => this.container.Resolve<IQueryHandler<T>>().Handle();

        /// <summary>
        /// TOut is given explicitly, because it cannot be inferred from TIn's IQuery&lt;TOut&gt;
        /// constraint.
        /// </summary>
        private TOut Query<TIn, TOut>(TIn query) where TIn : IQuery<TOut> => this.container.Resolve<IQueryHandler<TIn, TOut>>().Handle(query);

        private void Main(Action<MainDbContext> seed) => Seed(this.container.Resolve<IContextFactory<MainDbContext>>(), seed);

        private void User(Action<UserDbContext> seed) => Seed(this.container.Resolve<IContextFactory<UserDbContext>>(), seed);

        /// <summary>
        /// Runs the seed action, saves and disposes in that order. Entity Framework writes
        /// store-generated keys back into the added entities on SaveChanges, which later steps rely
        /// on when they read an id after seeding.
        /// </summary>
        private static void Seed<TContext>(IContextFactory<TContext> factory, Action<TContext> seed) where TContext : DbContext
        {
            using (var context = factory.Create())
            {
                seed(context);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Builds a valid text setting at user level 5; the name and value are all that the
        /// settings tests compare.
        /// </summary>
        private static T Setting<T>(string name, string value) where T : EFSettingBaseEx, new() =>
            new T { OptionName = name, CurrentValue = value, InputData = "", InputType = "Text", DataType = "String", UserLevel = 5, Valid = true };

        /// <summary>A brand catalogue: a product with base paint A (and its K/S on White), can, colorant, colour collection and the colour "Sunset Red" with its recipe.</summary>
        private static void SeedCatalog(JaltaVan.Mix2WinNext.Database.Brand.BrandDbContext c, int id, string name)
        {
            // Every key in the catalogue is the same id, so the unit, shot size, tinting system,
            // brand, product, base paint, can, colorant, collection, colour, recipe and substrate
            // all refer to one another.
            c.Units.Add(new Brand.Unit { UnitId = id, Name = "l", ShortName = "l", IsVolume = true, ConversionFactor = 1 });
            c.Shotsizes.Add(new Brand.Shotsize { ShotsizeId = id, Name = "ml", ShortName = "ml", Amount = 1, UnitId = id });
            c.TintingSystems.Add(new Brand.TintingSystem { TintingSystemId = id, Name = name, ShortName = name, UnitId = id, ShotsizeId = id });
            c.Brands.Add(new Brand.Brand { BrandId = id, Name = name, ShortName = name, UnitId = id, InShopCalctypeId = 1 });
            c.Products.Add(new Brand.Product { ProductId = id, Name = name, ShortName = name, BrandId = id, TintingSystemId = id });
            // The base paint allows up to 10 % colorant overall; the row for this colorant in
            // ProductBasepaintConstraints narrows it to 2 %.
            c.ProductBasepaints.Add(new Brand.ProductBasepaint { ProductBasepaintId = id, ProductId = id, Name = "A", ShortName = "A", Density = 1, MaxColorantPercentage = 10 });
            c.Cansizes.Add(new Brand.Cansize { CansizeId = id, Contents = 1, UnitId = id });
            c.ProductBasepaintCansizes.Add(new Brand.ProductBasepaintCansize { ProductBasepaintId = id, CansizeId = id, Barcode = name });
            c.TintingSystemCansizes.Add(new Brand.TintingSystemCansize { TintingSystemId = id, CansizeId = id, Name = "1 l", ShortName = "1 l" });
            c.Colorants.Add(new Brand.Colorant { ColorantId = id, Density = 1 });
            c.BrandColorants.Add(new Brand.BrandColorant { BrandId = id, ColorantId = id, Name = "Red oxide", ShortName = "RO" });
            c.TintingSystemColorants.Add(new Brand.TintingSystemColorant { TintingSystemId = id, ColorantId = id, Name = "RO", ShortName = "RO" });
            c.ProductBasepaintConstraints.Add(new Brand.ProductBasepaintConstraint { ProductBasepaintId = id, ProductId = id, TintingSystemId = id, ColorantId = id, MaxColorantPercentage = 2 });
            c.ColorCollections.Add(new Brand.ColorCollection { ColorCollectionId = id, Name = name, ShortName = name });
            c.BrandColorCollections.Add(new Brand.BrandColorCollection { BrandId = id, ColorCollectionId = id, Name = name, ShortName = name });
            c.ProductColorCollections.Add(new Brand.ProductColorCollection { ProductId = id, ColorCollectionId = id });
            c.Colors.Add(new Brand.Color { ColorId = id });
            Databases.BrandColors.Add(c, id, id, id, "Sunset Red", "SR1");
            // Sunset Red is stored at Lab 50/40/30; the Lab and sample searches hit it at 51/40/30
            // and miss it at 80/-20/10.
            c.Reflectances.Add(new Brand.Reflectance { ReflectanceId = id, Acc = "", CieL = 50, Ciea = 40, Cieb = 30, Rgb = "C04030", Data = "<r/>" });
            c.ColorReflectances.Add(new Brand.ColorReflectance { ColorId = id, TintingSystemId = id, ReflectanceId = id });
            c.Recipes.Add(new Brand.Recipe { RecipeId = id, ProductBasepaintId = id, ColorId = id, TintingSystemId = id, CansizeId = id, Description = name });
            // The recipe doses 5 of the colorant in step 1.
            c.RecipeColorants.Add(new Brand.RecipeColorant { RecipeId = id, ProductBasepaintId = id, TintingSystemId = id, ColorantId = id, Volume = 5, StepId = 1 });
            c.Substrates.Add(new Brand.Substrate { SubstrateId = id, Name = "White" });
            c.SpectroTypes.Add(new Brand.SpectroType { SpectroTypeId = id, Name = name, SubstrateId = id });
            // Stores the catalogue name as the multi-K/S Data, so a query on substrate "White"
            // returns that name.
            c.ProductBasepaintMultiKS.Add(new Brand.ProductBasepaintMultiKS { ProductBasepaintId = id, SpectroTypeId = id, Data = name });
        }

        /// <summary>A brand database of its own for this test, with the catalogue.</summary>
        private ExtendedBrand Brand()
        {
            // The database name carries the tag, which gives each test a brand database of its
            // own.
            var database = "Mix2WinNextBrand" + this.tag;
            using (var context = this.container.Resolve<IContextFactory<JaltaVan.Mix2WinNext.Database.Brand.BrandDbContext>>().Create(database))
            {
                // Seeds the catalogue under id 1, which is why product 1 and colour id 1 appear in
                // the tests that use this brand.
                SeedCatalog(context, 1, this.tag);
                context.SaveChanges();
                // The brand entity is read before the using block disposes the context.
                return new ExtendedBrand { MainBrand = new CfgBrand { BrandId = 1, BrandName = this.tag, DatabaseName = database }, Brand = context.Brands.Single() };
            }
        }

        [Fact]
        public void EachSaveSettingsCommandChangesWhatItsQueryReturns()
        {
            // Seeds a setting with the tag name and value "old", saves a copy with value "new"
            // through the given command, then returns the value that the query now shows for that
            // name.
            string Saved<T>(Func<MainDbContext, DbSet<T>> set, Func<List<EFSettingBaseEx>, IM2WNCommand> save, Func<IEnumerable<T>> find)
                where T : EFSettingBaseEx, new()
            {
                this.Main(c => set(c).Add(Setting<T>(this.tag, "old")));
                this.Handle(save(new List<EFSettingBaseEx> { Setting<T>(this.tag, "new") }));
                return find().Single(s => s.OptionName == this.tag).CurrentValue;
            }

            // Each line checks one pair of settings set and save command, which shows that the
            // command writes to the same table its query reads.
            Assert.Equal("new", Saved(c => c.CfgGeneralSettings, s => new SaveGeneralSettingsCommand(s), this.Query<IList<CfgGeneralSetting>>));
            Assert.Equal("new", Saved(c => c.CfgLayoutSettings, s => new SaveLayoutSettingsCommand(s), this.Query<IList<CfgLayoutSetting>>));
            Assert.Equal("new", Saved(c => c.CfgMusicSettings, s => new SaveMusicSettingsCommand(s), this.Query<IList<CfgMusicSetting>>));
            Assert.Equal("new", Saved(c => c.CfgPriceSettings, s => new SavePriceSettingsCommand(s), this.Query<IList<CfgPriceSetting>>));
            Assert.Equal("new", Saved(c => c.CfgPrinterSettings, s => new SavePrinterSettingsCommand(s), this.Query<IList<CfgPrinterSetting>>));
            Assert.Equal("new", Saved(c => c.CfgColors, s => new SaveColorSettingsCommand(s), this.Query<IList<CfgColor>>));
            Assert.Equal("new", Saved(c => c.CfgAcropolis, s => new SaveAcropolisSettingsCommand(s), this.Query<IList<CfgAcropolis>>));

            // The spectro and dispenser options belong to the active (first) spectro and dispenser.
            int spectroId = 0, dispenserId = 0;
            // Reuses the first spectro and dispenser, or adds one with id 1; the ids are captured
            // so the options below point at an existing row.
            this.Main(c =>
            {
                var spectro = c.CfgSpectroes.FirstOrDefault() ?? c.CfgSpectroes.Add(new CfgSpectro { SpectroId = 1, SpectroName = "Test" });
                var dispenser = c.CfgDispensers.FirstOrDefault() ?? c.CfgDispensers.Add(new CfgDispenser { DispenserId = 1, DispenserName = "Test" });
                spectroId = spectro.SpectroId;
                dispenserId = dispenser.DispenserId;
            });
            // This second seed runs after the first has saved, so a newly added spectro or
            // dispenser already exists when its options refer to it.
            this.Main(c =>
            {
                var spectroOption = Setting<CfgSpectroOption>(this.tag, "old");
                spectroOption.SpectroId = spectroId;
                c.CfgSpectroOptions.Add(spectroOption);
                var dispenserOption = Setting<CfgDispenserOption>(this.tag, "old");
                dispenserOption.DispenserId = dispenserId;
                c.CfgDispenserOptions.Add(dispenserOption);
            });
            var newSpectroOption = Setting<CfgSpectroOption>(this.tag, "new");
            newSpectroOption.SpectroId = spectroId;
            // The spectro option carries its SpectroId; the dispenser option is saved with only
            // its name and value.
            this.Handle(new SaveSpectroSettingsCommand(new List<CfgSpectroOption> { newSpectroOption }));
            this.Handle(new SaveDispenserOptionsCommand(new[] { Setting<CfgDispenserOption>(this.tag, "new") }));
            Assert.Equal("new", this.Query<IList<CfgSpectroOption>>().Single(o => o.OptionName == this.tag).CurrentValue);
            // The dispenser options are read through the asynchronous query invoker, and .Result
            // blocks until it finishes.
            Assert.Equal("new", this.Queries.InvokeAsync<List<CfgDispenserOption>>().Result.Single(o => o.OptionName == this.tag).CurrentValue);

            // Seeded at hour 1; the save command sends the same name with hour 23 and Sunday
            // active, and both changes have to appear together.
            this.Main(c => c.CfgSchedules.Add(new CfgSchedule { Name = this.tag, Hour = 1 }));
            this.Handle(new SaveSchedulesCommand(new List<CfgSchedule> { new CfgSchedule { Name = this.tag, Hour = 23, ActiveOnSunday = true } }));
            var schedule = this.Query<IList<CfgSchedule>>().Single(s => s.Name == this.tag);
            Assert.True(schedule.Hour == 23 && schedule.ActiveOnSunday);

            // A random id of 100000 or more keeps this brand from matching the rows already
            // present.
            var brandId = new Random().Next(100000, int.MaxValue);
            this.Main(c => c.CfgBrands.Add(new CfgBrand { BrandId = brandId, BrandName = this.tag, DatabaseName = this.tag, BrandValid = true }));
            // Sends only the id, validity and display order; the assertion checks that validity
            // turns false and the order becomes 3.
            this.Handle(new SaveBrandSettingsCommand(new List<CfgBrand> { new CfgBrand { BrandId = brandId, BrandValid = false, DisplayOrder = 3 } }));
            var brand = this.Query<IList<CfgBrand>>().Single(b => b.BrandId == brandId);
            Assert.True(!brand.BrandValid && brand.DisplayOrder == 3);
        }

        [Fact]
        public void CustomersAndUsersAreAddedUpdatedDeletedFoundAndCleaned()
        {
            // Creates, finds by tag, changes the city from Delft to Leiden, and then reads it back
            // by name.
            this.Handle(new CreateCustomerCommand(new Customer { Name = this.tag, City = "Delft" }));
            var customer = this.Query<FindCustomersQuery, IList<Customer>>(new FindCustomersQuery()).Single(c => c.Name == this.tag);
            customer.City = "Leiden";
            this.Handle(new UpdateCustomerCommand(customer));
            Assert.Equal("Leiden", this.Query<GetCustomerByNameQuery, Customer>(new GetCustomerByNameQuery(this.tag)).City);

            // Without deliveries the customer is idle; cleaning wipes the personal data.
            var idle = this.Query<FindCustomersByIdlePeriodQuery, IList<Customer>>(new FindCustomersByIdlePeriodQuery(DateTime.Today));
            Assert.Contains(idle, c => c.CustomerId == customer.CustomerId);
            this.Handle(new CleanCustomerCommand(customer));
            // After cleaning, a lookup by its former name finds nothing.
            Assert.Null(this.Query<GetCustomerByNameQuery, Customer>(new GetCustomerByNameQuery(this.tag)));

            // Deleting deactivates the customer, except the anonymous "NoCust".
            this.Handle(new CreateCustomerCommand(new Customer { Name = this.tag }));
            var second = this.Query<GetCustomerByNameQuery, Customer>(new GetCustomerByNameQuery(this.tag));
            this.Handle(new DeleteCustomerCommand(second.CustomerId));
            Assert.DoesNotContain(this.Query<FindCustomersQuery, IList<Customer>>(new FindCustomersQuery()), c => c.CustomerId == second.CustomerId);
            var noCust = this.Query<FindCustomersQuery, IList<Customer>>(new FindCustomersQuery()).Single(c => c.Name == "NoCust");
            // Deleting NoCust leaves it in the list, while the customer deleted just before it is
            // gone.
            this.Handle(new DeleteCustomerCommand(noCust.CustomerId));
            Assert.Contains(this.Query<FindCustomersQuery, IList<Customer>>(new FindCustomersQuery()), c => c.Name == "NoCust");

            var userLevelId = new Random().Next(100000, int.MaxValue);
            // Adds a role with a user level under the same random id; AddUserCommand below uses
            // that id as RoleId.
            this.Main(c => c.Roles.Add(new Role { RoleId = userLevelId, RoleName = this.tag, UserLevel = new UserLevel { UserLevelId = userLevelId, UserLevel1 = 20, Password = "" } }));
            Assert.Contains(this.Query<IList<Role>>(), r => r.RoleName == this.tag);
            Assert.Contains(this.Queries.InvokeAsync<List<UserLevel>>().Result, l => l.UserLevelId == userLevelId);

            // The user commands run through the asynchronous invoker, and Wait blocks until each
            // one is stored before the next query.
            this.Commands.InvokeAsync(new AddUserCommand(new User { UserName = this.tag, Password = "a", RoleId = userLevelId })).Wait();
            var user = this.Queries.InvokeAsync<List<User>>().Result.Single(u => u.UserName == this.tag);
            // The user comes back with its Role filled in, so the role name can be compared with
            // the tag.
            Assert.Equal(this.tag, user.Role.RoleName);
            user.Password = "b";
            this.Commands.InvokeAsync(new UpdateUserCommand(user)).Wait();
            Assert.Equal("b", this.Queries.InvokeAsync<List<User>>().Result.Single(u => u.UserName == this.tag).Password);
            this.Commands.InvokeAsync(new DeleteUserCommand(user)).Wait();
            Assert.DoesNotContain(this.Queries.InvokeAsync<List<User>>().Result, u => u.UserName == this.tag);
        }

        [Fact]
        public void CustomersAreFilteredByTheProductOfTheirOwnColoursWithoutAnotherNoCust()
        {
            // The product id is random and is used as every key in a catalogue seeded into the
            // user database.
            var id = new Random().Next(100000, int.MaxValue / 2);
            this.User(c => SeedCatalog(c, id, this.tag));
            // Makes an own colour, puts it in collection id, and gives it to the new customer for
            // product id.
            var color = this.Commands.InvokeAsync(new AddColorCommand(false, false)).Result.Value;
            var ownColor = this.Commands.InvokeAsync(new AddColorCollectionColorCommand(color, new Brand.ColorCollection { ColorCollectionId = id })).Result.Value;
            this.Handle(new CreateCustomerCommand(new Customer { Name = this.tag }));
            var customer = this.Query<GetCustomerByNameQuery, Customer>(new GetCustomerByNameQuery(this.tag));
            this.Commands.InvokeAsync(new AddCustomerColorCollectionColorCommand(customer.CustomerId, ownColor.ColorCollectionColorId, id, id)).Wait();

            // Counts the NoCust rows, so the check can confirm that the filtered query adds none.
            int NoCusts() => this.Query<FindCustomersQuery, IList<Customer>>(new FindCustomersQuery()).Count(c => c.Name == "NoCust");
            var noCusts = NoCusts();
            // Filtering by the product of the customer's own colour returns exactly one customer:
            // this one.
            Assert.Equal(customer.CustomerId, this.Query<FindCustomersQuery, IList<Customer>>(new FindCustomersQuery { ProductId = id }).Single().CustomerId);
            Assert.Equal(noCusts, NoCusts());
        }

        [Fact]
        public void PricesAreFoundByTheirKeys()
        {
            var id = new Random().Next(100000, int.MaxValue);
            this.Main(c =>
            {
                c.ColorantsPrice.Add(new ColorantsPrice { ColorantId = id, Cost = 1.5 });
                // Base paint price and margin are keyed by brand, product 1, base paint 2 and can
                // 3.
                c.BasepaintsPrice.Add(new BasepaintsPrice { BrandId = id, ProductId = 1, BasepaintId = 2, CansizeId = 3, BasepaintCost = 7 });
                c.BasepaintsMargin.Add(new BasepaintsMargin { BrandId = id, ProductId = 1, BasepaintId = 2, CansizeId = 3, Margin1 = 0.25 });
                c.PriceGroupsPrice.Add(new PriceGroupsPrice { PriceGroup = id, Price = 9 });
                c.PriceGroupsBrandPrice.Add(new PriceGroupsBrandPrice { BrandId = id, PriceGroup = 4, Price = 11 });
            });

            Assert.Equal(1.5, this.Query<IList<ColorantsPrice>>().Single(p => p.ColorantId == id).Cost);
            Assert.Equal(9, this.Query<IList<PriceGroupsPrice>>().Single(p => p.PriceGroup == id).Price);
            // Brand group prices are looked up by brand id; the group price is found under the
            // same random id, used as its price group.
            Assert.Equal(11, this.Query<FindPriceGroupBrandPricesQuery, IList<PriceGroupsBrandPrice>>(new FindPriceGroupBrandPricesQuery(id)).Single().Price);
            // The margin is found with only product 1, base paint 2 and can 3 as its key.
            Assert.Equal(0.25, this.Query<FindBasepaintMarginsQuery, BasepaintsMargin>(new FindBasepaintMarginsQuery(1, 2, 3)).Margin1);
            // Can 4 matches no price, so the query returns null.
            Assert.Null(this.Query<FindbasepaintPriceQuery, BasepaintsPrice>(new FindbasepaintPriceQuery(1, 2, 4)));
        }

        [Fact]
        public void DispenserCanistersAndTintingSystemsAreAddedUpdatedAndDeleted()
        {
            var id = new Random().Next(100000, int.MaxValue);
            // The dispenser has no id set; the store assigns one when the seed saves.
            var dispenser = new CfgDispenser { DispenserName = this.tag };
            var colorant = new CfgColorant { ColorantId = id, ColorantName = "X" };
            var combi = new TintingSystemCombi { TSCombiId = id, TSCombiName = this.tag };
            this.Main(c =>
            {
                c.CfgDispensers.Add(dispenser);
                c.CfgColorants.Add(colorant);
                c.TintingSystemCombis.Add(combi);
            });
            // Ties canister 7 of the tinting system combination to the colorant; Canister below
            // reports the same number.
            this.Main(c => c.TsCombiCanisterColorant.Add(new TSCombiCanisterColorant { TSCombiId = id, CanisterId = 7, ColorantId = id }));

            // id is reused from here on as the dispenser id that the store generated.
            id = dispenser.DispenserId;
            this.Handle(new AddCanisterColorantsAndTintingSystemsToDispenserCommand(combi, id, new[] { new Canister() }));
            var canister = this.Query<FindCanisterColorantsQuery, IList<CfgCanisterColorant>>(new FindCanisterColorantsQuery(id)).Single();
            // The canister colorant takes the colorant from the combination row, and its maximum
            // volume 3000 matches the Size that Canister reports.
            Assert.True(canister.ColorantId == colorant.ColorantId && canister.MaxCanisterVolume == 3000);

            canister.ColorantVolume = 1.25;
            this.Handle(new UpdateCanisterColorantCommand(canister, id));
            // Filtering by CanisterId 7 finds the same row with the new volume of 1.25.
            Assert.Equal(1.25, this.Query<FindCanisterColorantsQuery, IList<CfgCanisterColorant>>(new FindCanisterColorantsQuery(id) { CanisterId = 7 }).Single().ColorantVolume);

            this.Handle(new DeleteCanisterColorantsAndTintingSystemsFromDispenserCommand(id));
            // Deleting the canister colorants and tinting systems for the dispenser leaves none
            // for it.
            Assert.Empty(this.Query<FindCanisterColorantsQuery, IList<CfgCanisterColorant>>(new FindCanisterColorantsQuery(id)));
        }

        [Fact]
        public void APredefinedSubstrateSavedWithoutAReflectanceKeepsTheNewOne()
        {
            // The substrate is added first without a reflectance, and its id is read after the
            // save.
            var substrate = new Substrate { Name = "Old" };
            this.Main(c => c.Substrates.Add(substrate));
            var id = substrate.SubstrateId;
            // Saves the same id under the tag name together with a reflectance at L 94.
            this.Handle(new AddPredefinedSubstrateCommand(new Substrate { SubstrateId = id, Name = this.tag }, new Reflectance { CieL = 94, Rgb = "F0F0F0", Data = "<r/>", Acc = "" }));
            // Include loads the reflectance, so its CieL can be read from the substrate that now
            // has the tag name.
            this.Main(c => Assert.Equal(94, c.Substrates.Include(s => s.Reflectance).Single(s => s.SubstrateId == id && s.Name == this.tag).Reflectance.CieL));
        }

        [Fact]
        public void DeliveriesLeftOversRecoverablesAndUsageAreKept()
        {
            var id = new Random().Next(100000, int.MaxValue);
            // A 2.5 l can, so 2 cans delivered come to a total volume of 5 in the usage check.
            var cansize = new Brand.Cansize { CansizeId = id, Contents = 2.5, Unit = new Brand.Unit { UnitId = id, Name = "Litre", ShortName = "l", IsVolume = true, ConversionFactor = 1 } };
            this.User(c => c.Cansizes.Add(cansize));
            this.Handle(new CreateCustomerCommand(new Customer { Name = this.tag }));
            var customer = this.Query<GetCustomerByNameQuery, Customer>(new GetCustomerByNameQuery(this.tag));
            var order = this.Queries.InvokeAsync(new FindOrderQuery(this.tag)).Result;
            // Finding the order by the same tag a second time returns the same order id.
            Assert.Equal(order.OrderId, this.Queries.InvokeAsync(new FindOrderQuery(this.tag)).Result.OrderId);

            var delivery = new Delivery
            {
                DeliveryDate = DateTime.Now, BrandName = this.tag, ProductName = this.tag, ProductDisplayName = this.tag, ColorCollectionName = "C",
                BasepaintName = "A", ColorName = "Red", NumberOfCans = 2, CansizeId = cansize.CansizeId
            };
            this.Commands.InvokeAsync(new AddOrderDeliveryCommand(new OrderDeliveryCustomer { OrderId = order.OrderId, CustomerId = customer.CustomerId, Delivery = delivery })).Wait();
            // Reads the delivery again on every call, so each check sees the stored state after
            // the previous command.
            Delivery Found() => this.Queries.InvokeAsync(new FindOrderDeliveriesQuery(delivery.DeliveryId, FindOrderDeliveriesQuery.MaximumNumberOfRecords)).Result.Single().Delivery;
            Assert.Equal(this.tag, Found().ProductName);

            // Left-over amount goes 0.5, then 0.25, then is deleted; the recoverable amount below
            // goes 2, then 1, then is deleted.
            this.Commands.InvokeAsync(new AddLeftOverCommand(delivery, 0.5)).Wait();
            this.Commands.InvokeAsync(new UpdateLeftOverCommand(Found().LeftOver, 0.25)).Wait();
            Assert.Equal(0.25, Found().LeftOver.Amount);
            this.Commands.InvokeAsync(new DeleteLeftOverCommand(Found().LeftOver)).Wait();
            Assert.Null(Found().LeftOver);

            this.Commands.InvokeAsync(new AddRecoverableCommand(delivery, 2)).Wait();
            this.Commands.InvokeAsync(new UpdateRecoverableCommand(Found().Recoverable, 1)).Wait();
            Assert.Equal(1, Found().Recoverable.Amount);
            this.Commands.InvokeAsync(new DeleteRecoverableCommand(Found().Recoverable)).Wait();
            Assert.Null(Found().Recoverable);

            // The range runs from today to tomorrow, which covers the delivery dated now; 2 cans ×
            // 2.5 l gives 5.
            var usage = this.Query<FindProductUsageQuery, JaltaVan.Mix2WinNext.Queries.Contracts.Models.ProductUsageStatistics>(new FindProductUsageQuery(DateTime.Today, DateTime.Today.AddDays(1)));
            Assert.Equal(5, usage.Products.Single(p => p.Product == this.tag).TotalVolume);
        }

        [Fact]
        public void ColoursAreFoundByNameLabAndSampleAndOwnCustomerAndPreferredColoursKept()
        {
            // Uses the brand database seeded with Sunset Red under colour id 1.
            var brand = this.Brand();
            var product = new Brand.Product { ProductId = 1, BrandId = 1 };
            // "sunset" matches "Sunset Red" whatever the case, while "sunrise" matches nothing.
            Assert.Equal("Sunset Red", this.Queries.InvokeAsync(new FindColorsQuery(brand, "sunset", false, false, null, 10, null, null, null)).Result.Single().ColorName);
            Assert.Empty(this.Queries.InvokeAsync(new FindColorsQuery(brand, "sunrise", false, false, null, 10, null, null, null)).Result);
            // Lab 51/40/30 lies next to the stored 50/40/30, so colour 1 is the only hit.
            Assert.Equal(1, this.Queries.InvokeAsync(new FindColorsByLabQuery(brand, 51, 40, 30, null)).Result.Single().ColorId);
            var sample = new JaltaVan.Mix2WinNext.Models.Shared.Spectro.SpectroMeasuredColor(new[] { 51.0, 40, 30 });
            Assert.Single(this.Query<FindColorsByColorSampleQuery, IList<Brand.FlattenedColorCollectionColor>>(new FindColorsByColorSampleQuery(string.Empty, brand, product, sample, true)));
            Assert.Empty(this.Query<FindColorsByColorSampleQuery, IList<Brand.FlattenedColorCollectionColor>>(new FindColorsByColorSampleQuery(string.Empty, brand, product, new JaltaVan.Mix2WinNext.Models.Shared.Spectro.SpectroMeasuredColor(new[] { 80.0, -20, 10 }), true)));

            // The collection starts as not preferred, and the command with IsPreferred true
            // changes that.
            Assert.False(this.Query<FindColorCollectionsQuery, IList<Brand.BrandColorCollection>>(new FindColorCollectionsQuery(brand)).Single().IsPreferred);
            this.Handle(new SetColorCollectionPreferredStateCommand { Brand = brand, Collection = new Brand.BrandColorCollection { Name = this.tag, ShortName = "C" }, IsPreferred = true });
            Assert.True(this.Query<FindColorCollectionsQuery, IList<Brand.BrandColorCollection>>(new FindColorCollectionsQuery(brand)).Single().IsPreferred);

            // An own colour in the user database, given to a customer and taken back.
            var id = new Random().Next(100000, int.MaxValue / 2);
            // The own colour lives in a catalogue seeded into the user database under a random id,
            // apart from the brand database above.
            this.User(c => SeedCatalog(c, id, this.tag));
            var color = this.Commands.InvokeAsync(new AddColorCommand(false, false)).Result.Value;
            var ownColor = this.Commands.InvokeAsync(new AddColorCollectionColorCommand(color, new Brand.ColorCollection { ColorCollectionId = id })).Result.Value;
            this.Handle(new CreateCustomerCommand(new Customer { Name = this.tag }));
            var customer = this.Query<GetCustomerByNameQuery, Customer>(new GetCustomerByNameQuery(this.tag));
            this.Commands.InvokeAsync(new AddCustomerColorCollectionColorCommand(customer.CustomerId, ownColor.ColorCollectionColorId, id, id)).Wait();
            Assert.Equal(this.tag, this.Queries.InvokeAsync(new FindCustomerColorCollectionColorQuery(ownColor.ColorCollectionColorId)).Result.Customer.Name);

            // Named, it is found by a part of its name among the customers' own colours (the flattened colours view).
            this.Commands.InvokeAsync(new AddColorCollectionColorNameCommand(ownColor.ColorCollectionColorId, ColorNameTypeId.Name, "Sky " + this.tag)).Wait();
            // Drops the leading "T" and lowercases the rest, so the hit comes from a part of "Sky
            // T…" in a different case.
            var found = this.Query<FindOwnColorsQuery, IList<JaltaVan.Mix2WinNext.Models.Shared.Colors.FoundColor>>(new FindOwnColorsQuery(brand, this.tag.Substring(1).ToLower(), false, false, new int[0], 10, null, null));
            Assert.Equal("Sky " + this.tag, found.Single().ColorName);
            this.Commands.InvokeAsync(new DeleteCustomerColorCollectionColorCommand(ownColor.ColorCollectionColorId)).Wait();
            // After the customer link is deleted, the query for that colour returns null.
            Assert.Null(this.Queries.InvokeAsync(new FindCustomerColorCollectionColorQuery(ownColor.ColorCollectionColorId)).Result);
        }

        [Fact]
        public void RecipesProductsBasePaintsCansColorantsAndConstraintsAreFound()
        {
            var brand = this.Brand();
            // Each lookup feeds the next: product, then base paint, can, colorant, colour by its
            // number "SR1", and then the recipe for that colour.
            var product = this.Query<FindAvailableProductsQuery, IList<Brand.Product>>(new FindAvailableProductsQuery(brand, null, null, null)).Single();
            var basePaint = this.Queries.InvokeAsync(new FindBasepaintsForProductQuery(brand, product)).Result.Single();
            var can = this.Query<FindCansizesQuery, IList<Brand.ProductBasepaintCansize>>(new FindCansizesQuery(brand, product, "A")).Single();
            var colorant = this.Query<FindBrandColorantsQuery, IList<Brand.BrandColorant>>(new FindBrandColorantsQuery(brand)).Single();
            var color = this.Queries.InvokeAsync(new FindColorsQuery(brand, "SR1", false, false, null, 10, product, null, null)).Result.Single();
            var recipe = this.Query<FindBrandRecipesQuery, IList<Brand.Recipe>>(new FindBrandRecipesQuery(brand, product, null, color)).Single();
            // The recipe's can is the single can of base paint A, whose barcode is the tag.
            Assert.True(basePaint.Name == "A" && can.Barcode == this.tag && colorant.Name == "Red oxide" && recipe.CansizeId == can.CansizeId);
            Assert.Equal(this.tag, this.Queries.InvokeAsync(new FindProductMultiKSQuery(brand, product, new Brand.Substrate { Name = "White" })).Result.Data);
            // Only the substrate "White" has multi-K/S data, so "Black" gives null.
            Assert.Null(this.Queries.InvokeAsync(new FindProductMultiKSQuery(brand, product, new Brand.Substrate { Name = "Black" })).Result);

            // The base paint allows at most 2 % of the colorant: in a 1 l can 5 shots of 1 ml pass, 30 are refused.
            var constraints = this.Queries.InvokeAsync(new FindConstraintsQuery(brand, product, basePaint, 3)).Result;
            // A 1 l volume can with conversion factor 1, so shots of the 1 ml shot size count as
            // millilitres.
            var cansize = new Brand.Cansize { Contents = 1, Unit = new Brand.Unit { IsVolume = true, ConversionFactor = 1 } };
            // Checks a one-colorant recipe for colorant 1 and discards the out value.
            bool Valid(double shots) => constraints.IsValidRecipe(new[] { new JaltaVan.Mix2WinNext.Entities.Dispense.DispenseColorant { ColorantId = 1, Name = "RO", Shots = shots } }, cansize, out _);
            Assert.True(Valid(5));
            Assert.False(Valid(30));
        }

        [Fact]
        public void TheRawSqlHandlersAreRegistered()
        {
            // Each synchronous command handler has to be registered as ICommandHandler<> closed
            // over that command; the type name serves as the failure message.
            foreach (var command in new[] { typeof(BackupDatabaseCommand), typeof(RestoreDatabaseCommand), typeof(RestoreWithMoveDatabaseCommand), typeof(DropDatabaseCommand), typeof(DeleteBrandDatabaseCommand), typeof(TemporarilyBackupDatabaseCommand), typeof(ImportV18UserDataCommand) })
            {
                Assert.True(this.container.IsRegistered(typeof(ICommandHandler<>).MakeGenericType(command)), command.Name);
            }

            Assert.True(this.container.IsRegistered<IAsyncCommandHandlerWithResult<IdentityInsertCommand, int>>());
            Assert.True(this.container.IsRegistered<IAsyncQueryHandler<GetSqlVersionQuery, string>>());
            Assert.True(this.container.IsRegistered<IQueryHandler<GetBackupSetQuery, JaltaVan.Mix2WinNext.Models.Shared.Database.DatabaseNames>>());
            Assert.True(this.container.IsRegistered<IQueryHandler<JaltaVan.Mix2WinNext.Models.Shared.Database.PhysicalDatabaseLocation>>());
            Assert.True(this.container.IsRegistered<IQueryHandler<FindExtendedBrandsQuery, IList<JaltaVan.Mix2WinNext.Entities.General.ExtendedBrand>>>());
        }

        /// <summary>Canister 7 of a dispenser as the dispenser driver reports it.</summary>
        private class Canister : JaltaVan.Mix2WinNext.Models.Shared.Udcp.IUdcpCanister
        {
            /// <summary>
            /// Number 7 matches the canister seeded for the tinting system combination.
            /// </summary>
            public int CanisterNumber => 7;

            public int Contents => 1000;

            /// <summary>
            /// Size 3000 is the value the test expects as MaxCanisterVolume.
            /// </summary>
            public int Size => 3000;

            public int WarningLevel => 300;

            public int MinimalLevel => 100;

            public string ColorantName => "X";

            public int DispensedAmount => 0;

            public void Combine(JaltaVan.Mix2WinNext.Models.Shared.Udcp.IUdcpCanister canister)
            {
            }
        }
    }
}
