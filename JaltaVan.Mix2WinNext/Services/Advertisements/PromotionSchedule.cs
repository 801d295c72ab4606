/*
 * Loads one promotion from the promo.txt file in a folder: a start time, an end time and a list of
 * picture and video advertisements, in file order. The constructor parses the file once. IsRunning
 * checks the list and the time window, and Process uses it as a gate before rotating through the
 * list and showing one entry per call. Delete empties the list before removing the folder, so the
 * promotion stops running even if the removal fails.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using JaltaVan.Mix2WinNext.Common.Diagnostics;

namespace JaltaVan.Mix2WinNext.Services.Advertisements
{
    public class PromotionSchedule
    {
        private readonly string _promoFolder;
        private readonly ILogger _logger;

        /// <summary>
        /// Index of the entry Process returned last. It starts at 0, so with two or more entries
        /// the first call shows index 1. It returns to 0 whenever the promotion is not running.
        /// </summary>
        private int _currentindex;
        private readonly List<Advertisement> _advertisements = new List<Advertisement>();

        public PromotionSchedule(string promoFolder, ILogger logger)
        {
            _logger = logger;
            _promoFolder = promoFolder;

            _logger.Info("Load promotion from " + _promoFolder);

            try
            {
                // Parsing with en-US makes dates read month-first whatever the machine's locale
                // is.
                var culture = new CultureInfo("en-US");
                var promofile = Path.Combine(promoFolder, "promo.txt");

                if (File.Exists(promofile))
                {
                    string[] items = File.ReadAllLines(promofile);
                    // A later StartDateTime or EndDateTime line overwrites an earlier one. Lines
                    // with no known prefix are ignored.
                    foreach (var item in items)
                    {
                        if (item.StartsWith("StartDateTime:"))
                        {
                            // Replace strips every occurrence of the tag, not just the prefix. A
                            // malformed date throws into the catch, which stops reading the rest
                            // of the file but keeps the entries already added. A missing date line
                            // leaves DateTime.MinValue.
                            StartDate = Convert.ToDateTime(item.Replace("StartDateTime:", string.Empty), culture);
                            _logger.Info(string.Format("   {0}  StartDate={1}", _promoFolder, StartDate));
                        }

                        if (item.StartsWith("EndDateTime:"))
                        {
                            EndDate = Convert.ToDateTime(item.Replace("EndDateTime:", string.Empty), culture);
                            _logger.Info(string.Format("   {0}  EndDate={1}", _promoFolder, EndDate));

                        }

                        if (item.StartsWith("Picture:"))
                        {
                            var image = item.Replace("Picture:", string.Empty);

                            // Any directory part of the entry is dropped, so media is always
                            // looked up inside the promo folder. Entries whose file is missing are
                            // skipped without logging.
                            var filename = Path.GetFileName(image);
                            image = Path.Combine(_promoFolder, filename);
                            if (File.Exists(image))
                            {
                                _advertisements.Add(new Advertisement(image, true, false));
                                _logger.Info("   " + _promoFolder + "  Image: " + image);
                            }
                        }

                        if (item.StartsWith("Video:"))
                        {
                            var video = item.Replace("Video:", string.Empty);

                            var filename = Path.GetFileName(video);
                            video = Path.Combine(_promoFolder, filename);

                            if (File.Exists(video))
                            {
                                _logger.Info("   " + _promoFolder + "  Video: " + video);
                                _advertisements.Add(new Advertisement(video, false, true));
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged and not rethrown, so the object may be only partly loaded.
                _logger.LogError("Unable to load promo from " + _promoFolder);
                _logger.LogError(e);
            }
        }

        public DateTime StartDate
        {
            get;
            set;
        }
        public DateTime EndDate
        {
            get;
            set;
        }

        /// <summary>
        /// Both bounds are inclusive and compared against local time. If EndDate was never set, it
        /// stays MinValue and the promotion never runs.
        /// </summary>
        public bool IsRunning()
        {
            if (_advertisements.Count == 0)
            {
                return false;
            }

            if (DateTime.Now < StartDate)
            {
                return false;
            }

            if (DateTime.Now > EndDate)
            {
                return false;
            }

            return true;

        }

        public Advertisement Process()
        {
            if (!IsRunning())
            {
                _currentindex = 0;
                return null;
            }

            // Wraps at the count. With three entries, successive calls return indexes 1, 2, 0, 1.
            _currentindex++;
            if (_currentindex >= _advertisements.Count)
            {
                _currentindex = 0;
            }

            var video = _advertisements[_currentindex];
            video.Show();
            return video;
        }

        public void Delete()
        {
            try
            {
                _logger.Info(string.Format("  delete promo {0} start:{1} end:{2}", _promoFolder, StartDate, EndDate));
                _advertisements.Clear();
                // The recursive delete also removes promo.txt and the media files. A failure here
                // is logged, but the list is already cleared.
                Directory.Delete(_promoFolder, true);
            }
            catch (Exception e)
            {
                _logger.LogError("Unable to delete promo " + _promoFolder);
                _logger.LogError(e);
            }
        }

        /// <summary>
        /// Counts only the entries whose files existed at load time. It is zero after Delete.
        /// </summary>
        public int Count
        {
            get { return _advertisements.Count; }
        }
    }
}
