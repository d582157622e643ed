namespace Brarovo.Front.Api.Data.Device.Results
{
    /// <summary>
    /// A direct IO command the register accepts.
    /// </summary>
    public sealed class SupportedCommand
    {
        public SupportedCommand(string code, string description)
        {
            Code = code;
            Description = description;
        }

        public string Code { get; }

        public string Description { get; }
    }
}
