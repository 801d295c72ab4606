/*
 * Tests online colour and recipe lookup end to end. Each test starts a local online server, writes
 * Music settings that point the program at it, opens a lifetime scope on the shared fixture
 * container with ColorService and RecipeService added, and queries through those services. The
 * first test searches colours, fetches one by id in a chosen collection, lists its base paints and
 * reads a recipe whose can size and colorant names come from a brand database, then turns online
 * colour search off. The second gives a wrong password and expects a failed login and no online
 * results.
 */
namespace Mix2WinNext.Tests.Online
{
    using System.Linq;
    using System.Threading.Tasks;
    using System.Xml.Linq;
    using Autofac;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Online.Contracts.Authorization;
    using JaltaVan.Mix2WinNext.Online.Contracts.Models;
    using JaltaVan.Mix2WinNext.Queries.Contracts;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    using JaltaVan.Mix2WinNext.Services.Implementations;
    using Mix2WinNext.Tests.Services;
    using Stubs.Online;
    using Xunit;
    using CfgBrand = JaltaVan.Mix2WinNext.Entities.Main.CfgBrand;

    /// <summary>
    /// Online colours and recipes (Mix2Win Online 2.0) through ColorService and RecipeService, as ServicesModule
    /// registers them over the composition root's online providers, against the stand-in server at the loopback
    /// addresses of the Music settings.
    /// </summary>
    [Collection("Services")]
    public class OnlineProvidersTests
    {
        /// <summary>
        /// The brand database name, used both by the query's brand and for the seeded rows.
        /// </summary>
        private const string Db = "Mix2WinNextOnlineBrand";
        private readonly ServicesFixture fixture;

        public OnlineProvidersTests(ServicesFixture fixture) => this.fixture = fixture;

        private static XElement Color(int brand, int collection, int collectionColor, int color, string name, string number) => new XElement(
            "Color", new XAttribute("BrandId", brand), new XAttribute("ColorCollectionId", collection), new XAttribute("ColorCollectionName", "Collection " + collection),
            new XAttribute("ColorCollectionColorId", collectionColor), new XAttribute("ColorId", color), new XAttribute("ColorName", name), new XAttribute("ColorNumberOne", number), new XAttribute("CieL", 50.0));

        /// <summary>
        /// The server account always has stored-password, while password is what the Music settings
        /// hold, so passing any other value makes the login fail; the settings are written before
        /// the scope is opened and before the logout.
        /// </summary>
        private ILifetimeScope Scope(OnlineServer server, string password)
        {
            server.AddAccount("shop@localhost", "stored-password", "M2W-1");
            this.fixture.SetSettings(
                c => c.CfgMusicSettings,
                Settings.MUSICUSEREMAILID, "shop@localhost", Settings.MUSICUSERPASSWORD, password, Settings.MUSICMIX2WINNEXTID, "M2W-1", Settings.MUSICPROXYREQUIRED, "false",
                Settings.MUSICMIX2WINONLINEURL, server.OnlineUrl, Settings.MUSICMIXMANIIIAPIURL, server.MixManApiUrl, Settings.MUSICENABLEONLINECOLORSEARCH, "true");
            var scope = this.fixture.Container.BeginLifetimeScope(b =>
            {
                b.RegisterType<ColorService>().As<IColorService>();
                b.RegisterType<RecipeService>().As<IRecipeService>();
            });
            scope.Resolve<IAuthorizationService>().Logout(); // the installation's login is kept: log in afresh to this server
            return scope;
        }

