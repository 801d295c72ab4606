namespace JaltaVan.VALTETIA.Acropolis.Processing
{
    using JaltaVan.VALTETIA.Interfaces;

    /// <summary>
    /// Basic information of a message in the system
    /// </summary>
    public class MessageInfo : IMessageInfo
    {
        /// <summary>
        /// The _number
        /// </summary>
        private int _number;

        /// <summary>
        /// The _description
        /// </summary>
        private string _description;

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageInfo"/> class.
        /// </summary>
        /// <param name="number">The number.</param>
        /// <param name="description">The description.</param>
        internal MessageInfo(int number, string description)
        {
            // Both values are fixed here. No setters are exposed, so ID and Description never
            // change afterwards.
            this._number = number;
            this._description = description;
        }

        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        public int ID
        {
            get
            {
                // ID is the number passed to the constructor, under a different name.
                return this._number;
            }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description
        {
            get
            {
                return this._description;
            }
        }
    }
}
