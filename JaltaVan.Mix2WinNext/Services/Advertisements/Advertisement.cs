/*
 * Tracks whether one advertisement has finished showing. Show stamps the start time and clears the
 * video flag, HasEnded is then polled, and Done marks a video as finished.
 */
using System;
using JaltaVan.Mix2WinNext.Services.Contracts.Advertisements;

namespace JaltaVan.Mix2WinNext.Services.Advertisements
{
    public class Advertisement : IAdvertisement
    {
        public string File { get; set; }
        public bool IsImage { get; set; }
        public bool IsVideo { get; set; }
        DateTime _dateTimeShown;
        bool _videoHasFinished;

        public Advertisement(string file, bool isImage, bool isVideo)
        {
            File = file;
            IsImage = isImage;
            IsVideo = isVideo;
        }

        internal void Show()
        {
            _dateTimeShown = DateTime.Now;
            _videoHasFinished = false;
        }

        /// <summary>
        /// Images end five seconds after the last Show. Anything not flagged as an image waits
        /// until Done is called.
        /// </summary>
        internal bool HasEnded()
        {
            return IsImage
                ? DateTime.Now - _dateTimeShown >= TimeSpan.FromSeconds(5)
                : _videoHasFinished;
        }

        public void Done()
        {
            _videoHasFinished = true;
        }
    }
}
