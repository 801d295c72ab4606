/*
 * Maps the BatchQualityControlDeltas entity for Entity Framework, keying it on Lock and making all
 * ten low and high delta columns non-nullable.
 */
namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    using System.Data.Entity.ModelConfiguration;
    using Entities.Main;

    public class BatchQualityControlDeltaConfiguration : EntityTypeConfiguration<BatchQualityControlDeltas>
    {
        public BatchQualityControlDeltaConfiguration()
        {
            // Lock alone is the primary key, so the table holds at most one row per Lock value.
            this.HasKey(bqcd => new { bqcd.Lock });

            // The five low bounds here and the five high bounds below must each be supplied.
            this.Property(bqcd => bqcd.DeltaLLow).IsRequired();
            this.Property(bqcd => bqcd.DeltaALow).IsRequired();
            this.Property(bqcd => bqcd.DeltaBLow).IsRequired();
            this.Property(bqcd => bqcd.DeltaCLow).IsRequired();
            this.Property(bqcd => bqcd.DeltaHLow).IsRequired();

            this.Property(bqcd => bqcd.DeltaLHigh).IsRequired();
            this.Property(bqcd => bqcd.DeltaAHigh).IsRequired();
            this.Property(bqcd => bqcd.DeltaBHigh).IsRequired();
            this.Property(bqcd => bqcd.DeltaCHigh).IsRequired();
            this.Property(bqcd => bqcd.DeltaHHigh).IsRequired();
        }
    }
}
