/*
 * Carries a failure message with two numeric codes, HrCode and NCode, and keeps them through
 * runtime serialization. The public constructor passes the message to the base and stores the
 * codes. GetObjectData writes the codes under fixed keys, and the private serialization
 * constructor reads them back, so the key strings and the long and int types must match on both
 * sides.
 */
using System;
using Brarovo.Front.Api.Attributes.JetBrains;

namespace Brarovo.Front.Api.Exceptions
{
    [Serializable]
    [PublicAPI]
    public class AgentOperationFailedException : ExternalOperationFailedException
    {
        /// <param name="message">Сообщение об ошибке, полученое от МЧД</param>
        /// <param name="hrCode"><see cref="HrCode"/></param>
        /// <param name="nCode"><see cref="NCode"/></param>
        [PublicAPI]
        public AgentOperationFailedException(string message, long hrCode, int nCode) : base(message)
        {
            HrCode = hrCode;

            NCode = nCode;
        }


        private AgentOperationFailedException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            // The key and the long cast must match what GetObjectData adds. A renamed key fails
            // the lookup on deserialization.
            HrCode = (long) info.GetValue("HrCode", typeof(long));

            NCode = (int) info.GetValue("NCode", typeof(int));
        }


        /// <inheritdoc/>
        public override void GetObjectData(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            // The base call writes the message and the other inherited state, which the
            // serialization constructor restores through base(info, context).
            base.GetObjectData(info, context);

            info.AddValue("HrCode", HrCode);

            info.AddValue("NCode", NCode);
        }


        /// <summary>
        /// Системный HRESULT код ошибки.
        /// </summary>
        [PublicAPI]
        public long HrCode { get; }


        /// <summary>
        /// Код из нашей внутренней сисетмы ошибок.
        /// </summary>
        [PublicAPI]
        public int NCode { get; }
    }
}
