namespace JaltaVan.Mix2WinNext.Services.Spectro
{
    /// <summary>
    /// Message sent when the spectro has been selected: whether it is connected.
    /// </summary>
    public class OnSpectroConnected
    {
        /// <summary>
        /// Sent by SpectroService with the Success value of SpectroSelected.
        /// </summary>
        public OnSpectroConnected(bool connected)
        {
            this.Connected = connected;
        }

        public bool Connected { get; }
    }
}
