using System;

namespace Brarovo.Front.Api.Exceptions
{
    /// <summary>
    /// Represents the exception that is thrown when someone try to use inactive entities.
    /// </summary>
    [Serializable]
    public sealed class CannotUseInactiveEntityException : EntityUsingException
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="CannotUseInactiveEntityException"/>.
        /// </summary>
        public CannotUseInactiveEntityException(Guid entityId, string message) : base(entityId, message, innerException: null)
        {
        }

        /// <summary>
        /// The entity id is restored by the base class. Nothing else is stored here.
        /// </summary>
        private CannotUseInactiveEntityException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
