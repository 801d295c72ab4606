using JaltaVan.Valviza.Devices.Interop.Processing;

namespace JaltaVan.Valviza.Devices.Processing
{
    /// <summary>
    /// Message info.
    /// </summary>
    public class MessageInfo : IMessageInfo
    {
        /// <summary>
        /// Container for ID
        /// </summary>
        private readonly int _number;

        /// <summary>
        /// Container for Description
        /// </summary>
        private readonly string _description;

        /// <summary>
        /// Keep the constructor internal - this class is just a container for 
        /// several properties related to messages.
        /// </summary>
        /// <param name="number">The number.</param>
        /// <param name="description">The description.</param>
        internal MessageInfo(int number, string description)
        {
            // Both fields are readonly, so an instance never changes after construction, and a
            // different message needs a new instance. The description may be null.
            this._number = number;
            this._description = description;
        }

        /// <summary>
        /// Gets the ID.
        /// </summary>
        /// <value>The ID.</value>
        public int ID
        { 
            get
            { 
                // This returns the number given at construction. InstructionInfo uses 0 with an
                // empty description as its default.
                return this._number;
            } 
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        { 
            get
            { 
                return this._description;
            } 
        }
    }
}
