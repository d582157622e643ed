using System;
using Brarovo.Front.Api.Attributes.JetBrains;

namespace Brarovo.Front.Api.Exceptions
{
    /// <summary>
    /// Represents the exception that is thrown when someone tries to find an entity that cannot be found.
    /// </summary>
    [Serializable]
    public sealed class EntityNotFoundException : EntityUsingException
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="EntityNotFoundException"/>.
        /// </summary>
        public EntityNotFoundException(Guid entityId, Type entityType) 
            : base(entityId, "{0} with id {1} not found.", entityType.Name, entityId)
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="EntityNotFoundException"/>.
        /// </summary>
        /// <param name="entityId">Id of the entity whose usage is attempted.</param>
        /// <param name="messageFormat">A message about the exception.</param>
        /// <param name="args"> </param>
        [StringFormatMethod("messageFormat")]
        public EntityNotFoundException(Guid entityId, string messageFormat, params object[] args)
            : base(entityId, messageFormat, args)
        {
        }

        /// <summary>
        /// Only base data, including EntityId, is restored.
        /// </summary>
        private EntityNotFoundException(System.Runtime.Serialization.SerializationInfo info, 
            System.Runtime.Serialization.StreamingContext context) 
            : base(info, context)
        {
        }
    }
}
