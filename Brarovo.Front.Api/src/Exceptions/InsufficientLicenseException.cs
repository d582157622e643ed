using System;
using Brarovo.Front.Api.Attributes.JetBrains;

namespace Brarovo.Front.Api.Exceptions
{
    /// <summary>
    /// Represents the exception that is thrown when license does not support executed operation.
    /// </summary>
    [Serializable]
    [PublicAPI]
    public sealed class InsufficientLicenseException : FrontApiException
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="InsufficientLicenseException"/>.
        /// </summary>
        [PublicAPI]
        public InsufficientLicenseException()
        {            
        }
        
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="InsufficientLicenseException"/>.
        /// </summary>
        /// <param name="message">Message that describes the error.</param>
        [PublicAPI]
        public InsufficientLicenseException(string message)
            :base(message)
        {            
        }
        
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="InsufficientLicenseException"/>.
        /// </summary>
        /// <param name="messageFormat">Message that describes the error.</param>
        /// <param name="args"> </param>
        [PublicAPI]
        [StringFormatMethod("messageFormat")]
        public InsufficientLicenseException(string messageFormat, params object[] args) : base(messageFormat, args)
        {            
        }

        /// <summary>
        /// Only base data is restored.
        /// </summary>
        private InsufficientLicenseException(System.Runtime.Serialization.SerializationInfo info, 
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
