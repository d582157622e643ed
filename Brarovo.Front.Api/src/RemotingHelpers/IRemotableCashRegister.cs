/*
 * Internal cash register contract extending IDevice. It covers fiscal cheques and bills, X and Z
 * reports, session opening, pay-in and pay-out, the drawer, the customer display, direct I/O,
 * marking and fiscal tag queries, settings autosearch and configuration, and corrections. Most
 * operations take a task object describing the request, often with the cashier and view manager,
 * and return a result object annotated as never null.
 */
using System;
using Brarovo.Front.Api.Attributes.JetBrains;
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Device.Results;
using Brarovo.Front.Api.Data.Device.Settings;
using Brarovo.Front.Api.Data.Device.Tasks;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Devices;
using Brarovo.Front.Api.UI;

// ReSharper disable IdentifierTypo

namespace Brarovo.Front.Api.RemotingHelpers
{
	internal interface IRemotableCashRegister : IDevice
	{
		[NotNull]
		CashRegisterResult DoCheque(ChequeTask chequeTask, IViewManager viewManager, IOperationDataContext context, IOperationService operationService);

		[NotNull]
		CashRegisterResult GetCashRegisterData();

		[NotNull]
		CashRegisterResult DoZReport(ICafeSession cafeSession, ZReportTask task, IUser cashier, IViewManager viewManager);

		/// <summary>
		/// Returns CashRegisterStatus rather than CashRegisterResult, and its task must not be
		/// null.
		/// </summary>
		[NotNull]
		CashRegisterStatus GetCashRegisterStatus([NotNull] GetCashRegisterStatusTask task);

		[NotNull]
		CashRegisterResult DoXReport(XReportTask task, IUser cashier, IViewManager viewManager);

		[NotNull]
		CashRegisterResult PrintText([NotNull] PrintTextTask task, [NotNull] IUser cashier, [NotNull] IViewManager viewManager);

		[NotNull]
		CashRegisterResult DoOpenSession(OpenSessionTask task, IUser cashier, IViewManager viewManager);

		[NotNull]
		CashRegisterResult DoPayIn(PayInTask task, IUser cashier, IViewManager viewManager);

		[NotNull]
		CashRegisterResult DoPayOut(PayOutTask task, IUser cashier, IViewManager viewManager);

		void OpenDrawer(IUser cashier, [NotNull] IViewManager viewManager);

		bool IsDrawerOpened();

		[NotNull]
		QueryInfoResult GetQueryInfo();

		[NotNull]
		DirectIoResult DirectIo([NotNull] DirectIoTask task, IUser cashier, IViewManager viewManager);

		[NotNull]
		CashRegisterResult DoBillCheque([NotNull] BillTask billTask, IViewManager viewManager);

		/// <summary>
		/// Takes the idle delay as a TimeSpan, for example TimeSpan.FromSeconds(30), instead of a
		/// task object.
		/// </summary>
		void CustomerDisplayIdle(TimeSpan timeToIdle);

		void CustomerDisplayText(CustomerDisplayTextTask task);

		[NotNull]
		CashRegisterDriverParameters GetCashRegisterDriverParameters();

		[NotNull]
		CheckFfd12MarkingResult CheckFfd12Marking(CheckFfd12MarkingTask task, IUser cashier);

		[NotNull]
		FiscalTagsResult GetDocumentFiscalTags(GetFiscalTagsTask task, IUser cashier);

		[NotNull]
		AutosearchDeviceSettingsResult SearchSettings(AutosearchDeviceSettingsTask task);

		[NotNull]
		ConfigureDeviceSettingsResult ConfigureSettings(ConfigureDeviceSettingsTask task);

		/// <summary>
		/// Returns nothing, unlike DoFfd11Correction, whose CashRegisterResult carries no NotNull
		/// annotation.
		/// </summary>
		void DoFfd10Correction(Ffd10CorrectionTask task, IUser cashier, IViewManager viewManager);

		CashRegisterResult DoFfd11Correction(Ffd11CorrectionTask task, IUser cashier, IViewManager viewManager);

		bool IsFfdInterfaceSuppored();

		bool IsAutoSearchCashRegister();
	}
}
