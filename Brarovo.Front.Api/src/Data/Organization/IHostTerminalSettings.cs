/*
 * The terminal's formatting culture and UI culture, exposed as read-only CultureInfo values.
 */
using System.Globalization;

namespace Brarovo.Front.Api.Data.Organization
{
    public interface IHostTerminalSettings
    {
        CultureInfo Culture { get; }

        CultureInfo UICulture { get; }
    }
}
