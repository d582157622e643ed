/*
 * Declares registering a NIP button, which returns a disposable handle, and switching it disabled
 * or enabled through an operation service.
 */
using System;

namespace Brarovo.Front.Api.PosnetFiscalRegister.Interfaces
{
    internal interface IButtonToPaymentScreen
    {
        IDisposable RegisterNipButton();
        void SetDisabled(IOperationService os);
        void SetEnabled(IOperationService os);
    }
}
