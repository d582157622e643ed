/*
 * Keeps a NIP string per order id: set, read, check for presence, clear, and validate with an
 * error message.
 */
using System;

namespace Brarovo.Front.Api.PosnetFiscalRegister.Interfaces
{
    internal interface INipManager
    {
        void CleanNip(Guid orderId);

        string GetNip(Guid orderId);

        bool HaveNip(Guid orderId);

        bool IsNipValid(string nip, out string error);

        void SetNip(Guid orderId, string nip);
    }
}
