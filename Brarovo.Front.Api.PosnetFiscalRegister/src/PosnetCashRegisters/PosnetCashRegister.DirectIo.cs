/*
 * Handles direct I/O commands. After checking the command code and setting the cashier on the
 * printer, only EndNonFiscal does anything: it closes an open non-fiscal form. Any other code
 * returns an empty result without sending a command.
 */
using System;
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Device.Results;
using Brarovo.Front.Api.Data.Device.Tasks;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.UI;

namespace Brarovo.Front.Api.PosnetFiscalRegister.PosnetCashRegisters
{
   partial class PosnetCashRegister 
    {
        public DirectIoResult DirectIo(DirectIoTask task, IUser cashier, IViewManager viewManager)
        {
            // A null command code raises ArgumentException before the cashier is set.
            if(task.CommandCode == null)
            {
                throw new ArgumentException("task");
            }
            LogError("DirectIo command=" + task.CommandCode);
            
            var cashierInfo = GetCashierInfo(cashier.Name, cashier.Code);
            SetCashier(cashierInfo);

            if(task.CommandCode == "EndNonFiscal")
            {
                EndNonFiscal();
                return new DirectIoResult();
            }

            return new DirectIoResult();
        }
    }
}
