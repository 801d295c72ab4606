/*
 * Maps the default dispenser option entity, keyed by option name alone so that each name appears
 * at most once, with required value columns and length limits.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.ModelConfiguration.Configuration.Properties.Primitive;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    /// <summary> DefaultDispenserOption entity EF configuration. </summary>
    public class DefaultDispenserOptionConfiguration : EntityTypeConfiguration<DefaultDispenserOption>
    {
        /// <summary> Initializes a new instance of the <see cref="DefaultDispenserOptionConfiguration" /> class. </summary>
        public DefaultDispenserOptionConfiguration()
        {
            // As the whole key, OptionName cannot be null, and the 50-character cap also applies
            // to the key column.
            HasKey(ddo => ddo.OptionName);
            Property(ddo => ddo.OptionName).HasMaxLength(50);
            Property(ddo => ddo.CurrentValue).IsRequired().HasMaxLength(255);
            Property(ddo => ddo.InputData).IsRequired().HasMaxLength(255);
            // Only InputType is stored as non-Unicode text; CurrentValue, InputData and DataType
            // keep Unicode storage.
            Property(e => e.InputType).IsUnicode(false).IsRequired().HasMaxLength(50);
            Property(e => e.DataType).IsRequired().HasMaxLength(50);
        }
    }
}
