/*
 * Wraps ReaderWriterLockSlim so that read, upgradeable-read and write locks can be requested as
 * objects: each Acquire method passes the lock's matching Enter and Exit methods as a pair to
 * BalancedOperations, which hands them to its base class ScopeEntryExitOperations. An instance
 * owns and disposes its lock; the static overloads work on a lock the caller supplies and still
 * owns.
 */
using System;
using System.Threading;
using System.Diagnostics.CodeAnalysis;

namespace Alvovio.VELMERIX.Reusables
{
    public sealed class ReaderWriterLockOperation : IDisposable
    {
        private bool _disposed;

        private ReaderWriterLockSlim _readerWriterLockSlim;

        /// <summary>
        /// Uses the lock's default recursion policy.
        /// </summary>
        public ReaderWriterLockOperation() : this(new ReaderWriterLockSlim())
        {
        }

        public ReaderWriterLockOperation(LockRecursionPolicy recursionPolicy) : this (new ReaderWriterLockSlim(recursionPolicy))
        {
        }

        private ReaderWriterLockOperation(ReaderWriterLockSlim readerWriterLockSlim)
        {
            _readerWriterLockSlim = readerWriterLockSlim;
        }

        public BalancedOperations AcquireReadLock()
        {
            return AcquireReadLock(_readerWriterLockSlim);
        }

        public BalancedOperations AcquireUpgradeableReadLock()
        {
            return AcquireUpgradeableReadLock(_readerWriterLockSlim);
        }

        public BalancedOperations AcquireWriteLock()
        {
            return AcquireWriteLock(_readerWriterLockSlim);
        }

        public static BalancedOperations AcquireReadLock(ReaderWriterLockSlim readerWriterLockSlim)
        {
            // Enter and Exit are bound to this lock instance, so the lock has to stay undisposed
            // as long as the returned object can still call them.
            return new BalancedOperations(readerWriterLockSlim.EnterReadLock, readerWriterLockSlim.ExitReadLock);
        }

        public static BalancedOperations AcquireUpgradeableReadLock(ReaderWriterLockSlim readerWriterLockSlim)
        {
            return new BalancedOperations(readerWriterLockSlim.EnterUpgradeableReadLock, readerWriterLockSlim.ExitUpgradeableReadLock);
        }

        public static BalancedOperations AcquireWriteLock(ReaderWriterLockSlim readerWriterLockSlim)
        {
            return new BalancedOperations(readerWriterLockSlim.EnterWriteLock, readerWriterLockSlim.ExitWriteLock);
        }
        
        /// <summary>
        /// Exposes the lock for direct use; after Dispose it returns null.
        /// </summary>
        public ReaderWriterLockSlim ReaderWriterLockSlim
        {
            get 
            { 
                return _readerWriterLockSlim; 
            }
        }

        public class BalancedOperations : ScopeEntryExitOperations
        {
            public BalancedOperations(EntryOperationDelegate entryDelegate, ExitOperationDelegate exitDelegate)
                : base(entryDelegate, exitDelegate)
            {
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The _disposed flag makes repeated Dispose calls do nothing.
        /// </summary>
        private void Dispose(bool disposeManagedResources)
        {
            if (_disposed)
            {
                return;
            }

            if (disposeManagedResources)
            {
                // Disposing the lock while any thread still holds it throws
                // SynchronizationLockException.
                using (_readerWriterLockSlim)
                {
                }

                _readerWriterLockSlim = null;
            }

            _disposed = true;
        }

        /// <summary>
        /// Passes false so the finalizer leaves the managed lock alone, since it may already have
        /// been finalized.
        /// </summary>
        ~ReaderWriterLockOperation()
        {
            Dispose(false);
        }
    }
}
