/*
 * Checks that the API's exception types keep their messages and their own properties after a
 * BinaryFormatter round trip, and how their constructors build the message. RoundTrip writes an
 * exception into memory and reads a new object back. Each assertion on its result therefore tests
 * the type's serialization support rather than the instance built in the test. A few checks use
 * the constructor directly to pin down message formatting alone.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Brarovo.Front.Api.Exceptions;
using Xunit;

namespace Brarovo.Front.Api.PosnetFiscalRegister.Tests
{
    /// <summary>
    /// The API's exceptions cross the host's process boundary serialized.
    /// </summary>
    public class ExceptionTests
    {
        /// <summary>
        /// The stream must be rewound before Deserialize, or reading would start at the end of what
        /// was just written. The cast back to T lets callers read the type's own properties.
        /// </summary>
        private static T RoundTrip<T>(T exception) where T : Exception
        {
            using (var stream = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(stream, exception);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }

        [Fact]
        public void DeviceExceptionKeepsTheDevicesErrorCode()
        {
            var withCode = RoundTrip(new DeviceException(4392974, "A part of some document is printed"));
            Assert.Equal(4392974L, withCode.InternalErrorCode);
            Assert.Equal("A part of some document is printed", withCode.Message);

            var withCause = new DeviceException(42, "paper out", new InvalidOperationException());
            // With a cause, the message gains a prefix carrying the code, while the two-argument
            // constructor above keeps the message as given.
            Assert.Equal("Device has thrown an error code 42: paper out", withCause.Message);
            // The format-string constructor sets no device code, so 0 must survive the round trip.
            Assert.Equal(0L, RoundTrip(new DeviceException("{0} failed", "start")).InternalErrorCode);
        }

        [Fact]
        public void ExceptionsKeepTheirOwnDataAcrossSerialization()
        {
            var entityId = Guid.NewGuid();
            // The message is built from the given type's name and the id; Version serves only as
            // some type with a short name.
            var notFound = RoundTrip(new EntityNotFoundException(entityId, typeof(Version)));
            Assert.Equal($"Version with id {entityId} not found.", notFound.Message);
            Assert.Equal(entityId, notFound.EntityId);

            // The enum member is spelled as the API declares it.
            var constraint = RoundTrip(new ConstraintViolationException(ConstraintViolationExceptionReason.ProductExludedFromMenu, "excluded"));
            Assert.Equal(ConstraintViolationExceptionReason.ProductExludedFromMenu, constraint.Reason);

            // Both codes must come back: a long HrCode and an int NCode.
            var agent = RoundTrip(new AgentOperationFailedException("agent failed", 0x80004005L, 7));
            Assert.Equal(0x80004005L, agent.HrCode);
            Assert.Equal(7, agent.NCode);

            var payment = RoundTrip(new PaymentActionFailedException("declined"));
            Assert.Equal("declined", payment.Message);
            // A payment failure made from a message alone carries no Reason, and that null must
            // also survive.
            Assert.Null(payment.Reason);
        }

        [Fact]
        public void EntityExceptionsKeepAPlainMessageWithBracesAsItIs()
        {
            var entityId = Guid.NewGuid();
            // The braces come back as written, so the message is never used as a format string.
            var modified = RoundTrip(new EntityModifiedException(entityId, "Order {12} was changed"));
            Assert.Equal("Order {12} was changed", modified.Message);
            Assert.Equal(entityId, modified.EntityId);

            // A lone "{" would be an invalid format string; these constructors keep it verbatim.
            Assert.Equal("{", new DuplicatedIdException(entityId, "{").Message);
            Assert.Equal("{", new CannotUseInactiveEntityException(entityId, "{").Message);
            Assert.Equal("{", new CannotCancelNotNewDeliveryException(entityId, "{").Message);
        }
    }
}
