using System;

namespace Alvovio.VELMERIX.Reusables
{
    public delegate void EntryOperationDelegate();

    public delegate void ExitOperationDelegate();

    /// <summary>
    /// Runs the entry operation when the scope is created and the exit operation when it is
    /// disposed, so a using block brackets its body with the pair.
    /// </summary>
    public class ScopeEntryExitOperations : IDisposable
    {
        private ExitOperationDelegate _exitDelegate;

        public ScopeEntryExitOperations(EntryOperationDelegate entryDelegate, ExitOperationDelegate exitDelegate)
        {
            _exitDelegate = exitDelegate;
            entryDelegate();
        }

        /// <summary>
        /// The exit operation runs once, however often the scope is disposed.
        /// </summary>
        public void Dispose()
        {
            ExitOperationDelegate exitDelegate = _exitDelegate;
            _exitDelegate = null;

            if (exitDelegate != null)
            {
                exitDelegate();
            }
        }
    }
}
