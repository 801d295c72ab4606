using JaltaVan.Valviza.Devices.Interop.Processing;

namespace JaltaVan.Valviza.Devices.Processing
{
    /// <summary>
    /// Instruction info.
    /// </summary>
    public class InstructionInfo : IInstructionInfo
    {
        /// <summary>
        /// Container for instruction
        /// </summary>
        private MessageInfo _instruction = new MessageInfo(0, string.Empty);

        /// <summary>
        /// Container for picture
        /// </summary>
        private MessageInfo _picture = new MessageInfo(0, string.Empty);

        /// <summary>
        /// Container for ShowOnly
        /// </summary>
        private bool _showOnly;

        /// <summary>
        /// Keep the constructor internal - this class is just a container for 
        /// several properties related to messages.
        /// </summary>
        internal InstructionInfo()
        {
        }

        /// <summary>
        /// Sets the instruction.
        /// </summary>
        /// <param name="instruction">The instruction.</param>
        internal void SetInstruction(MessageInfo instruction)
        {
            // No null check is made. Passing null makes Instruction return null instead of the
            // empty default.
            this._instruction = instruction;
        }

        /// <summary>
        /// Sets the picture.
        /// </summary>
        /// <param name="picture">The picture.</param>
        internal void SetPicture(MessageInfo picture)
        {
            // No null check is made. Passing null makes Picture return null instead of the empty
            // default.
            this._picture = picture;
        }

        /// <summary>
        /// Sets the show only.
        /// </summary>
        /// <param name="showOnly">if set to <c>true</c> [show only].</param>
        internal void SetShowOnly(bool showOnly)
        {
            // This stays false unless it is set here.
            this._showOnly = showOnly;
        }
        
        /// <summary>
        /// Gets the instruction.
        /// </summary>
        /// <value>The instruction.</value>
        public IMessageInfo Instruction
        { 
            get
            { 
                // Until SetInstruction is called, this returns a MessageInfo with ID 0 and an
                // empty description rather than null.
                return this._instruction;
            } 
        }
        
        /// <summary>
        /// Gets the picture.
        /// </summary>
        /// <value>The picture.</value>
        public IMessageInfo Picture
        { 
            get
            { 
                // Until SetPicture is called, this returns a MessageInfo with ID 0 and an empty
                // description rather than null.
                return this._picture;
            } 
        }

        /// <summary>
        /// Gets a value indicating whether [show only].
        /// </summary>
        /// <value><c>true</c> if [show only]; otherwise, <c>false</c>.</value>
        public bool ShowOnly
        {
            get
            {
                return this._showOnly;
            }
        }
    }
}
