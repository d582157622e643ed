using System;
using Brarovo.Front.Api.Attributes.JetBrains;

namespace Brarovo.Front.Api.Exceptions
{
    /// <summary>
    /// Исключение, которое выбрасывается при ошибке перед проведением оплаты заказа.
    /// </summary>
    [Serializable]
    [PublicAPI]
    public sealed class BeforeProceedOrderPaymentOperationException : FrontApiException
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="BeforeProceedOrderPaymentOperationException"/>.
        /// </summary>
        [PublicAPI]
        public BeforeProceedOrderPaymentOperationException()
        {
        }


        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="BeforeProceedOrderPaymentOperationException"/>.
        /// </summary>
        /// <param name="message">A message about the exception.</param>
        [PublicAPI]
        public BeforeProceedOrderPaymentOperationException(string message)
            : base(message)
        {
        }


        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="BeforeProceedOrderPaymentOperationException"/> с сообщением об ошибке,
        /// определяющим внутреннее исключение с заданным сообщением об ошибке.
        /// </summary>
        /// <param name="message">Message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        [PublicAPI]
        public BeforeProceedOrderPaymentOperationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }


        /// <summary>
        /// Kept so the exception can cross serialization boundaries. It adds no state, so only base
        /// data is restored.
        /// </summary>
        private BeforeProceedOrderPaymentOperationException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
