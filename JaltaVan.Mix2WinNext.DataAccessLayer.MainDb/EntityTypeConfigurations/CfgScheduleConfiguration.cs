/*
 * Maps schedules keyed by their name, so two schedule rows cannot share a name.
 */
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    public class CfgScheduleConfiguration : EntityTypeConfiguration<CfgSchedule>
    {
        public CfgScheduleConfiguration()
        {
            HasKey(s => s.Name);
        }
    }
}
