namespace Brarovo.Front.Api
{
    public interface IPluginIntegrationService
    {
        /// <summary>
        /// The folder where plug-ins keep their own files.
        /// </summary>
        string GetDataStorageDirectoryPath();
    }
}
