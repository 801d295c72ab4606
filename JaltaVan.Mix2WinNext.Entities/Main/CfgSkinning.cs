/*
 * A named schema by id, its definition kept as XML text.
 */
namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class CfgSkinning
	{
		public int SchemaId { get; set; }
		public string SchemaName { get; set; }
		public string SchemaXml { get; set; }
	}
}
