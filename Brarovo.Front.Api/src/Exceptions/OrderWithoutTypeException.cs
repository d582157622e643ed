using System;
using Brarovo.Front.Api.Attributes.JetBrains;

namespace Brarovo.Front.Api.Exceptions
{
    /// <summary>
    /// Represents the exception that is thrown when someone tries to change an order without its type.
    /// </summary>
    [Serializable]
    [PublicAPI]
    public sealed class OrderWithoutTypeException : EntityUsingException
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="OrderWithoutTypeException"/>.
        /// </summary>
        /// <param name="entityId">Id of the entity whose usage is attempted.</param>
        [PublicAPI]
        public OrderWithoutTypeException(Guid entityId)
            : base(entityId)
        { }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="OrderWithoutTypeException"/> с сообщением об ошибке,
        /// определяющим внутреннее исключение с заданным сообщением об ошибке.
        /// </summary>
        /// <param name="entityId">Id of the entity whose usage is attempted.</param>
        /// <param name="messageFormat">A message about the exception.</param>
        /// <param name="args"> </param>
        [PublicAPI]
        public OrderWithoutTypeException(Guid entityId, string messageFormat, params object[] args)
            : base(entityId, messageFormat, args)
        { }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="OrderWithoutTypeException"/> с сообщением об ошибке,
        /// определяющим внутреннее исключение с заданным сообщением об ошибке.
        /// </summary>
        /// <param name="entityId">Id of the entity whose usage is attempted.</param>
        /// <param name="message">Message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        [PublicAPI]
        public OrderWithoutTypeException(Guid entityId, string message, Exception innerException) : base(entityId, message, innerException)
        { }

        /// <summary>
        /// EntityId is restored through EntityUsingException.
        /// </summary>
        private OrderWithoutTypeException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        { }
    }
}
