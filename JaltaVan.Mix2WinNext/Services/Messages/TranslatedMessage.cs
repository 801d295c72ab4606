namespace JaltaVan.Mix2WinNext.Services.Messages
{
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

    /// <summary>
    /// Message with translations for the title and the actual message.
    /// </summary>
    public class TranslatedMessage
    {
        /// <summary>
        /// Title and Translation arrive as long values, not text; this class stores them unchanged
        /// and resolves nothing itself.
        /// </summary>
        public TranslatedMessage(MessageBoxIcon messageBoxIcon, long title, long translation)
        {
            this.MessageBoxIcon = messageBoxIcon;
            this.Title = title;
            this.Translation = translation;
        }

        public MessageBoxIcon MessageBoxIcon { get; }

        public long Title { get; }

        public long Translation { get; }
    }
}
