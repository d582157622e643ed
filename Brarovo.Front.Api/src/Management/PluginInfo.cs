/*
 * Sealed plug-in info class that declares no members.
 */
namespace Brarovo.Front.Api.Management
{
    public sealed class PluginInfo
    {
    }
}
