/*
 * Maps CfgDispenserOption with a key made of the dispenser ID plus the option name, so each
 * dispenser holds at most one row per option name.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    public class CfgDispenserOptionConfiguration : EntityTypeConfiguration<CfgDispenserOption>
    {
        public CfgDispenserOptionConfiguration()
        {
            HasKey(dop => new
            {
                dop.DispenserId,
                dop.OptionName
            });
            Property(dop => dop.DispenserId).HasColumnOrder(0).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            // OptionName is a non-Unicode key column of at most 50 characters, and the application
            // supplies its value.
            Property(dop => dop.OptionName).HasColumnOrder(1).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasMaxLength(50).IsUnicode(false);
            Property(dop => dop.CurrentValue).HasMaxLength(255);
            // InputData is required and may hold up to 255 characters. CurrentValue has the same
            // limit but is not required.
            Property(dop => dop.InputData).IsRequired().HasMaxLength(255);
            Property(e => e.OptionName).IsUnicode(false).HasColumnOrder(1);
            // InputType and DataType are both required non-Unicode strings of at most 50
            // characters.
            Property(e => e.InputType).IsUnicode(false).IsRequired().HasMaxLength(50);
            Property(e => e.DataType).IsUnicode(false).IsRequired().HasMaxLength(50);
        }
    }
}
