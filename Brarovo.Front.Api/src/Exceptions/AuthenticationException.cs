using System;
using Brarovo.Front.Api.Attributes.JetBrains;

namespace Brarovo.Front.Api.Exceptions
{
    /// <summary>
    /// Represents the exception that is thrown when authentication failed.
    /// </summary>
    [Serializable]
    [PublicAPI]
    public sealed class AuthenticationException : FrontApiException
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="AuthenticationException"/>.
        /// </summary>
        [PublicAPI]
        public AuthenticationException()
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="AuthenticationException"/>.
        /// </summary>
        /// <param name="message">A message about the exception.</param>
        [PublicAPI]
        public AuthenticationException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="AuthenticationException"/> с сообщением об ошибке,
        /// определяющим внутреннее исключение с заданным сообщением об ошибке.
        /// </summary>
        /// <param name="message">Message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        [PublicAPI]
        public AuthenticationException(string message, Exception innerException) 
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Needed for binary serialization. Private is enough because the class is sealed and the
        /// serializer finds the constructor by reflection.
        /// </summary>
        private AuthenticationException(System.Runtime.Serialization.SerializationInfo info, 
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
