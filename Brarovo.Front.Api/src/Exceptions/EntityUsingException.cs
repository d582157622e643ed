using System;
using Brarovo.Front.Api.Attributes.JetBrains;

namespace Brarovo.Front.Api.Exceptions
{
    /// <summary>
    /// Represents the base class of exceptions that is thrown when someone tries to use an entity improperly.
    /// </summary>
    [Serializable]
    public class EntityUsingException : FrontApiException
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="EntityUsingException"/>.
        /// </summary>
        /// <param name="entityId">Id of the entity whose usage is attempted.</param>
        public EntityUsingException(Guid entityId)
        {
            // This overload leaves the message at the default Exception text.
            EntityId = entityId;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="EntityUsingException"/>.
        /// </summary>
        /// <param name="entityId">Id of the entity whose usage is attempted.</param>
        /// <param name="messageFormat">A message about the exception.</param>
        /// <param name="args"> </param>
        [StringFormatMethod("messageFormat")]
        public EntityUsingException(Guid entityId, string messageFormat, params object[] args) : base(string.Format(messageFormat, args))
        {
            // The message is formatted here, before the base call. A mismatch between format and
            // args throws FormatException before the exception is built. For example, ("{0} with
            // id {1} not found.", "Order", id) gives "Order with id … not found."
            EntityId = entityId;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="EntityUsingException"/> с сообщением об ошибке,
        /// определяющим внутреннее исключение с заданным сообщением об ошибке.
        /// </summary>
        /// <param name="entityId">Id of the entity whose usage is attempted.</param>
        /// <param name="message">Message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        public EntityUsingException(Guid entityId, String message, Exception innerException)
            : base(message, innerException)
        {
            // The message is used verbatim. No formatting happens here, so braces are safe.
            EntityId = entityId;
        }

        /// <summary>
        /// Protected so that every entity exception subclass can chain to it and get EntityId back.
        /// </summary>
        protected EntityUsingException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            // Must read the same "EntityId" key that GetObjectData writes.
            EntityId = (Guid)info.GetValue("EntityId", typeof(Guid));
        }

        /// <inheritdoc />
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // Base data is written first, then EntityId, which all derived entity exceptions
            // inherit.
            base.GetObjectData(info, context);

            // Subclasses that override GetObjectData must call this method, or EntityId is lost.
            info.AddValue("EntityId", EntityId);
        }

        /// <summary>
        /// Id of the entity whose usage is attempted.
        /// </summary>
        [PublicAPI]
        public Guid EntityId { get; }
    }
}
