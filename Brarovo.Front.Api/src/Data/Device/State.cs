/*
 * The three run states a device reports: Stopped, InTransition and Started.
 */
namespace Brarovo.Front.Api.Data.Device
{
    public enum State
    {
        Stopped,
        InTransition,
        Started
    }
}
