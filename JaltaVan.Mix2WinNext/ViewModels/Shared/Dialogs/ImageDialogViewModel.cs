using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using JaltaVan.Mix2WinNext.ViewModels.Shared.Interfaces;

namespace JaltaVan.Mix2WinNext.ViewModels.Shared.Dialogs
{
    /// <summary>
    /// Image Dialog View Model
    /// </summary>
    public class ImageDialogViewModel : DialogViewModel
    {
        /// <summary>
        /// The factory takes no arguments. The image is set through the Image property after
        /// construction.
        /// </summary>
        public delegate ImageDialogViewModel Factory();

        private string _image;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageDialogViewModel"/> class.
        /// </summary>      
        public ImageDialogViewModel(ILocalizationService localization) 
            : base(localization)
        {
        }

        /// <summary>
        /// Gets or sets the image.
        /// </summary>
        /// <value>
        /// The image.
        /// </value>
        public string Image
        {
            get => _image;
            set
            {
                // The change is raised on every set, even for the same value, so the view reloads
                // the image.
                _image = value;
                RaisePropertyChanged(nameof(Image));
            }
        }
    }
}
