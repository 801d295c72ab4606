/*
 * Serves Acropolis a one-product bank and an in-memory recipe database from a single object: the
 * factory hands back the object itself, so every product query, K/S lookup and recipe search reads
 * the same fields. The constructor builds one physical model holding a white base paint and four
 * pastes, and fills the shared K/S table through AddKS. Each K/S curve is sampled at 16
 * wavelengths, 400 to 700 nm in 20 nm steps. Recipe and colour searches ignore their query values
 * and report how many items the caller has placed in StoredRecipes and StoredColors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaltaVan.VALTETIA.Acropolis.Databases;
using JaltaVan.VALTETIA.Acropolis.Databases.Productbank;
using JaltaVan.VALTETIA.Acropolis.Enumerations;
using JaltaVan.VALTETIA.Acropolis.Results;
using JaltaVan.VALTETIA.Interfaces;

namespace Mix2WinNext.Tests.Acropolis
{
    /// <summary>
    /// The product bank and recipe database a caller hands to Acropolis: one white base paint (id 100) and four
    /// colorants with made-up absolute K and S per µm (16 points, 400-700 nm), plus the recipes and collection colours the caller stores.
    /// </summary>
    internal class SampleBank : IProductDatabaseFactory, IProductDatabase, IRecipeDatabase
    {
        /// <summary>
        /// Id of the only base paint; GetBasePaintIDs, GetBasePaintName, GetBasePaintID and the
        /// model's base-colorant index all key on it.
        /// </summary>
        internal const int White = 100;
        /// <summary>
        /// Paste ids 1 to 4 are also the keys of PricingData; each K function maps a wavelength in
        /// nm to absolute K, and Black is flat at 1.0 at every wavelength.
        /// </summary>
        private static readonly (int Id, string Name, Func<double, double> K)[] Pastes =
        {
            (1, "Red", w => Edge(w, 580, 0.8, 0.01)), (2, "Yellow", w => Edge(w, 500, 0.8, 0.005)),
            (3, "Blue", w => Edge(w, 520, 0.02, 0.6)), (4, "Black", w => 1.0),
        };

        /// <summary>
        /// The single product that GetProduct returns for any brand and product id.
        /// </summary>
        private readonly Product _product = new Product("Test");
        /// <summary>
        /// K/S table that GetKS returns for every base paint: base-paint and colorant entries sit
        /// in separate maps keyed by ingredient id, and AddKS fills both.
        /// </summary>
        private readonly KSData _ks = new KSData { { IngredientType.Basepaint, new Dictionary<int, Dictionary<KSType, double[]>>() }, { IngredientType.Colorant, new Dictionary<int, Dictionary<KSType, double[]>>() } };

        /// <summary>
        /// Order matters here: each colorant is added to the product first and then read back under
        /// its prefixed key ("BP_White", "P_Red") before it joins the model.
        /// </summary>
        internal SampleBank()
        {
            // One physical model for base paint 100, with a base amount of 950 ml that is also set
            // on the base colorant below.
            var model = new PhysicalModel("BP_White", "White", White) { BaseAmount_mls = 950 };
            _product.Colorants.Add("White", "BP", White);
            model.BaseColorants.Add(_product.Colorants["BP_White"], 0, 50);
            // The base colorant is read back by id (White) right after it was added by object, and
            // its amount is set to match the model's 950.
            model.BaseColorants[White].BaseAmount_ml = 950;
            // The white base paint has flat K 0.0005 and S 0.05, which gives a light base whose
            // K/S is 0.01 at every wavelength.
            AddKS(IngredientType.Basepaint, White, w => 0.0005, w => 0.05);
            foreach (var p in Pastes)
            {
                _product.Colorants.Add(p.Name, "P", p.Id);
                model.PasteColorants.Add(_product.Colorants["P_" + p.Name], 0, 50);
                // Every paste gets the same flat S of 0.005, so only its K curve sets it apart
                // from the others.
                AddKS(IngredientType.Colorant, p.Id, p.K, w => 0.005);
            }

            // The model is added only after all its colorants are in place; GetPhysicalModel looks
            // it up by base paint id.
            _product.PhysicalModels.Add(model);
        }

        /// <summary>
        /// Filled by the caller and returned as is by Recipes; FindRecipes reports its count.
        /// </summary>
        internal List<IRecipe> StoredRecipes { get; } = new List<IRecipe>();

        /// <summary>
        /// Filled by the caller and returned as is by Colors; FindColors reports its count.
        /// </summary>
        internal List<IColorCollectionInfo> StoredColors { get; } = new List<IColorCollectionInfo>();

        /// <summary>
        /// Logistic step, 15 nm wide, from "below" well under the edge to "above" well over it,
        /// with the midpoint at the edge. For Red (edge 580, 0.8 to 0.01): at 580 nm K = 0.01 +
        /// 0.79/2 = 0.405; at 400 nm exp(-12) is near 0, so K ≈ 0.8; at 700 nm exp(8) ≈ 2981, so K
        /// ≈ 0.0103.
        /// </summary>
        private static double Edge(double w, double edge, double below, double above) => above + (below - above) / (1 + Math.Exp((w - edge) / 15));

        /// <summary>
        /// Samples k and s at 400 + 20·i for i = 0..15, which gives 400, 420, … 700 nm. Assigning
        /// through the indexer replaces any earlier entry for the same type and id.
        /// </summary>
        private void AddKS(IngredientType type, int id, Func<double, double> k, Func<double, double> s) =>
            _ks[type][id] = new Dictionary<KSType, double[]>
            {
                { KSType.K, Enumerable.Range(0, 16).Select(i => k(400 + 20 * i)).ToArray() },
                { KSType.S, Enumerable.Range(0, 16).Select(i => s(400 + 20 * i)).ToArray() },
            };

        // IProductDatabaseFactory
        public IProductDatabase GetProductDatabase(int brandId, int productId, string name, bool disableConstraints, IAcropolisParameters parameters) => this;

        // IProductDatabase
        public void Connect(bool disableConstraints) { }
        /// <summary>
        /// The product-database members return fixed values whatever brand, product or base paint
        /// id they are given.
        /// </summary>
        public string GetVersionInfo() => "SampleBank";
        public bool IsProductComplete(int brandID, int productID) => true;
        public Product GetProduct(int brandID, int productID) => _product;
        /// <summary>
        /// Any base paint id other than 100 returns null.
        /// </summary>
        public PhysicalModel GetPhysicalModel(int brandID, int productID, int basePaintID) => _product.PhysicalModels.TryGetValue(basePaintID, out var m) ? m : null;
        public int BrandId => 1;
        public int ProductId => 1;
        public double GetGlossCorrection(int basepaintId) => 0;
        public double GetGlossCorrectionNotReset(int basepaintId) => 0;
        public double GetSaundersonK1(int basepaintId) => 0.04;
        public double GetSaundersonK2(int basepaintId) => 0.6;
        public double GetSaundersonAlpha(int basepaintId) => 1;
        public double GetOriginalSaundersonAlpha(int basepaintId) => 1;
        public int GetFilmThickness(int basepaitnId) => 100;
        /// <summary>
        /// FirstOrDefault on an array of value tuples gives a default tuple whose Name is null, so
        /// an unknown id falls through to "-1".
        /// </summary>
        public string GetPasteName(int pasteID) => Pastes.FirstOrDefault(p => p.Id == pasteID).Name ?? "-1";
        public int[] GetPasteIds() => Pastes.Select(p => p.Id).ToArray();
        public int[] GetBasePaintIDs() => new[] { White };
        public string GetBasePaintName(int basepaintID) => basepaintID == White ? "White" : "-1";
        /// <summary>
        /// DefaultIfEmpty(-1) makes an unknown name such as "Green" return -1 instead of throwing.
        /// </summary>
        public int GetPasteID(string pasteName) => Pastes.Where(p => p.Name == pasteName).Select(p => p.Id).DefaultIfEmpty(-1).First();
        public int GetBasePaintID(string basepaintName) => basepaintName == "White" ? White : -1;
        public string DriverAssembly => "Tests";
        public bool IsValidRecipe(IRecipe recipe) => true;
        public bool ShouldDisableConstraints => false;
        public double GetBasepaintDqPenalty(int basepaintId) => 0;
        /// <summary>
        /// Each paste carries a dq penalty of 0.1, while the base paint carries none.
        /// </summary>
        public double GetPasteDqPenalty(int pasteId) => 0.1;
        /// <summary>
        /// Returns the same shared table for every base paint id.
        /// </summary>
        public KSData GetKS(int basePaintId) => _ks;
        public double[] GetSabs(int BasePaintID) => null;
        /// <summary>
        /// Dark and light backgrounds are flat reflectances of 0.05 and 0.85 over the same 16
        /// points as the K/S data.
        /// </summary>
        public double[] GetDarkBackground(int BasePaintID) => Enumerable.Repeat(0.05, 16).ToArray();
        public double[] GetLightBackground(int BasePaintID) => Enumerable.Repeat(0.85, 16).ToArray();
        public ReflectionsInfo[] GetBackGrounds(int BasePaintID) => null;

        // IRecipeDatabase
        public void Connect() { }
        /// <summary>
        /// Ignores the Lab target, deltas and hint, and returns the count of stored recipes so that
        /// Recipes can then be read.
        /// </summary>
        public int FindRecipes(double L, double a, double b, double[] deltas, RecipeRetrievalHints hint) => StoredRecipes.Count;
        /// <summary>
        /// Ignores the Lab target and deltas, and returns the count of stored colours.
        /// </summary>
        public int FindColors(double L, double a, double b, double[] deltas) => StoredColors.Count;
        public IAcropolisParameters Parameters { get; set; }
        public bool DisableConstraints { get; set; }
        public List<IRecipe> Recipes => StoredRecipes;
        public List<IColorCollectionInfo> Colors => StoredColors;
        /// <summary>
        /// Price per paste id: Red 40, Yellow 30, Blue 35, Black 20.
        /// </summary>
        public Dictionary<int, double> PricingData { get; } = new Dictionary<int, double> { { 1, 40 }, { 2, 30 }, { 3, 35 }, { 4, 20 } };
        public void EnsurePastePricing(int[] pasteIds, double defaultPrice) { }
        /// <summary>
        /// Every recipe gets a base paint price of 5, whatever it contains.
        /// </summary>
        public double BasePaintPrice(IRecipe recipe) => 5;
    }

    /// <summary>A collection colour as the caller's recipe database stores it.</summary>
    internal class CollectionColor : IColorCollectionInfo
    {
        public bool PreferredCollection { get; set; }
        public int FirstRecipeID { get; set; }
        public DateTime FirstRecipeDate { get; set; }
        public int FirstBasePaintID { get; set; }
        public string FirstMarketBasePaintName { get; set; }
        public double GlossReflection { get; set; }
        public double[] Reflection { get; set; }
        /// <summary>
        /// Returns the same array that Reflection holds.
        /// </summary>
        public double[] ReflectionFraction => Reflection;
        public RGBInfo RGBA_10 { get; set; }
        public RGBInfo RGBTL84_10 { get; set; }
        public LabInfo LabA10 { get; set; }
        public double dEcmcA10 { get; set; }
        public double dEcmcTL8410 { get; set; }
        public LabInfo LabTL84 { get; set; }
        public int CollectionID { get; set; }
        public string CollectionName { get; set; }
        /// <summary>
        /// Mirrors ColorName.
        /// </summary>
        public string ColorDisplayName => ColorName;
        public string ColorName { get; set; }
        public int ColorID { get; set; }
        public string ColorNumber1 { get; set; }
        public string ColorNumber2 { get; set; }
        public LabInfo LabD6510 { get; set; }
        public double dEcmcD6510 { get; set; }
        public int Category { get; set; }
        public string Method { get; set; }
        public RGBInfo RGBD65_10 { get; set; }
        /// <summary>
        /// Gives "Collection.Color", for example "Classic.Sunset Red".
        /// </summary>
        public override string ToString() => CollectionName + "." + ColorName;
    }
}
