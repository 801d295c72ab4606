/*
 * Maps used codes with the code itself as key, so the table cannot hold the same code twice.
 */
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    public class UsedAntiCounterfitCodeConfiguration : EntityTypeConfiguration<UsedAntiCounterfitCode>
    {
        public UsedAntiCounterfitCodeConfiguration()
        {
            HasKey(c => c.AntiCounterfitCode);
        }
    }
}
