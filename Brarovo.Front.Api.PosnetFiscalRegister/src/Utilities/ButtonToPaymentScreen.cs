/*
 * Adds a toggle button to the payment screen that attaches a NIP to the current order.
 * RegisterNipButton must run first because it stores the button id; SetEnabled and SetDisabled do
 * nothing while that id is Guid.Empty, which Dispose sets again. The _isPressed flag mirrors the
 * button's checked state and decides what a tap does: ask for and validate a NIP through
 * INipManager, or clear the stored one.
 */
using System;
using System.Windows;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.View;
using Brarovo.Front.Api.PosnetFiscalRegister.Extensions;
using Brarovo.Front.Api.PosnetFiscalRegister.Interfaces;
using Brarovo.Front.Api.PosnetFiscalRegister.Resources;
using Brarovo.Front.Api.UI;

namespace Brarovo.Front.Api.PosnetFiscalRegister.Utilities
{
    internal class ButtonToPaymentScreen : IDisposable, IButtonToPaymentScreen
    {
        private readonly IPluginContextWrapper _pluginContextWrapper;
        private readonly ILog _log;

        private const bool _defaultIsChecked = false; //здесь безопаснее
        private const bool _defaultIsEnabled = true;

        private readonly INipManager _nIPManager;
        /// <summary>
        /// One flag for the whole instance, not one per order id, while INipManager stores the NIP
        /// per order.
        /// </summary>
        private bool _isPressed;
        private Guid ButtonId { get; set; }
        private string _iconGeometry;

        public ButtonToPaymentScreen(INipManager nIPManager, IPluginContextWrapper pluginContextWrapper)
        {
            _pluginContextWrapper = pluginContextWrapper;
            _log = _pluginContextWrapper.Log;
            _nIPManager = nIPManager;
            // Path markup passed as the button icon in RegisterNipButton.
            _iconGeometry = "M78 120 L78 70 L90 70 L110 105 L110 70 L122 70 L122 120 L110 120 L90 85 L90 120 Z\r\n\r\nM132 120 L132 70 L142 70 L142 120 Z\r\n\r\nM160 120 L160 70 L185 70 Q200 70 200 85 Q200 100 185 100 L172 100 L172 120 Z\r\nM172 88 L184 88 Q190 88 190 85 Q190 82 184 82 L172 82 Z";
        }

        public IDisposable RegisterNipButton()
        {
            _log.StartMethod();

            // The callback tuple supplies the order, operation service and view manager for each
            // tap. The returned disposable goes to the caller; this class's Dispose only clears
            // ButtonId.
            var (buttonId, disposable) = _pluginContextWrapper.Operation.AddButtonToPaymentScreen(
                                                                                                PosnetResources.NIPDocument,
                                                                                                _defaultIsChecked,
                                                                                                _defaultIsEnabled,
                                                                                                x => ProcessNipButtonCallback(x.Item1, x.Item2, x.Item3),
                                                                                                _iconGeometry);

            ButtonId = buttonId;

            _log.FinishMethod();

            return disposable;
        }

        public void SetDisabled(IOperationService os)
        {
            _log.StartMethod();

            // True before RegisterNipButton or after Dispose, so no update is sent for an unknown
            // id.
            if (ButtonId == Guid.Empty)
            {
                _log.FinishMethod($"{nameof(ButtonId)} == Guid.Empty");
                return;
            }

            // The flag changes together with the checked state, so the next tap takes the matching
            // branch in ProcessNipButtonCallback.
            _isPressed = false;
            os.UpdatePaymentScreenButtonState(ButtonId, isChecked:_isPressed);

            _log.FinishMethod();
        }

        public void SetEnabled(IOperationService os)
        {
            _log.StartMethod();

            if (ButtonId == Guid.Empty)
            {
                _log.FinishMethod($"{nameof(ButtonId)} == Guid.Empty");
                return;
            }

            _isPressed = true;
            os.UpdatePaymentScreenButtonState(ButtonId,isChecked: _isPressed);

            _log.FinishMethod();
        }

        /// <summary>
        /// A tap while checked clears the stored NIP and unchecks the button, so the next tap asks
        /// for a NIP again.
        /// </summary>
        private void ProcessNipButtonCallback(IOrder order, IOperationService os, IViewManager vm)
        {
            _log.StartMethod();

            if (_isPressed)
            {
                _nIPManager.CleanNip(order.Id);
                SetDisabled(os);
                _log.FinishMethod();
                return;
            }

            var stringInput = (StringInputDialogResult)vm.ShowExtendedKeyboardDialog(PosnetResources.EnterNIP, "",
                            true, Int32.MaxValue, false, false, false, true, null, null);

            // A cancelled dialog gives null, and the cast lets null through. The button stays
            // unchecked and no NIP is stored.
            if (stringInput == null)
            {
                _log.FinishMethod("Client enter cancel.");
                return;
            }
            _log.DebugInfo("nip is", stringInput.Result);

            string messageIsNotValid;
            // On an invalid NIP, the text from IsNipValid is shown and the button stays unchecked.
            if(!_nIPManager.IsNipValid(stringInput.Result, out messageIsNotValid))
            {
                vm.ShowErrorPopup(messageIsNotValid);
                _log.FinishMethod("IsNipValid false.");
                return;
            }

            // Reached only after validation passes. The button is checked first, then the NIP is
            // stored for this order.
            SetEnabled(os);

            _nIPManager.SetNip(order.Id, stringInput.Result);
            _log.FinishMethod();
        }

        public void Dispose()
        {
            _log.StartMethod();

            // Only the id is cleared, so later SetEnabled and SetDisabled calls return early.
            ButtonId = Guid.Empty;

            _log.FinishMethod();
        }
    }
}
