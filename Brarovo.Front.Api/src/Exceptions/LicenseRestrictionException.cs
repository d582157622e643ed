using System;
using Brarovo.Front.Api.Attributes.JetBrains;

namespace Brarovo.Front.Api.Exceptions
{
    /// <summary>
    /// Represents the exception that is thrown when license does not support executed operation for the current point
    /// in time (e.g. because of limitations on number of means of payment).
    /// </summary>
    [Serializable]
    [PublicAPI]
    public sealed class LicenseRestrictionException : FrontApiException
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="LicenseRestrictionException"/>.
        /// </summary>
        [PublicAPI]
        public LicenseRestrictionException()
        {            
        }
        
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="LicenseRestrictionException"/>.
        /// </summary>
        /// <param name="message">Message that describes the error.</param>
        [PublicAPI]
        public LicenseRestrictionException(string message)
            :base(message)
        {            
        }        

        /// <summary>
        /// Serialization constructor. The type carries no fields beyond the message.
        /// </summary>
        private LicenseRestrictionException(System.Runtime.Serialization.SerializationInfo info, 
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {

        }
    }
}
