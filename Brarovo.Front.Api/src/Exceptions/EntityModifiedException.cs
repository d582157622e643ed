using System;
using System.Runtime.Serialization;
using Brarovo.Front.Api.Attributes.JetBrains;
using Brarovo.Front.Api.Data.Common;

namespace Brarovo.Front.Api.Exceptions
{
    /// <summary>
    /// Represents the exception that is thrown when entity with an "optimistic offline locking" was updated
    /// before consumer start performing actions on it.
    /// </summary>
    [Serializable]
    public sealed class EntityModifiedException : EntityUsingException
    {
        /// <summary>
        /// Arguments: entity type name, expected revision, actual version. For example: "Versioned
        /// entity X.Order was modified before actions execution. Expected version: 3, actual
        /// version: 4."
        /// </summary>
        private const string ErrorMessageFormat =
            "Versioned entity {0} was modified before actions execution. Expected version: {1}, actual version: {2}.";

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="EntityModifiedException"/>.
        /// </summary>
        public EntityModifiedException([NotNull] IVersionedEntity modifiedEntity, Int32 actualVersion)
            : base(
                modifiedEntity.Id,
                string.Format(
                    ErrorMessageFormat, 
                    modifiedEntity.GetType().FullName, 
                    modifiedEntity.Revision, 
                    actualVersion))
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="EntityModifiedException"/>.
        /// </summary>
        /// <param name="entityId">Id of the entity whose usage is attempted.</param>
        /// <param name="message">A message about the exception.</param>
        public EntityModifiedException(Guid entityId, String message) 
            : base(entityId, message, innerException: null)
        {
        }

        /// <summary>
        /// EntityId comes back through the base class. The version details survive only inside the
        /// message.
        /// </summary>
        private EntityModifiedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
