using System.Collections.Generic;
using Brarovo.Front.Api.Data.View;

namespace Brarovo.Front.Api.UI
{
    /// <summary>
    /// Dialogs and popups on the host's screen.
    /// </summary>
    public interface IViewManager
    {
        /// <summary>
        /// Asks for a text on the on-screen keyboard.
        /// </summary>
        InputDialogResult ShowExtendedKeyboardDialog(string title, string initialText, bool enableCancel, int maxLength,
            bool isMultiline, bool capitalize, bool isPassword, bool enableBarcode, string hint, IEnumerable<string> suggestions);

        void ShowErrorPopup(string message);

        /// <summary>
        /// True when the cashier chose OK.
        /// </summary>
        bool ShowOkCancelPopup(string title, string message);
    }
}
