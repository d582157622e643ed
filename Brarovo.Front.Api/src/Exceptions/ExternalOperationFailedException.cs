using System;
using Brarovo.Front.Api.Attributes.JetBrains;

namespace Brarovo.Front.Api.Exceptions
{
    /// <summary>
    /// Represents the exception that is thrown when an external operation failed.
    /// </summary>
    [Serializable]
    public class ExternalOperationFailedException : FrontApiException
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ExternalOperationFailedException"/>.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        public ExternalOperationFailedException(string message)
            :base(message)
        {
        }

        /// <summary>
        /// Protected so that AgentOperationFailedException and ExternalOperationCallingException
        /// can chain their deserialization to it.
        /// </summary>
        protected ExternalOperationFailedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
