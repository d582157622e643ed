using System;

namespace Brarovo.Front.Api
{
    /// <summary>
    /// The class the host constructs to start a plug-in, and disposes to stop it.
    /// </summary>
    public interface IFrontPlugin : IDisposable
    {
    }
}
