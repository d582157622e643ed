using System;

namespace Brarovo.Front.Api.Exceptions
{
    /// <summary>
    /// Represents the exception that is thrown when someone tries to use a entity-stub.
    /// </summary>
    [Serializable]
    public sealed class EntityStubUsingException : FrontApiException
    {
        /// <summary> Инициализирует новый экземпляр класса <see cref="EntityStubUsingException" />.</summary>
        /// <param name="message">Message that describes the error.</param>
        public EntityStubUsingException(string message)
            : base(message)
        { }

        /// <summary>
        /// Serialization constructor. No extra state is kept.
        /// </summary>
        private EntityStubUsingException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        { }
    }
}
