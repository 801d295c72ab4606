using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Entities;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    /// <summary>
    /// Base configuration of the option tables of the main database: each row is keyed by its option name.
    /// </summary>
    /// <typeparam name="T">The option row type.</typeparam>
    public abstract class SettingConfiguration<T> : EntityTypeConfiguration<T>
        where T : EFSettingBaseEx
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SettingConfiguration{T}" /> class.
        /// </summary>
        protected SettingConfiguration()
        {
            // The key is OptionName of up to 50 characters; values over 255 fail unless a subclass
            // overrides the limit.
            HasKey(s => s.OptionName);
            Property(s => s.OptionName).HasMaxLength(50);
            Property(s => s.CurrentValue).IsRequired().HasMaxLength(255);
            Property(s => s.InputData).IsRequired().HasMaxLength(255);
            // InputType is mapped non-Unicode; the other strings stay Unicode.
            Property(s => s.InputType).IsUnicode(false).IsRequired().HasMaxLength(50);
            Property(s => s.DataType).IsRequired().HasMaxLength(50);
        }
    }
}
