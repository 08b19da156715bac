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
        /// The returned scope starts the stopwatch on entry and stops it on exit, so time
        /// accumulates across scopes.
        /// </summary>
        public ScopeEntryExitOperations IncludeTime()
        {            
            var scopeBlock = new ScopeEntryExitOperations(_stopWatch.Start, _stopWatch.Stop);
            return scopeBlock;
        }

        /// <summary>
        /// Pauses timing on entry and resumes on exit; used inside an included scope to skip a
        /// section.
        /// </summary>
        public ScopeEntryExitOperations ExcludeTime()
        {
            ScopeEntryExitOperations scopeBlock = new ScopeEntryExitOperations(_stopWatch.Stop, 
                                                                         _stopWatch.Start);
            return scopeBlock;
        }

        /// <summary>
        /// Static forms operate on a caller-supplied stopwatch; a null stopwatch throws when the
        /// method groups are bound.
        /// </summary>
        public static ScopeEntryExitOperations IncludeTime(Stopwatch stopWatch)
        {
            ScopeEntryExitOperations scopeBlock = new ScopeEntryExitOperations(stopWatch.Start,
                                                                         stopWatch.Stop);
            return scopeBlock;
        }

        public static ScopeEntryExitOperations ExcludeTime(Stopwatch stopWatch)
        {
            ScopeEntryExitOperations scopeBlock = new ScopeEntryExitOperations(stopWatch.Stop,
                                                                         stopWatch.Start);
            return scopeBlock;
        }
    }
}
