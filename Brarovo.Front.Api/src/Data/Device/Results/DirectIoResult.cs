/*
 * Sealed result type of a register's DirectIo call, declaring no members of its own.
 */
namespace Brarovo.Front.Api.Data.Device.Results
{
    public sealed class DirectIoResult
    {
    }
}
