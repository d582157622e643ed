/*
 * Takes plain info, warning and error messages, with an exception optionally attached to errors;
 * the attribute on InfoFormat lets JetBrains tools check its placeholders against the arguments.
 */
using System;
using Brarovo.Front.Api.Attributes.JetBrains;

namespace Brarovo.Front.Api
{
    /// <summary>
    /// The host's log for the plug-in.
    /// </summary>
    public interface ILog
    {
        void Info(string message);

        [StringFormatMethod("format")]
        void InfoFormat(string format, params object[] args);

        void Warn(string message);

        void Error(string message);

        void Error(string message, Exception exception);
    }
}
