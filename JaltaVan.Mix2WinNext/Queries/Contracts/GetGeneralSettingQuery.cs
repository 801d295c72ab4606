namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using JaltaVan.Mix2WinNext.Entities.Main;

    /// <summary>
    /// Query to get a general setting.
    /// </summary>
    public class GetGeneralSettingQuery : IQuery<CfgGeneralSetting>
    {
        /// <summary>
        /// The setting is selected by its string name, stored as given.
        /// </summary>
        public GetGeneralSettingQuery(string setting)
        {
            this.Setting = setting;
        }

        public string Setting { get; }
    }
}
