using System;
using System.Globalization;
using Brarovo.Front.Api.Data.Screens;

namespace Brarovo.Front.Api
{
    /// <summary>
    /// Events the host raises for plug-ins.
    /// </summary>
    public interface INotificationService
    {
        /// <summary>
        /// The new culture and UI culture of the host.
        /// </summary>
        IObservable<(CultureInfo culture, CultureInfo uiCulture)> CurrentCultureChanged { get; }

        /// <summary>
        /// Each screen the host shows.
        /// </summary>
        IObservable<IScreen> ScreenChanged { get; }
    }
}
