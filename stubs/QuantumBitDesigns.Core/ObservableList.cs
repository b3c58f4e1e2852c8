// Stand-in for QuantumBitDesigns.Core.ObservableList<T>, from an outside library that can't be
// had. Only what the logging code calls: built on a dispatcher, Add, Clear, enumeration, change
// notification, and AcquireLock.
using System;
using System.Collections.ObjectModel;
using System.Windows.Threading;

namespace QuantumBitDesigns.Core
{
    /// <summary>
    /// A list that views can bind to while another thread fills it. Changes made off the
    /// dispatcher's thread are carried out on it, so CollectionChanged is always raised there.
    /// </summary>
    public class ObservableList<T> : ObservableCollection<T>
    {
        private readonly Dispatcher _dispatcher;

        private readonly object _sync = new object();

        public ObservableList(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        /// <summary>
        /// Holds the list's lock until the returned object is disposed.
        /// </summary>
        public TimedLock AcquireLock()
        {
            return new TimedLock(_sync);
        }

        protected override void InsertItem(int index, T item)
        {
            if (_dispatcher.CheckAccess())
                base.InsertItem(index, item);
            else
                _dispatcher.Invoke((Action)(() => base.InsertItem(index, item)));
        }

        protected override void ClearItems()
        {
            if (_dispatcher.CheckAccess())
                base.ClearItems();
            else
                _dispatcher.Invoke((Action)(() => base.ClearItems()));
        }
    }
}
