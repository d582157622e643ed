using System;
using Brarovo.Front.Api.Attributes.JetBrains;

namespace Brarovo.Front.Api.Exceptions
{
    /// <summary>
    /// Представляет исключение, возникающее при ошибках внутри кода расширения.
    /// </summary>
    [Serializable]
    [PublicAPI]
    public sealed class PaymentActionFailedException : FrontApiException
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="PaymentActionFailedException"/>.
        /// </summary>
        [PublicAPI]
        public PaymentActionFailedException()
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="PaymentActionFailedException"/>.
        /// </summary>
        /// <param name="keepInOrder">
        /// <see langword="true"/>, если payment нельзя удалять из чека.
        /// Это флаг необходим для некоторых платежных систем, для которых отмена операции означает необходимость
        /// сделать специальный запрос по API для возврата средств. В данном сценарии платежные системы требуют, чтобы
        /// отменяемый платеж был подвязан к чеку, чтобы иметь возможность однозначно связать запросы на отмену с
        /// чеками и суммами платежей
        /// </param>
        [PublicAPI]
        public PaymentActionFailedException(bool keepInOrder = false)
        {
            // Reason and Details stay null on this path. Only the internal overload sets them.
            KeepInOrder = keepInOrder;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="PaymentActionFailedException"/>.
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
        public PaymentActionFailedException(string message, bool keepInOrder = false)
            :base(message)
        {
            // Reason and Details stay null here as well.
            KeepInOrder = keepInOrder;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="PaymentActionFailedException"/>.
        /// </summary>
        /// <param name="message">Message that describes the error.</param>
        /// <param name="reason"><see cref="PaymentActionFailedExceptionReason"/> of the exception.</param>
        /// <param name="details">Details for logging information.</param>
        [PublicAPI]
        internal PaymentActionFailedException(string message, PaymentActionFailedExceptionReason? reason, string details) 
            : base(message)
        {
            // This internal overload does not set KeepInOrder, so it stays false and the payment
            // may be removed.
            Reason = reason;
            // Details are for the log and are kept apart from the user-facing message.
            Details = details;
        }

        /// <summary>
        /// All three entries are always written by GetObjectData, so each GetValue call finds its
        /// key.
        /// </summary>
        private PaymentActionFailedException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            // Read as a nullable enum, so a missing reason round-trips as null.
            Reason = (PaymentActionFailedExceptionReason?)info.GetValue("Reason", typeof(PaymentActionFailedExceptionReason?));
            Details = (string)info.GetValue("Details", typeof(string));
            // The flag is restored last. The key order needs to match only by name, not by
            // position.
            KeepInOrder = (bool)info.GetValue("KeepInOrder", typeof(bool));
        }

        /// <inheritdoc/>
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // Base data first, then Reason, Details and KeepInOrder.
            base.GetObjectData(info, context);

            info.AddValue("Reason", Reason);
            info.AddValue("Details", Details);
            // The internal flag is written too, so a deserialized exception keeps the same
            // keep-in-order behaviour.
            info.AddValue("KeepInOrder", KeepInOrder);
        }

        /// <summary>
        /// <see cref="PaymentActionFailedExceptionReason"/> ошибки.
        /// </summary>
        [PublicAPI, CanBeNull]
        public PaymentActionFailedExceptionReason? Reason { get; }

        /// <summary>
        /// Детали для сообщения в лог.
        /// </summary>
        [PublicAPI, CanBeNull]
        public string Details { get; }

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
