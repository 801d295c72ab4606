using System.Windows.Controls;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Interfaces;
using JaltaVan.Mix2WinNext.Common.Shared;

namespace JaltaVan.Mix2WinNext.UI.Shared.Controls
{
    /// <summary>
    /// Collects digit keys typed or sent by a keyboard-wedge scanner. A valid EAN is broadcast as
    /// an EanScannerCommand.
    /// </summary>
    public class ScanUserControl : UserControl
    {
        private string _search = string.Empty;

        public ScanUserControl()
        {
            // Note: Preview Events don't work well with FocusManager, PreviewKeyDown and PreviewKeyUp are not always raised when focus is on a control in te view
        }

        /// <summary>
        /// Uses key-up because preview key events are not reliably raised here (see the constructor
        /// note).
        /// </summary>
        protected override void OnKeyUp(System.Windows.Input.KeyEventArgs e)
        {
            // From the Enum list of WPF Key (https://msdn.microsoft.com/en-us/library/system.windows.input.key%28v=vs.110%29.aspx) the number keys go
            // from 34 (KEY.d0) to 43 (Key.d9) 
            if ((int)e.Key >= 34 && (int)e.Key <= 43)
            {
                // Maps Key.D0..Key.D9 to the digits 0..9. The keypad keys fall outside this range
                // and reset the buffer.
                var number = (int)e.Key - 34;
                Search += number;
            }
            else
            {
                // Any non-digit key, including Enter, discards the digits collected so far.
                Search = string.Empty;
            }

            base.OnKeyUp(e);
        }

        private string Search
        {
            get { return _search; }
            set
            {
                _search = value;
                if (EanBarCode.IsValid(_search))
                {
                    var messageService = IoC.Get<IMessengerService>();
                    // The accumulated digits are read before the buffer is cleared.
                    messageService.BeginSend(new EanScannerCommand { Barcode = Search });
                    // Clearing goes back through this setter, so the cleared value is validated
                    // again.
                    Search = "";
                }
            }
        }
    }
}
