/*
 * Tells CsvHelper how to read or write a brand record from an export CSV, binding each property to
 * a named column; because binding is by name, the column order in the file does not matter.
 */
namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    using CsvHelper.Configuration;
    using Database.Brand.Entities;

    /// <summary>
    /// Mix2Win Brand Class Mapping.
    /// </summary>
    public sealed class Mix2WinBrandMap : ClassMap<Mix2WinBrand>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Mix2WinBrandMap"/> class.
        /// </summary>
        public Mix2WinBrandMap()
        {
            // Each header name includes its square brackets, so under CsvHelper's default header
            // matching the CSV header text must carry them too.
            this.Map(m => m.Mix2WinBrandId).Name("[Mix2WinBrandID]");
            this.Map(m => m.GlobalId).Name("[GlobalID]");
            this.Map(m => m.Name).Name("[Name]");
            this.Map(m => m.ShortName).Name("[ShortName]");
            this.Map(m => m.Description).Name("[Description]");
            this.Map(m => m.BOVersion).Name("[BOVersion]");
            this.Map(m => m.PUVersion).Name("[PUVersion]");
            this.Map(m => m.ReleaseDate).Name("[ReleaseDate]");
        }
    }
}
