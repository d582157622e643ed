namespace Brarovo.Front.Api.Data.Organization
{
    /// <summary>
    /// How the host lists a cash register device.
    /// </summary>
    public interface ICashRegisterInfo
    {
        int Number { get; }

        string Name { get; }
    }
}
