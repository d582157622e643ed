/*
 * Declares the calls a fiscal register device offers on top of IDevice. The cheque, bill, text,
 * session, pay-in, pay-out, X and Z report calls and GetCashRegisterData all return a
 * CashRegisterResult, while status, driver parameters and query info each have their own result
 * type. Most operations take the acting cashier and an IViewManager; the sale cheque instead takes
 * an operation data context and an operation service. The drawer, customer display, direct IO and
 * marking check each have calls of their own.
 */
using System;
using Brarovo.Front.Api.Data.Device.Results;
using Brarovo.Front.Api.Data.Device.Settings;
using Brarovo.Front.Api.Data.Device.Tasks;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.UI;

namespace Brarovo.Front.Api.Devices
{
    /// <summary>
    /// A fiscal register: the host calls it for every cashier operation that prints.
    /// </summary>
    public interface ICashRegister : IDevice
    {
        CashRegisterResult DoCheque(ChequeTask chequeTask, IViewManager viewManager, IOperationDataContext context, IOperationService operationService);

        CashRegisterResult DoBillCheque(BillTask billTask, IViewManager viewManager);

        CashRegisterResult PrintText(PrintTextTask task, IUser cashier, IViewManager viewManager);

        CashRegisterResult DoOpenSession(OpenSessionTask task, IUser cashier, IViewManager viewManager);

        CashRegisterResult DoPayIn(PayInTask task, IUser cashier, IViewManager viewManager);

        CashRegisterResult DoPayOut(PayOutTask task, IUser cashier, IViewManager viewManager);

        CashRegisterResult DoXReport(XReportTask task, IUser cashier, IViewManager viewManager);

        /// <summary>
        /// Only the Z report also receives the cafe session.
        /// </summary>
        CashRegisterResult DoZReport(ICafeSession cafeSession, ZReportTask task, IUser cashier, IViewManager viewManager);

        CashRegisterResult GetCashRegisterData();

        CashRegisterStatus GetCashRegisterStatus(GetCashRegisterStatusTask cashRegisterStatusTask);

        CashRegisterDriverParameters GetCashRegisterDriverParameters();

        QueryInfoResult GetQueryInfo();

        void OpenDrawer(IUser cashier, IViewManager viewManager);

        bool IsDrawerOpened();

        void CustomerDisplayText(CustomerDisplayTextTask task);

        void CustomerDisplayIdle(TimeSpan timeToIdle);

        DirectIoResult DirectIo(DirectIoTask task, IUser cashier, IViewManager viewManager);

        CheckFfd12MarkingResult CheckFfd12Marking(CheckFfd12MarkingTask task);
    }
}
