/*
 * Holds one brand's display name, a sanitized name derived once in the constructor, and observable
 * progress and outcome flags. Each setter raises PropertyChanged even when the same value is set
 * again, so bound views refresh on every assignment.
 */
using JaltaVan.Mix2WinNext.Common;
using GalaSoft.MvvmLight;

namespace JaltaVan.Mix2WinNext.Setup.UI.Model
{
    public class BrandProgress : ObservableObject
    {
        private int _progress;
        private bool _processedSuccessfully;
        private bool _processedUnsuccesfully;

        public BrandProgress(string name)
        {
            Name = name;
            // SanitizedName is computed only here, and both names have private setters, so the two
            // stay consistent for the object's lifetime.
            SanitizedName = name.SanitizeBrandDatabaseName();
        }

        public string Name { get; private set; }

        public string SanitizedName { get; private set; }

        public int Progress
        {
            get => _progress;
            set
            {
                _progress = value;
                RaisePropertyChanged(nameof(Progress));
            }
        }

        /// <summary>
        /// The failure and success flags are independent properties, and nothing here keeps them
        /// mutually exclusive.
        /// </summary>
        public bool ProcessedUnsuccesfully
        {
            get => _processedUnsuccesfully;
            set
            {
                _processedUnsuccesfully = value;
                RaisePropertyChanged(nameof(ProcessedUnsuccesfully));
            }
        }

        public bool ProcessedSuccessfully
        {
            get => _processedSuccessfully;
            set
            {
                _processedSuccessfully = value;
                RaisePropertyChanged(nameof(ProcessedSuccessfully));
            }
        }
    }
}
