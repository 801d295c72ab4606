using JaltaVan.Valviza.Devices.Interop.FilmApplicators.Interfacing;

namespace JaltaVan.Valviza.Devices.FilmApplicators.Helpers
{
    /// <summary>
    /// Film applicator features.
    /// </summary>
    public class FilmApplicatorFeatures : IFilmApplicatorFeatures
    {
        /// <summary>
        /// Gets or sets the minimum distance.
        /// </summary>
        /// <value>The minimum distance.</value>
        public int MinimumDistanceMuMeter { get; set; }

        /// <summary>
        /// Gets or sets the maximum distance.
        /// </summary>
        /// <value>The maximum distance.</value>
        public int MaximumDistanceMuMeter { get; set; }

        /// <summary>
        /// Gets or sets the minimum speed.
        /// </summary>
        /// <value>The minimum speed.</value>
        public int MinimumSpeedMuMeterPerS { get; set; }

        /// <summary>
        /// Gets or sets the maximum speed.
        /// </summary>
        /// <value>The maximum speed.</value>
        public int MaximumSpeedMuMeterPerS { get; set; }

        /// <summary>
        /// Gets or sets the minimum heated bed temperature.
        /// </summary>
        /// <value>The minimum heated bed temperature.</value>
        public int MinimumHeatedBedTemperatureCelcius { get; set; }

        /// <summary>
        /// Gets or sets the maximum heated bed temperature.
        /// </summary>
        /// <value>The maximum heated bed temperature.</value>
        public int MaximumHeatedBedTemperatureCelcius { get; set; }
    }
}
