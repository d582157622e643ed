/*
 * Formats log lines for the plugin's ILog. Each line begins with the calling file name, line
 * number and member, which the caller-info parameters fill in at the call site, followed by " :: "
 * and the content. StartMethod and FinishMethod tag the content with Start or Finish and with the
 * data's type. The Debug methods append the serialized data or the exception text. Data is
 * serialized with shared Newtonsoft JSON settings, and password-like properties can be removed
 * first.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Brarovo.Front.Api.PosnetFiscalRegister.Extensions
{
    internal static class PluginLog
    {
        private const string StartFunction = "Start";

        private const string FinishFunction = "Finish";

        /// <summary>
        /// Shared settings: cyclic references are skipped instead of throwing, output stays on one
        /// line, and enums are written by name.
        /// </summary>
        private static readonly Newtonsoft.Json.JsonSerializerSettings ForSending = new Newtonsoft.Json.JsonSerializerSettings
        {
            ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore,
            Formatting = Newtonsoft.Json.Formatting.None,
            Converters = { new Newtonsoft.Json.Converters.StringEnumConverter() }
        };

        /// <summary>
        /// Logs at Info level. Only StartMethod and FinishMethod accept ignorePassword; the Debug
        /// methods always serialize data in full.
        /// </summary>
        public static void StartMethod(this ILog log, string text = "", object data = null, bool ignorePassword = false, [CallerMemberName] string functionName = "", [CallerLineNumber] long lineNumber = 0, [CallerFilePath] string filename = "")
        {
            LogMessage(BaseMessage(functionName, lineNumber, filename), Message(StartFunction, text, data, ignorePassword) , log.Info);
        }

        public static void FinishMethod(this ILog log, string text = "", object data = null, bool ignorePassword = false, [CallerMemberName] string functionName = "", [CallerLineNumber] long lineNumber = 0, [CallerFilePath] string filename = "")
        {
            LogMessage(BaseMessage(functionName, lineNumber, filename), Message(FinishFunction, text, data, ignorePassword), log.Info);
        }

        public static void DebugInfo(this ILog log, string text = "", object data = null, [CallerMemberName] string functionName = "", [CallerLineNumber] long lineNumber = 0, [CallerFilePath] string filename = "")
        {
            LogMessage(BaseMessage(functionName, lineNumber, filename), $"{text}:{Serialize(data)}", log.Info);
        }

        public static void DebugWarn(this ILog log, string text = "", object data = null, [CallerMemberName] string functionName = "", [CallerLineNumber] long lineNumber = 0, [CallerFilePath] string filename = "")
        {
            LogMessage(BaseMessage(functionName, lineNumber, filename), $"{text}:{Serialize(data)}", log.Warn);
        }

        /// <summary>
        /// A call with a string and an Exception binds here rather than to the object overload,
        /// because Exception is the more specific match. Only one level of inner exception message
        /// is included.
        /// </summary>
        public static void DebugError(this ILog log, string text, Exception ex, [CallerMemberName] string functionName = "", [CallerLineNumber] long lineNumber = 0, [CallerFilePath] string filename = "")
        {
            LogMessage(BaseMessage(functionName, lineNumber, filename), $"{text}: ERROR: {ex.Message}{Environment.NewLine}{ex.InnerException?.Message}{Environment.NewLine} StackTrace: {ex?.StackTrace}", log.Error);
        }

        public static void DebugError(this ILog log, Exception ex, [CallerMemberName] string functionName = "", [CallerLineNumber] long lineNumber = 0, [CallerFilePath] string filename = "")
        {
            LogMessage(BaseMessage(functionName, lineNumber, filename), $"ERROR: {ex.Message}{Environment.NewLine}{ex.InnerException?.Message}{Environment.NewLine} StackTrace: {ex?.StackTrace}", log.Error);
        }

        public static void DebugError(this ILog log, string errorText = "", object data = null, [CallerMemberName] string functionName = "", [CallerLineNumber] long lineNumber = 0, [CallerFilePath] string filename = "")
        {
            LogMessage(BaseMessage(functionName, lineNumber, filename), $"{errorText}: ERROR: {errorText}:{Serialize(data)}", log.Error);
        }

        private static string Serialize(object data, bool ignorePassword = false)
        {
            if (data is null)
                return string.Empty;
            
            // With ignorePassword, every property named like a password is left out, at any depth.
            if (ignorePassword && Newtonsoft.Json.Linq.JToken.FromObject(data, Newtonsoft.Json.JsonSerializer.Create(ForSending)) is Newtonsoft.Json.Linq.JContainer container)
            {
                // The matches are copied to a list first, because removing nodes while enumerating
                // Descendants would change the tree during the walk. Matching is by substring, so
                // names such as NewPassword or passwordHash are dropped too.
                container.Descendants().OfType<Newtonsoft.Json.Linq.JProperty>()
                    .Where(property => property.Name.IndexOf("password", StringComparison.OrdinalIgnoreCase) >= 0)
                    .ToList().ForEach(property => property.Remove());
                return "\n" + container.ToString(Newtonsoft.Json.Formatting.None);
            }

            // Reached when filtering is off, or when the data serializes to a single value rather
            // than an object or array, leaving no properties to strip.
            return "\n" + Newtonsoft.Json.JsonConvert.SerializeObject(data, ForSending);
        }

        private static void LogMessage(string baseMessage, string content, Action<string> logMethod)
        {
            // A null log delegate turns the call into a no-op.
            logMethod?.Invoke($"{baseMessage} :: {content}");
        }

        private static string BaseMessage(string functionName, long lineNumber, string filename)
        {
            return $"(File: {Path.GetFileName(filename)}, line {lineNumber}), Function:: {functionName}";
        }

        private static string Message(string function, string text, object data, bool ignorePassword = false)
        {
            var objectString = string.Empty;
            if (data != null)
                objectString = $"{data.GetType()} is:{Serialize(data, ignorePassword)}";

            // With null data the text ends in ": ", as in "Start:: Opening port: ". Otherwise the
            // runtime type name and the JSON follow, so text "x" with data 5 gives "Start:: x:
            // System.Int32 is:\n5".
            return $"{function}:: {text}: {objectString}";
        }
    }
}
