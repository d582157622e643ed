/*
 * A user seen as read-only name and code strings.
 */
namespace Brarovo.Front.Api.Data.Security
{
    public interface IUser
    {
        string Name { get; }

        string Code { get; }
    }
}
