namespace Brarovo.Front.Api.Devices
{
    /// <summary>
    /// Data the host keeps for one operation, across repeated attempts at it.
    /// </summary>
    public interface IOperationDataContext
    {
        string GetCustomData();

        void SetCustomData(string data);
    }
}
