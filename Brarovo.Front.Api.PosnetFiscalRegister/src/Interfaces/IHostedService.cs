/*
 * Start and Stop contract, which AppHostExtension calls on every registered service.
 */
namespace Brarovo.Front.Api.PosnetFiscalRegister.Interfaces
{
    internal interface IHostedService
    {
        void Start();
        void Stop();
    }
}
