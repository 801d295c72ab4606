namespace JaltaVan.Mix2WinNext.Setup.UI.Messages
{
    /// <summary>
    /// Progress of the installation, sent by the installer to the screens that show it.
    /// </summary>
    public class InstallerProgressMessage
    {
        /// <summary>
        /// Immutable once built: both values are set only by this constructor.
        /// </summary>
        public InstallerProgressMessage(int progress, string status)
        {
            Progress = progress;
            Status = status;
        }

        public int Progress { get; private set; }

        public string Status { get; private set; }
    }
}
