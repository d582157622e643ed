using Brarovo.Front.Api.Attributes.JetBrains;
using Brarovo.Front.Api.Data.Payments;

namespace Brarovo.Front.Api.OperationContexts
{
	/// <summary>
	/// Контекст операции перехода на экран оплаты
	/// </summary>
	[PublicAPI]
	public interface INavigatingToPaymentScreenOperationContext
	{
		/// <summary>
		/// Информация о чеке при оплате в кафе
		/// </summary>
		[CanBeNull]
		ChequeAdditionalInfo ChequeAdditionalInfo { get; set; }
	}
}
