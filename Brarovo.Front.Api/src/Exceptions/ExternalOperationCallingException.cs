using System;
using Brarovo.Front.Api.Attributes.JetBrains;

namespace Brarovo.Front.Api.Exceptions
{
    /// <summary>
    /// Represents the exception that is thrown when an <see cref="ExternalOperationCallingExceptionReason"/> occurs.
    /// </summary>
    [Serializable]
    public sealed class ExternalOperationCallingException : ExternalOperationFailedException
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ExternalOperationCallingException"/> с сообщением об ошибке,
        /// определяющим причину ошибки и заданным сообщением об ошибке.
        /// </summary>
        /// <param name="reason"><see cref="ExternalOperationCallingExceptionReason"/> of this exception..</param>
        /// <param name="message">Message that describes the error.</param>
        [PublicAPI]
        public ExternalOperationCallingException(ExternalOperationCallingExceptionReason reason, string message)
            :base(message)
        {
            // Reason is non-nullable here, so every instance carries an explicit reason value.
            Reason = reason;
        }

        /// <summary>
        /// Restores the reason written under "Reason". The HRESULT-style codes of sibling types are
        /// not involved.
        /// </summary>
        private ExternalOperationCallingException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            // Cast from the boxed enum written by AddValue.
            Reason = (ExternalOperationCallingExceptionReason)info.GetValue("Reason", typeof(ExternalOperationCallingExceptionReason));
        }

        /// <inheritdoc/>
        public override void GetObjectData(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            // Base data first, then Reason.
            base.GetObjectData(info, context);

            // Stored as the boxed enum and read back with the same type.
            info.AddValue("Reason", Reason);
        }

        /// <summary>
        ///  <see cref="ExternalOperationCallingExceptionReason"/>
        /// </summary>
        [PublicAPI]
        public ExternalOperationCallingExceptionReason Reason { get; }
    }
}
