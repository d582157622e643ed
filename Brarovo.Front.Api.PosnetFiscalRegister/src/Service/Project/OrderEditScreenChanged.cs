/*
 * Keeps the NIP button on the payment screen in step with the order being edited. An order with a
 * stored NIP gets the button enabled, and any other order gets it disabled. Nothing changes when
 * the KSeF setting is explicitly false.
 */
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.PosnetFiscalRegister.Extensions;
using Brarovo.Front.Api.PosnetFiscalRegister.Interfaces;
using Brarovo.Front.Api.PosnetFiscalRegister.Utilities;

namespace Brarovo.Front.Api.PosnetFiscalRegister.Service.Project
{
    internal sealed class OrderEditScreenChanged : IOrderEditScreenChanged
    {
        private INipManager _nipManager;
        private IButtonToPaymentScreen _buttonToPaymentScreen;
        private IPluginContextWrapper _pluginContext;
        private readonly IPluginCashRegisterSettings _pluginCashRegisterSettings;
        private readonly ILog _log;

        public OrderEditScreenChanged(
            INipManager nipManager,
            IButtonToPaymentScreen buttonToPaymentScreen,
            IPluginContextWrapper pluginContext,
            IPluginCashRegisterSettings pluginCashRegisterSettings)
        {
            _nipManager = nipManager;
            _buttonToPaymentScreen = buttonToPaymentScreen;
            _pluginContext = pluginContext;
            _pluginCashRegisterSettings = pluginCashRegisterSettings;
            // The log is read once here and reused for every call.
            _log = _pluginContext.Log;

        }
        public void Subscribe(IOrder order)
        {
            this._log.StartMethod();
            // If the setting object is null, null == false is false, so the check goes on as if
            // sending were on.
            if (_pluginCashRegisterSettings.SendNipDocumentToKsef?.Value == false)
            {
                this._log.FinishMethod("SendNipDocumentToKsef is false.");
                return;
            }

            // HaveNip is true only for a non-empty NIP cached under this order id. An order with
            // no SetNip call, or one cleared by CleanNip, disables the button.
            if (this._nipManager.HaveNip(order.Id))
            {
                this._buttonToPaymentScreen.SetEnabled(_pluginContext.Operation);
            }
            else
            {
                this._buttonToPaymentScreen.SetDisabled(_pluginContext.Operation);
            }

            this._log.FinishMethod();
        }
    }
}
