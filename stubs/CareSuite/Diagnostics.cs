// Stand-in for Care Suite's tracing: Tracer<T> writes to System.Diagnostics.Trace, prefixed by the type's name.
using System;
using System.Diagnostics;
using System.Globalization;

namespace Nokia.CareSuite.Diagnostics
{
    public static class Tracer<T>
    {
        public static void WriteError(Exception exception)
        {
            WriteError(exception, string.Empty);
        }

        public static void WriteError(Exception exception, string message)
        {
            Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} error: {1} {2}", typeof(T).Name, message, exception));
        }

        public static void WriteInformation(Exception exception, string format, params object[] args)
        {
            Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}: {1} {2}", typeof(T).Name, string.Format(CultureInfo.InvariantCulture, format, args), exception));
        }
    }
}
