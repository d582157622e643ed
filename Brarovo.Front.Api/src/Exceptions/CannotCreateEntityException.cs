using System;
using Brarovo.Front.Api.Attributes.JetBrains;

namespace Brarovo.Front.Api.Exceptions
{
    /// <summary>
    /// Represents a error that occurs when some source tries to create entity via Front API methods get-or-create, but
    /// entity with such properties cannot be created (e.g. because entity is unknown, and it cannot be added to
    /// Front.Api in require state).
    /// </summary>
    [Serializable]
    [PublicAPI]
    public class CannotCreateEntityException : FrontApiException
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="CannotCreateEntityException"/>.
        /// </summary>
        [PublicAPI]
        public CannotCreateEntityException()
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="CannotCreateEntityException"/>.
        /// </summary>
        /// <param name="message">A message about the exception.</param>
        [PublicAPI]
        public CannotCreateEntityException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="CannotCreateEntityException"/> с сообщением об ошибке,
        /// определяющим внутреннее исключение с заданным сообщением об ошибке.
        /// </summary>
        /// <param name="message">Message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        [PublicAPI]
        public CannotCreateEntityException(string message, Exception innerException) 
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Kept for serialization. Only base exception data is restored.
        /// </summary>
        private CannotCreateEntityException(System.Runtime.Serialization.SerializationInfo info, 
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
