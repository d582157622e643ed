namespace Brarovo.Front.Api.Data.Security
{
    /// <summary>
    /// The cash session that a Z report closes.
    /// </summary>
    public interface ICafeSession
    {
    }
}
