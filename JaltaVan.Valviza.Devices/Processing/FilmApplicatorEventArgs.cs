using System;
using JaltaVan.Valviza.Devices.Interop.Processing;

namespace JaltaVan.Valviza.Devices.Processing
{
    /// <summary>
    /// Container for event parameters.
    /// </summary>
    public class FilmApplicatorEventArgs : EventArgs, IDeviceEventArgs
    {
        /// <summary>
        /// Container for event parameters.
        /// </summary>
        internal FilmApplicatorEventArgs()
        {
        }

        /// <summary>
        /// Sets the success.
        /// </summary>
        /// <param name="success">if set to <c>true</c> [success].</param>
        internal void SetSuccess(bool success)
        {
            // The setters are internal, so only this assembly fills in the args and consumers see
            // read-only values. Every flag stays false until it is set.
            this.Success = success;
        }

        /// <summary>
        /// Sets the last error available.
        /// </summary>
        /// <param name="lastErrorAvailable">if set to <c>true</c> [last error available].</param>
        internal void SetLastErrorAvailable(bool lastErrorAvailable)
        {
            // This flag is independent of Success, and nothing here ties the two together.
            this.LastErrorAvailable = lastErrorAvailable;
        }
        
        /// <summary>
        /// Sets the instructions available.
        /// </summary>
        /// <param name="instructionsAvailable">if set to <c>true</c> [instruction available].</param>
        internal void SetInstructionsAvailable(bool instructionsAvailable)
        {
            // This is set separately from Success and LastErrorAvailable. It stays false unless it
            // is set to true.
            this.InstructionsAvailable = instructionsAvailable;
        }

        /// <summary>
        /// Gets a value indicating whether [success].
        /// </summary>
        /// <value><c>true</c> if [success]; otherwise, <c>false</c>.</value>
        public bool Success { get; private set; }

        /// <summary>
        /// Gets a value indicating whether [last error available].
        /// </summary>
        /// <value><c>true</c> if [last error available]; otherwise, <c>false</c>.</value>
        public bool LastErrorAvailable { get; private set; }

        /// <summary>
        /// Gets a value indicating whether [instructions available].
        /// </summary>
        /// <value><c>true</c> if [instructions available]; otherwise, <c>false</c>.</value>
        public bool InstructionsAvailable { get; private set; }        
    }
}
