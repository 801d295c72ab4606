using System;
using JaltaVan.Valviza.Devices.Interop.Processing;

namespace JaltaVan.Valviza.Devices.Processing
{
    /// <summary>
    /// State changed event args.
    /// </summary>
    public class StateChangedEventArgs : EventArgs, IStateChangedEventArgs
    {
        /// <summary>
        /// The current state
        /// </summary>
        private string _currentState;

        /// <summary>
        /// The current state ID
        /// </summary>
        private int _currentStateID;

        /// <summary>
        /// Initializes a new instance of the <see cref="StateChangedEventArgs"/> class.
        /// </summary>
        internal StateChangedEventArgs()
        {
        }

        /// <summary>
        /// Gets the current state ID.
        /// </summary>
        /// <value>The current state ID.</value>
        public int CurrentStateID 
        {
            // This is 0 until SetCurrentState is called.
            get { return this._currentStateID; } 
        }

        /// <summary>
        /// Sets the current state.
        /// </summary>
        /// <param name="currentStateID">The current state ID.</param>
        /// <param name="currentState">The current state.</param>
        internal void SetCurrentState(int currentStateID, string currentState)
        {
            // The ID and the name are only ever set together through this method, so they cannot
            // drift apart. Until it is called, the ID is 0 and the name is null.
            this._currentState = currentState;
            this._currentStateID = currentStateID;
        }
        
        /// <summary>
        /// Gets the current state.
        /// </summary>
        /// <value>The current state.</value>
        public string CurrentState 
        {
            get { return this._currentState; }
        }
    }
}