        [Fact]
        public async Task OnlineColoursAndTheirRecipes_AreFoundThroughTheServices()
        {
            using (var server = new OnlineServer())
            using (var scope = this.Scope(server, "stored-password"))
            {
                // Colour 101 is in collections 1 and 2, colour 102 does not match sunset, and
                // colour 103 matches but belongs to brand 8.
                server.Colors.AddRange(new[] { Color(7, 1, 11, 101, "Sunset Red", "R-101"), Color(7, 2, 12, 101, "Sunset Red", "R-101"), Color(7, 1, 13, 102, "Ocean Blue", "B-102"), Color(8, 1, 14, 103, "Sunset Orange", "O-103") });
                var colors = scope.Resolve<IColorService>();
                var found = await colors.FindColorsForBrandAsync(new FindOnlineColorsQuery(7, "sunset", 10, true, false));
                // Only 101 is expected: its two collection entries count once, and 103 is left out
                // because of its brand.
                Assert.Equal(new[] { 101 }, found.Select(c => c.ColorId));
                Assert.False(found[0].IsLocalColor);
                var brand = new ExtendedBrand { MainBrand = new CfgBrand { BrandId = 7, DatabaseName = Db }, Brand = new Brand { BrandId = 7 } };
                // The last argument picks collection 2, so the assertion below expects collection
                // colour 12 from that entry.
                var byId = await colors.GetColorByIdAsync(new GetColorByIdQuery(brand, null, 101, 2) { Online = true });
                Assert.Equal((12, "Collection 2"), (byId.ColorCollectionColorId, byId.ColorCollection.Name));

                // Its recipes: none in the brand database, so online; can size and colorants are the local ones.
                using (var brandDb = scope.Resolve<IContextFactory<BrandDbContext>>().Create(Db))
                {
                    if (!brandDb.Cansizes.Any()) // the brand database stays between runs
                    {
                        brandDb.Units.Add(new Unit { UnitId = 1, Name = "Litre", ShortName = "l", IsVolume = true, ConversionFactor = 1 });
                        brandDb.Cansizes.Add(new Cansize { CansizeId = 3, Contents = 2.5, UnitId = 1 });
                        brandDb.Colorants.Add(new Colorant { ColorantId = 40 });
                        brandDb.TintingSystemColorants.Add(new TintingSystemColorant { TintingSystemId = 9, ColorantId = 40, Name = "Oxide red", ShortName = "OR" });
                        brandDb.SaveChanges();
                    }
                }

                // Both recipes belong to colour 101, product 5 and can size 3 and use 1.5 of
                // colorant 40; the recipe id doubles as ProductBasepaintId.
                XElement Recipe(int id, string basePaint) => new XElement(
                    "Recipe", new XAttribute("BrandId", 7), new XAttribute("ProductId", 5), new XAttribute("ColorId", 101), new XAttribute("RecipeId", id), new XAttribute("CansizeId", 3), new XAttribute("DateCreated", new System.DateTime(2020, 1, 2)),
                    new XAttribute("ProductBasepaintId", id), new XAttribute("BasePaint", basePaint), new XElement("Colorant", new XAttribute("ColorantId", 40), new XAttribute("Volume", 1.5)));
                server.Recipes.AddRange(new[] { Recipe(1, "Base A"), Recipe(2, "Base C") });
                // Tinting system 9 matches the seeded TintingSystemColorant, so colorant 40
                // resolves to Oxide red.
                var product = new Product { ProductId = 5, TintingSystemId = 9 };
                var recipes = scope.Resolve<IRecipeService>();
                Assert.Equal(new[] { "Base A", "Base C" }, await recipes.GetUniqueBasePaintsAsync(new FindBrandRecipesQuery(brand, product, null, byId)));
                // The base paint Base C selects recipe 2 from the two online recipes.
                var recipe = await recipes.GetRecipeAsync(new GetRecipeWithBrandColorantsQuery(brand, product, null, byId, "Base C", null));
                // Contents 2.5 comes from the seeded local can size 3, while the volume 1.5 and
                // the date come from the online recipe.
                Assert.Equal((2, 2020, 2.5, 1.5, "Oxide red"), (recipe.Recipe.RecipeId, recipe.Recipe.DateCreated.Year, recipe.Recipe.Cansize.Contents, recipe.Recipe.RecipeColorants.Single().Volume, recipe.BrandColorants.Single().Name));

                // Online colour search switched off in the Music settings: the server is not asked.
                this.fixture.SetSettings(c => c.CfgMusicSettings, Settings.MUSICENABLEONLINECOLORSEARCH, "false");
                // The colour service resolved earlier is asked again, so it is expected to read
                // the changed setting on each search.
                Assert.Empty(await colors.FindColorsForBrandAsync(new FindOnlineColorsQuery(7, "sunset", 10, true, false)));
            }
        }

        [Fact]
        public async Task AWrongPassword_FailsTheLogin_AndNothingIsFoundOnline()
        {
            using (var server = new OnlineServer())
            using (var scope = this.Scope(server, "wrong-password"))
            {
                server.Colors.Add(Color(7, 1, 11, 101, "Sunset Red", "R-101"));
                var authorization = scope.Resolve<IAuthorizationService>();
                // The settings password differs from the account's, so the login fails.
                Assert.False(await authorization.TryLoginAsync());
                // A failed login leaves both the machine id and the token unset.
                Assert.Equal((null, null), (authorization.MachineId, authorization.Token));
                // The server holds a matching colour, yet nothing is returned without a login.
                Assert.Empty(await scope.Resolve<IColorService>().FindColorsForBrandAsync(new FindOnlineColorsQuery(7, "sunset", 10, true, false)));
            }
        }
    }
}
