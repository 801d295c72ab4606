namespace JaltaVan.Mix2WinNext.Services.Acropolis.ProductBank
{
    /// <summary>
    /// CanTypes, consider using enum CanQuantityConversion / MixManCanType for base calculations
    /// </summary>
    public enum CanTypes
    {
        /// <summary>
        /// Billig liter (Wir-programmet)
        /// </summary>
        Liter = 1,

        /// <summary>
        /// US. Gallon (128 fl. oz.)
        /// </summary>
        USGallon = 2,

        /// <summary>
        /// Quart (US. Gal 32 fl. oz.)
        /// </summary>
        USQuart = 3,

        /// <summary>
        /// US. fluid ounce ½ pint
        /// </summary>
        USFLOZ = 4,

        /// <summary>
        /// Millilitre
        /// </summary>
        ml = 5,

        /// <summary>
        /// UK Shots
        /// </summary>
        UKShots = 6,

        /// <summary>
        /// Mixman shots
        /// </summary>
        Mixman = 7,

        /// <summary>
        /// Ounce
        /// </summary>
        Ounce = 8,

        /// <summary>
        /// Pound
        /// </summary>
        Pound = 9,

        /// <summary>
        /// Gram
        /// </summary>
        gram = 10,

        /// <summary>
        /// Kilo (Kg)
        /// </summary>
        Kg = 11,

        /// <summary>
        /// Volume (Kg)
        /// </summary>
        VolKg = 12
    }
}
