namespace JaltaVan.Mix2WinNext.Services.Acropolis.ProductBank
{
    /// <summary>
    /// Numbering differs from CanTypes (Mixman is 1 here but 7 there, Liter 14 against 1), and only
    /// ml shares its value, 5. Convert between the two enums by member name, never by casting the
    /// number.
    /// </summary>
    public enum ShotTypes
    {
        /// <summary>
        /// Mixman Shots
        /// </summary>
        Mixman = 1,

        /// <summary>
        /// US 1/64 shots
        /// </summary>
        US64thShots = 2,

        /// <summary>
        /// US fl oz 
        /// </summary>
        USFLOZ = 3,

        /// <summary>
        /// UK Shots
        /// </summary>
        UKShots = 4,

        /// <summary>
        /// Millilitre
        /// </summary>
        ml = 5,

        /// <summary>
        /// IT Oz
        /// </summary>
        ItOz = 6,

        /// <summary>
        /// IT Oz 96th shots
        /// </summary>
        ItOz96thShots = 7,

        /// <summary>
        /// US1/96th shots
        /// </summary>
        US96thShots = 8,

        /// <summary>
        /// Ounce
        /// </summary>
        Ounce = 9,

        /// <summary>
        /// Pound
        /// </summary>
        Pound = 10,

        /// <summary>
        /// gram
        /// </summary>
        gram = 11,

        /// <summary>
        /// Kg
        /// </summary>
        Kg = 12,

        /// <summary>
        /// Volume Kg
        /// </summary>
        Volgram = 13,

        /// <summary>
        /// Liter
        /// </summary>
        Liter = 14
    }
}
