using GalaSoft.MvvmLight;

namespace JaltaVan.Mix2WinNext.Setup.UI.Model
{
    /// <summary>
    /// A file offered in a list to be selected.
    /// </summary>
    public class FileListItem : ObservableObject
    {
        private bool _isSelected;

        public string Name { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                // Notifies on every set, even when the value is unchanged, so bound views always
                // refresh.
                RaisePropertyChanged(nameof(IsSelected));
            }
        }
    }
}
