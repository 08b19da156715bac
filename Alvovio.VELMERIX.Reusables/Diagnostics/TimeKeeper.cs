/*
 * Times code with a Stopwatch by pairing the stopwatch's Start and Stop methods into a
 * ScopeEntryExitOperations, in one order to include time and in the other to exclude it.
 */
using System.Diagnostics;

namespace Alvovio.VELMERIX.Reusables.Diagnostics
{
    public class TimeKeeper
    {
        protected Stopwatch _stopWatch;

        public TimeKeeper()
        {
            _stopWatch = new Stopwatch();
        }
        
        public Stopwatch StopWatch
        {
            get
            {
                return _stopWatch;
            }
        }

        /// <summary>
        /// Passes Start first and Stop second, and ExcludeTime swaps that order. The static
        /// overloads do the same for a Stopwatch the caller supplies instead of _stopWatch.
        /// </summary>
        public ScopeEntryExitOperations IncludeTime()
        {            
            return new ScopeEntryExitOperations(_stopWatch.Start, _stopWatch.Stop);
        }

        public ScopeEntryExitOperations ExcludeTime()
        {
            return new ScopeEntryExitOperations(_stopWatch.Stop, _stopWatch.Start);
        }

        public static ScopeEntryExitOperations IncludeTime(Stopwatch stopWatch)
        {
            return new ScopeEntryExitOperations(stopWatch.Start, stopWatch.Stop);
        }

        public static ScopeEntryExitOperations ExcludeTime(Stopwatch stopWatch)
        {
            return new ScopeEntryExitOperations(stopWatch.Stop, stopWatch.Start);
        }
    }
}
