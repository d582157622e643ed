/*
 * Internal hooks around cash register operations: each of the seven Before methods (pay-in,
 * pay-out, cheque, Z report, X report, session opening, FFD 1.1 correction) has a matching After
 * method. The After methods receive a PostResult. The cheque and correction Before methods return
 * a BeforeDoChequeActionResult, while the other Before methods return nothing. IsPrimary is a
 * read-only flag on each processor.
 */
using Brarovo.Front.Api.Attributes.JetBrains;
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Device.Results;
using Brarovo.Front.Api.Data.Device.Tasks;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.UI;

namespace Brarovo.Front.Api.RemotingHelpers
{
	internal interface IRemotableChequeTaskProcessor
	{
		bool IsPrimary { get; }

		void BeforePayIn(ICashRegisterInfo device, decimal sumToPayIn, bool isCloseSession,
			[NotNull] IUser cashier, [NotNull] IViewManager viewManager);

		/// <summary>
		/// sumToPayOut is passed by ref, so an implementation can change the amount: if the caller
		/// passes 500 and the hook sets it to 300, the caller's variable holds 300 afterwards.
		/// </summary>
		void BeforePayOut(ICashRegisterInfo device, decimal availableSum, ref decimal sumToPayOut,
			bool isCloseSession, [NotNull] IUser cashier, [NotNull] IViewManager viewManager);

		[NotNull]
		BeforeDoChequeActionResult BeforeDoChequeAction(
			[NotNull] ChequeTask chequeTask,
			[NotNull] ICashRegisterInfo device,
			[NotNull] CashRegisterChequeExtensions chequeExtensions,
			[NotNull] IViewManager viewManager);

		void BeforeZReport(ICashRegisterInfo device, decimal cashRest, [NotNull] IUser authUser,
			[NotNull] IViewManager viewManager);

		void BeforeXReport(ICashRegisterInfo device, [NotNull] IUser authUser, [NotNull] IViewManager viewManager);

		[NotNull]
		BeforeDoChequeActionResult BeforeDoFfd11CorrectionOnPaymentOrderAction([NotNull] Ffd11CorrectionTask correctionTask,
			[NotNull] ICashRegisterInfo device,
			[NotNull] IViewManager viewManager);

		void BeforeOpenSession(ICashRegisterInfo device, [NotNull] IUser authUser, [NotNull] IViewManager viewManager);

		/// <summary>
		/// device is CanBeNull here and in the correction After hook, so these implementations must
		/// handle a null device; the other After hooks require one.
		/// </summary>
		void AfterDoChequeAction([NotNull] ChequeTask chequeTask, [NotNull] PostResult result, [CanBeNull] ICashRegisterInfo device,
			[NotNull] IOperationService operationService, [NotNull]IViewManager viewManager);

		void AfterZReport([NotNull] ICashRegisterInfo device, [NotNull] PostResult result, [NotNull] IUser authUser, [NotNull] IViewManager viewManager);

		void AfterXReport([NotNull] ICashRegisterInfo device, [NotNull] PostResult result, [NotNull] IViewManager viewManager);

		void AfterPayIn([NotNull] ICashRegisterInfo device, decimal sum, [NotNull] PostResult result, [NotNull] IViewManager viewManager);

		void AfterPayOut([NotNull] ICashRegisterInfo device, decimal sum, [NotNull] PostResult result, [NotNull] IViewManager viewManager);

		void AfterOpenSession([NotNull] ICashRegisterInfo device, [NotNull] PostResult result, [NotNull] IViewManager viewManager);

		void AfterDoFfd11CorrectionOnPaymentOrderAction([NotNull] Ffd11CorrectionTask correctionTask, [NotNull] PostResult result,
			[CanBeNull] ICashRegisterInfo device, [NotNull] IOperationService operationService, [NotNull] IViewManager viewManager);
	}
}
