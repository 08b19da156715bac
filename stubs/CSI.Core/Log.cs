// Stand-in for the CSI wizard framework: its log, written to standard error.
using System;

namespace CSI.Core
{
    public static class Log
    {
        public static void Error(string message)
        {
            Console.Error.WriteLine("ERROR: {0}", message);
        }

        public static void Error(Exception exception)
        {
            Error(exception.ToString());
        }

        public static void Verbose(string format, params object[] args)
        {
            Console.Error.WriteLine("VERBOSE: " + format, args);
        }
    }

    /// <summary>
    /// Logs entering a scope when created and leaving it when disposed.
    /// </summary>
    public sealed class ScopeLogger : IDisposable
    {
        private readonly string _name;

        public ScopeLogger(string name)
        {
            _name = name;
            Log.Verbose("Entering {0}", _name);
        }

        public void Dispose()
        {
            Log.Verbose("Leaving {0}", _name);
        }
    }
}
