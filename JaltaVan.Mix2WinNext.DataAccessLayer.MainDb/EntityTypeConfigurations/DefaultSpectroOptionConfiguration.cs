/*
 * Maps the default spectro option entity for Entity Framework with a composite key of spectro ID
 * and option name. Each spectro can hold many options, but each name only once, and the four value
 * columns are required and length-limited.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.ModelConfiguration.Configuration.Properties.Primitive;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    /// <summary> DefaultSpectroOption entity EF configuration. </summary>
    public class DefaultSpectroOptionConfiguration : EntityTypeConfiguration<DefaultSpectroOption>
    {
        /// <summary> Initializes a new instance of the <see cref="DefaultSpectroOptionConfiguration" /> class. </summary>
        public DefaultSpectroOptionConfiguration()
        {
            // Primary Key
            HasKey(dso => new { dso.SpectroId, dso.OptionName });

            // The spectro ID is supplied by the application and ordered first in the key. For
            // example, (2, "Mode") and (5, "Mode") can coexist, but a duplicate (2, "Mode")
            // cannot.
            Property(dso => dso.SpectroId)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .HasColumnOrder(0);
            Property(dso => dso.OptionName).HasMaxLength(50)
                .HasColumnOrder(1);
            Property(dso => dso.CurrentValue).IsRequired().HasMaxLength(255);
            Property(dso => dso.InputData).IsRequired().HasMaxLength(255);
            // Only InputType is non-Unicode; the other required columns keep Unicode storage.
            Property(e => e.InputType).IsUnicode(false).IsRequired().HasMaxLength(50);
            Property(e => e.DataType).IsRequired().HasMaxLength(50);
        }
    }
}
