/*
 * Event data holding one file string, fixed at construction.
 */
using System;

namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp
{
    public class FileWatcherEventArgs : System.EventArgs
    {
        public FileWatcherEventArgs(string file)
        {
            File = file;
        }

        public string File { get; }
    }
}
