// Stand-in for QuantumBitDesigns.Core.TimedLock, from an outside library that can't be had.
using System;
using System.Threading;

namespace QuantumBitDesigns.Core
{
    /// <summary>
    /// A lock taken with a time limit and released on Dispose, for use in a using block. A lock
    /// that cannot be had within the limit throws instead of waiting for ever.
    /// </summary>
    public sealed class TimedLock : IDisposable
    {
        private static readonly TimeSpan TIMEOUT = TimeSpan.FromSeconds(10);

        private readonly object _sync;

        internal TimedLock(object sync)
        {
            if (!Monitor.TryEnter(sync, TIMEOUT))
                throw new TimeoutException("The lock could not be acquired within " + TIMEOUT.TotalSeconds + " s.");
            _sync = sync;
        }

        public void Dispose()
        {
            Monitor.Exit(_sync);
        }
    }
}
