using System;
using Brarovo.Front.Api.Attributes.JetBrains;

namespace Brarovo.Front.Api.Exceptions
{
    /// <summary>
    /// Represents the exception that is thrown when the user cancels a payment operation.
    /// </summary>
    [Serializable]
    [PublicAPI]
    public sealed class PaymentActionCancelledException : FrontApiException
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="PaymentActionCancelledException"/>.
        /// </summary>
        [PublicAPI]
        public PaymentActionCancelledException()
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="PaymentActionCancelledException"/>.
        /// </summary>
        /// <param name="keepInOrder">
        /// <see langword="true"/>, если payment нельзя удалять из чека.
        /// Это флаг необходим для некоторых платежных систем, для которых отмена операции означает необходимость
        /// сделать специальный запрос по API для возврата средств. В данном сценарии платежные системы требуют, чтобы
        /// отменяемый платеж был подвязан к чеку, чтобы иметь возможность однозначно связать запросы на отмену с
        /// чеками и суммами платежей
        /// </param>
        [PublicAPI]
        public PaymentActionCancelledException(bool keepInOrder = false)
        {
            // The default of false means the cancelled payment may be removed from the order.
            KeepInOrder = keepInOrder;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="PaymentActionCancelledException"/>.
        /// </summary>
        /// <param name="message">Message that describes the error.</param>
        /// <param name="keepInOrder">
        /// <see langword="true"/>, если payment нельзя удалять из чека.
        /// Это флаг необходим для некоторых платежных систем, для которых отмена операции означает необходимость
        /// сделать специальный запрос по API для возврата средств. В данном сценарии платежные системы требуют, чтобы
        /// отменяемый платеж был подвязан к чеку, чтобы иметь возможность однозначно связать запросы на отмену с
        /// чеками и суммами платежей
        /// </param>
        [PublicAPI]
        public PaymentActionCancelledException(string message, bool keepInOrder = false)
            :base(message)
        {
            // The flag must round-trip, so GetObjectData writes it even though the property is
            // internal.
            KeepInOrder = keepInOrder;
        }

        /// <summary>
        /// KeepInOrder must be restored here. If it were lost, a deserialized exception would
        /// report false and allow the payment to be removed.
        /// </summary>
        private PaymentActionCancelledException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            // Reads the bool written under "KeepInOrder".
            KeepInOrder = (bool)info.GetValue("KeepInOrder", typeof(bool));
        }

        /// <inheritdoc/>
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // Base data first, then the flag.
            base.GetObjectData(info, context);

            // Key "KeepInOrder" is shared with the deserialization constructor.
            info.AddValue("KeepInOrder", KeepInOrder);
        }

        /// <summary>
        /// <see langword="true"/>, если payment нельзя удалять из чека.
        /// Это флаг необходим для некоторых платежных систем, для которых отмена операции означает необходимость
        /// сделать специальный запрос по API для возврата средств. В данном сценарии платежные системы требуют, чтобы
        /// отменяемый платеж был подвязан к чеку, чтобы иметь возможность однозначно связать запросы на отмену с
        /// чеками и суммами платежей
        /// </summary>
        [PublicAPI]
        internal bool KeepInOrder { get; }
    }
}
