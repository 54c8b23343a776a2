/*
 * Thin static wrapper over System.Diagnostics.Trace for levelled messages. Each method carries a
 * Conditional attribute, so calls are left out when the calling code is compiled without the DEBUG
 * or TRACE symbol. The Debug overloads have empty bodies and do nothing even when kept. The
 * exception overloads append the exception chain formatted by ExceptionUtilities, starting one tab
 * in and indenting each inner exception a further tab.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace SolriDor.Libraries.SharedCode
{
    public static class Logging
    {
        [Conditional("DEBUG")]
        public static void Debug(string message)
        {
        }

        [Conditional("DEBUG")]
        public static void Debug(string format, params object[] args)
        {
        }

        [Conditional("TRACE")]
        public static void Info(string message)
        {
            System.Diagnostics.Trace.TraceInformation(message);
        }

        [Conditional("TRACE")]
        public static void Info(string format, params object[] args)
        {
            System.Diagnostics.Trace.TraceInformation(format, args);
        }

        [Conditional("TRACE")]
        public static void Warn(string message)
        {
            System.Diagnostics.Trace.TraceWarning(message);
        }

        [Conditional("TRACE")]
        public static void Warn(string format, params object[] args)
        {
            System.Diagnostics.Trace.TraceWarning(format, args);
        }

        [Conditional("TRACE")]
        public static void Error(string message)
        {
            System.Diagnostics.Trace.TraceError(message);
        }

        [Conditional("TRACE")]
        public static void Error(Exception exception, string message)
        {
            System.Diagnostics.Trace.TraceError(message + Environment.NewLine + ExceptionUtilities.FormatExceptionDepth(exception, 1, true));
        }

        [Conditional("TRACE")]
        public static void Error(string format, params object[] args)
        {
            System.Diagnostics.Trace.TraceError(format, args);
        }

        [Conditional("TRACE")]
        public static void Error(Exception exception, string format, params object[] args)
        {
            // The formatted exception is appended to the format string, so its braces are doubled.
            // Otherwise text such as "{0}" in a message or stack trace would be read as a
            // placeholder or make the format invalid.
            System.Diagnostics.Trace.TraceError(format + Environment.NewLine + ExceptionUtilities.FormatExceptionDepth(exception, 1, true).Replace("{", "{{").Replace("}", "}}"), args);
        }

        [Conditional("TRACE")]
        public static void Fatal(string message)
        {
            // Trace.Fail reports through the configured listeners; with the default listener it
            // can display an assert dialog.
            System.Diagnostics.Trace.Fail(message);
        }

        [Conditional("TRACE")]
        public static void Fatal(Exception exception, string message)
        {
            System.Diagnostics.Trace.Fail(message + Environment.NewLine + ExceptionUtilities.FormatExceptionDepth(exception, 1, true));
        }

        [Conditional("TRACE")]
        public static void Fatal(string format, params object[] args)
        {
            // Formats here with the current culture because Trace.Fail takes no format arguments.
            System.Diagnostics.Trace.Fail(string.Format(CultureInfo.CurrentCulture, format, args));
        }

        [Conditional("TRACE")]
        public static void Fatal(Exception exception, string format, params object[] args)
        {
            System.Diagnostics.Trace.Fail(string.Format(CultureInfo.CurrentCulture, format + Environment.NewLine + ExceptionUtilities.FormatExceptionDepth(exception, 1, true).Replace("{", "{{").Replace("}", "}}"), args));
        }
    }
}
