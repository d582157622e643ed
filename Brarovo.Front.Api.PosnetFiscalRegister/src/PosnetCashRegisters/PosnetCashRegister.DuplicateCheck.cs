/*
 * Detects whether a cheque already reached the register on an earlier attempt of the same
 * operation. On the first attempt no state is stored yet, so the current total income sum is
 * serialized into the operation's custom data. On a retry, the stored sum is compared with the
 * current one against the difference the task should cause. A match makes DoCheque skip printing.
 */
using System.Linq;
using Brarovo.Front.Api.Data.Device.Tasks;
using Brarovo.Front.Api.Devices;
using Brarovo.Front.Api.PosnetFiscalRegister.Models;

namespace Brarovo.Front.Api.PosnetFiscalRegister.PosnetCashRegisters
{
	partial class PosnetCashRegister
	{
		private bool IsChequeOperationSuccessful(ChequeTask chequeTask, IOperationDataContext operationDataContext)
		{
			VerifierState stateBefore = GetStateBefore(operationDataContext);
			VerifierState currentState = GetCurrentState();

			// Custom data is written only when it is empty, so later retries compare against the
			// first attempt's totals.
			if(stateBefore != null)
			{
				if(IsChequeOperationSuccessful(chequeTask, stateBefore, currentState))
				{
					LogInfo($"Checking success for operation {chequeTask.Id}, previous operation attempt successful.");
					return true;
				}

				LogInfo($"Checking success for operation {chequeTask.Id}, previous operation attempt unsuccessful, continuing.");
			}
			else
			{
				LogInfo($"stateBefore == null, setting customData for operation {chequeTask.Id}");
				operationDataContext.SetCustomData(VerifierState.SerializeState(currentState));
			}

			return false;
		}

		private bool IsChequeOperationSuccessful(ChequeTask chequeTask, VerifierState stateBefore, VerifierState currentState)
		{
			// The expected change is cash plus the card sums, negated for refunds. A sale paid
			// with 30 in cash and 20 by card expects +50, and a refund of the same expects -50.
			decimal expectedCashSumDiff = chequeTask.CashPayment;
			decimal expectedTotalIncomeSumDiff = chequeTask.CashPayment + chequeTask.CardPayments.Sum(item => item.Sum);
			if(chequeTask.IsRefund)
			{
				expectedCashSumDiff = -expectedCashSumDiff;
				expectedTotalIncomeSumDiff = -expectedTotalIncomeSumDiff;
			}

			return IsChequeOperationSuccessful(stateBefore, currentState, expectedCashSumDiff, expectedTotalIncomeSumDiff);
		}

		private bool IsChequeOperationSuccessful(VerifierState stateBefore, VerifierState currentState, decimal expectedCashSumDiff, decimal expectedTotalIncomeSumDiff)
		{
			//Note: different fiscal registers return stateBefore.CashSum under different condition, so only TotalIncomeSum is checked
			if(((currentState.TotalIncomeSum - stateBefore.TotalIncomeSum) == expectedTotalIncomeSumDiff ) || 
			   (currentState.TotalIncomeSum == null || stateBefore.TotalIncomeSum == null))
			{
				// Both an exact match and a null total on either side return true. For example,
				// 1000 before and 1050 now, with 50 expected, is a match.
				LogWarn($"Total income sum deviation: expected diff: {expectedTotalIncomeSumDiff}, but actual diff is: {currentState.TotalIncomeSum - stateBefore.TotalIncomeSum}");
				return true;
			}

			return false;
		}

		private VerifierState GetCurrentState()
		{
			var totalIncomeSum = GetTotalIncomeSum();

			// Only the total income sum is captured here. CashSum stays unset.
			return new VerifierState { TotalIncomeSum = totalIncomeSum};
		}

		private static VerifierState GetStateBefore(IOperationDataContext operationDataContext)
		{
			// Empty custom data means this is the first attempt for the operation.
			if(string.IsNullOrEmpty(operationDataContext.GetCustomData()))
			{
				return null;
			}

			return VerifierState.DeserializeState(operationDataContext.GetCustomData());
		}
	}
}
