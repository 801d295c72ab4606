namespace JaltaVan.Valviza.Devices.FilmApplicators.TQCSheen.Helpers.Results
{
    /// <summary>
    /// Describes the SpecialResultInfo
    /// </summary>
    public class SpecialResultInfo
    {
        /// <summary>
        /// Value final
        /// </summary>
        public Enumerations.SpecialResponseErrorValues ErrorValue { get; set; }

        /// <summary>
        /// Describes the error further
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Indicates if the data transmission is actually completed successfully
        /// </summary>
        public bool IsOk => ErrorValue == Enumerations.SpecialResponseErrorValues.Ok;
    }
}
