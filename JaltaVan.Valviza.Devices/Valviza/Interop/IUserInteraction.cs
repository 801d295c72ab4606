using System;

namespace Valviza.Interop
{
    public interface IUserInteraction
    {
        /// <summary>
        /// Displays a status message
        /// </summary>
        void Status(String message);

        /// <summary>
        /// Displays a status message for a number of seconds (if supported by the client UI)
        /// </summary>
        /// <param name="timeout">Number of seconds the message should be displayed</param>
        void Status(String message, int timeout);

        /// <summary>
        /// Displays a confirmation message and waits for the user to react by selecting Yes or No
        /// </summary>
        bool Confirm(String message);

        /// <summary>
        /// Displays a confirmation message and waits for the user to react by selecting Yes or No
        /// </summary>
        bool Confirm(String message, String title);
                
        /// <summary>
        /// Unlike the shorter Confirm overloads, these take a default answer together with a
        /// timeout.
        /// </summary>
        bool Confirm(String message, bool defaultAnswer, int timeout);

        bool Confirm(String message, String title, bool defaultAnswer, int timeout);

        void ShowMessage(String message);

        void ShowMessage(String message, int timeout);

        void ShowMessage(String message, String title);

        void ShowMessage(String message, String title, int timeout);

        void ShowError(String message);

        void ShowError(String message, String title);

        void ShowError(String message, int timeout);

        void ShowError(String message, String title, int timeout);

        /// <summary>
        /// Each PushPleaseWait is meant to be matched by one PopPleaseWait.
        /// </summary>
        void PushPleaseWait();

        void PushPleaseWait(String title);

        void PushPleaseWait(String title, String message);

        void PopPleaseWait();

        /// <summary>
        /// Progress is current within min to max; for example, current 5 with min 0 and max 10 is
        /// halfway.
        /// </summary>
        void UpdateProgress(String message, int current, int min, int max);   
    }
}
