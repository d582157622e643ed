/*
 * Marker interface for a scale device, declaring no members.
 */
namespace Brarovo.Front.Api.Devices
{
    public interface IScale
    {
    }
}
