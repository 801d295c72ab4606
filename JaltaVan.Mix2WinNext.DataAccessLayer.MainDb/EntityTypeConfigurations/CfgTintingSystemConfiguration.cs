/*
 * Maps the tinting system entity with an application-supplied key and sets length, nullability and
 * Unicode rules on its option columns. It also links the entity many-to-many to colorants through
 * a join table.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.ModelConfiguration.Configuration.Properties.Primitive;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    /// <summary> CFGTintingSystem entity EF configuration. </summary>
    public class CfgTintingSystemConfiguration : EntityTypeConfiguration<CfgTintingSystem>
    {
        /// <summary> Initializes a new instance of the <see cref="CfgTintingSystemConfiguration" /> class. </summary>
        public CfgTintingSystemConfiguration()
        {
            // Primary Key
            HasKey(ts => ts.TintingSystemId);

            Property(ts => ts.TintingSystemId)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            Property(e => e.OptionName).IsUnicode(false).IsRequired().HasMaxLength(100);
            // CurrentValue is not marked required, so it may be null, unlike the other option
            // columns here.
            Property(e => e.CurrentValue).IsUnicode(false).HasMaxLength(50);
            Property(e => e.InputData).IsRequired().HasMaxLength(255);
            Property(e => e.InputType).IsUnicode(false).IsRequired().HasMaxLength(50);
            Property(e => e.DataType).IsUnicode(false).IsRequired().HasMaxLength(50);

            // The join table holds one row per system–colorant pair. Its left key points at this
            // entity and its right key at the colorant, so adding a colorant to CfgColorants
            // inserts such a row on save.
            HasMany(e => e.CfgColorants)
                .WithMany(e => e.CfgTintingSystems)
                .Map(m =>
                {
                    m.ToTable("CFGTintingSystem_Colorants").MapLeftKey("TintingSystemID")
                        .MapRightKey("ColorantID");
                });
        }
    }
}
