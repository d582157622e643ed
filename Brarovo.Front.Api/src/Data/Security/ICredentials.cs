namespace Brarovo.Front.Api.Data.Security
{
    /// <summary>
    /// Who the host records as the author of a change.
    /// </summary>
    public interface ICredentials
    {
    }
}
