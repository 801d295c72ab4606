// Stands in for SQL Server's EF6 provider: the SQLite provider, whose manifest also knows SQL Server's "xml" column
// type (as text), so that the models' HasColumnType("xml") columns map.
namespace Stubs.SqlServer
{
    using System.Data.Common;
    using System.Data.Entity.Core.Common;
    using System.Data.Entity.Core.Common.CommandTrees;
    using System.Data.Entity.Core.Metadata.Edm;
    using System.Data.SQLite.EF6;
    using System.IO;
    using System.Linq;
    using System.Xml;

    /// <summary>
    /// The SQLite EF6 provider with the "xml" store type added.
    /// </summary>
    public class SqliteProviderServices : DbProviderServices
    {
        private readonly DbProviderServices inner = (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices));

        /// <inheritdoc />
        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            return this.inner.CreateCommandDefinition(((Manifest)providerManifest).Inner, commandTree);
        }

        /// <inheritdoc />
        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return this.inner.GetProviderManifestToken(connection);
        }

        /// <inheritdoc />
        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return new Manifest(this.inner.GetProviderManifest(manifestToken));
        }

        /// <summary>
        /// The SQLite manifest plus "xml".
        /// </summary>
        private class Manifest : DbXmlEnabledProviderManifest
        {
            public Manifest(DbProviderManifest inner)
                : base(Read(inner))
            {
                this.Inner = inner;
            }

            public DbProviderManifest Inner { get; }

            public override TypeUsage GetEdmType(TypeUsage storeType)
            {
                // "xml" store columns read as an unbounded, variable-length Unicode string, as SQL
                // Server's provider also maps xml; every other store type goes to the SQLite
                // manifest, so SQL Server's own types are unknown here.
                return storeType.EdmType.Name == "xml"
                    ? TypeUsage.CreateStringTypeUsage(PrimitiveType.GetEdmPrimitiveType(PrimitiveTypeKind.String), true, false)
                    : this.Inner.GetEdmType(storeType);
            }

            public override TypeUsage GetStoreType(TypeUsage edmType)
            {
                var usage = this.Inner.GetStoreType(edmType);
                return TypeUsage.Create(this.GetStoreTypes().Single(t => t.Name == usage.EdmType.Name), usage.Facets);
            }

            protected override XmlReader GetDbInformation(string informationType)
            {
                return this.Inner.GetInformation(informationType);
            }

            private static XmlReader Read(DbProviderManifest inner)
            {
                using (var reader = new StreamReader(inner.GetType().Assembly.GetManifestResourceStream("System.Data.SQLite.SQLiteProviderServices.ProviderManifest.xml")))
                {
                    return XmlReader.Create(new StringReader(reader.ReadToEnd().Replace(
                        "<Types>",
                        "<Types><Type Name=\"xml\" PrimitiveTypeKind=\"String\"><FacetDescriptions><MaxLength DefaultValue=\"2147483647\" Constant=\"true\" /><Unicode DefaultValue=\"true\" Constant=\"true\" /><FixedLength DefaultValue=\"false\" Constant=\"true\" /></FacetDescriptions></Type>")));
                }
            }
        }
    }
}
