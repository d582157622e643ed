using System;
using Brarovo.Front.Api.Attributes.JetBrains;

namespace Brarovo.Front.Api.Exceptions
{
    /// <summary>
    /// Represents the exception that is thrown when some source tries to create entity with non-unique Id. This could
    /// happen when some data source generates itells ids in some non-unique way.
    /// </summary>
    [Serializable]
    public sealed class DuplicatedIdException : EntityUsingException
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DuplicatedIdException"/>.
        /// </summary>
        public DuplicatedIdException(Guid entityId)
            : base(entityId, "Not unique Id - '{0}'.", entityId)
        {
        }


        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DuplicatedIdException"/>.
        /// </summary>
        /// <param name="entityId">Id of the entity whose usage is attempted.</param>
        /// <param name="message">A message about the exception.</param>
        [PublicAPI]
        public DuplicatedIdException(Guid entityId, string message)
            : base(entityId, message, innerException: null)
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DuplicatedIdException"/> с сообщением об ошибке,
        /// определяющим внутреннее исключение с заданным сообщением об ошибке.
        /// </summary>
        /// <param name="entityId">Id of the entity whose usage is attempted.</param>
        /// <param name="message">Message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        [PublicAPI]
        public DuplicatedIdException(Guid entityId, string message, Exception innerException) : base(entityId, message, innerException)
        {
        }

        /// <summary>
        /// EntityId is restored by EntityUsingException. The message already contains the
        /// duplicated id.
        /// </summary>
        private DuplicatedIdException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
