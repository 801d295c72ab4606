/*
 * Maps the per-spectro option entity to its table for Entity Framework. Each row is keyed by
 * spectro ID plus option name, and the value columns get required flags and length limits.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.ModelConfiguration.Configuration.Properties.Primitive;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    /// <summary> CFGSpectroOption entity EF configuration. </summary>
    public class CfgSpectroOptionConfiguration : EntityTypeConfiguration<CfgSpectroOption>
    {
        /// <summary> Initializes a new instance of the <see cref="CfgSpectroOptionConfiguration" /> class. </summary>
        public CfgSpectroOptionConfiguration()
        {
            // Primary Key
            HasKey(so => new { so.SpectroId, so.OptionName });

            // The spectro ID is supplied by the application rather than generated by the database,
            // and it comes first in the key. So (3, "Gain") and (4, "Gain") are separate rows, but
            // a second (3, "Gain") breaks the key.
            Property(so => so.SpectroId)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .HasColumnOrder(0);
            Property(so => so.OptionName).HasMaxLength(50)
                .HasColumnOrder(1);
            Property(so => so.CurrentValue).IsRequired().HasMaxLength(255);
            Property(so => so.InputData).IsRequired().HasMaxLength(255);
            // IsUnicode(false) stores InputType as non-Unicode text (varchar on SQL Server), while
            // the other three value columns keep Unicode storage.
            Property(e => e.InputType).IsUnicode(false).IsRequired().HasMaxLength(50);
            Property(e => e.DataType).IsRequired().HasMaxLength(50);
        }
    }
}
