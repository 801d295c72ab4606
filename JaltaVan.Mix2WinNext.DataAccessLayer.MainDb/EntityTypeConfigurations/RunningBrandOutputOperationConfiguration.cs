/*
 * Maps running brand output operations keyed by the brand name, so at most one row per brand name
 * can exist.
 */
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    public class RunningBrandOutputOperationConfiguration : EntityTypeConfiguration<RunningBrandOutputOperation>
    {
        public RunningBrandOutputOperationConfiguration()
        {
            HasKey(o => o.Mix2WinBrandName);
        }
    }
}
