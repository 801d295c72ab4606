/*
 * Maps the ExtSysInfoCmm entity to a table named exactly ExtSysInfoCmm, overriding any
 * convention-derived table name.
 */
namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    using System.Data.Entity.ModelConfiguration;
    using Entities.Main;

    public class ExtSysInfoCmmConfiguration : EntityTypeConfiguration<ExtSysInfoCmm>
    {
        public ExtSysInfoCmmConfiguration()
        {
            this.ToTable("ExtSysInfoCmm");
        }
    }
}
