// Stand-in for the Livet MVVM library's collections (not served): a list that locks each read and
// write and reports its changes, and one whose changes are made on a given dispatcher's thread.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Threading;

namespace Livet
{
    public class ObservableSynchronizedCollection<T> : IList<T>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        private readonly List<T> _items = new List<T>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        public T this[int index]
        {
            get { lock (_items) return _items[index]; }
            set
            {
                Change(() =>
                {
                    T old = _items[index];
                    _items[index] = value;
                    return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, old, index);
                });
            }
        }

        public int Count
        {
            get { lock (_items) return _items.Count; }
        }

        public bool IsReadOnly => false;

        public void Add(T item)
        {
            Change(() =>
            {
                _items.Add(item);
                return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, _items.Count - 1);
            });
        }

        public void Insert(int index, T item)
        {
            Change(() =>
            {
                _items.Insert(index, item);
                return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index);
            });
        }

        public bool Remove(T item)
        {
            bool removed = false;
            Change(() =>
            {
                int index = _items.IndexOf(item);
                if (index < 0) return null;
                _items.RemoveAt(index);
                removed = true;
                return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index);
            });
            return removed;
        }

        public void RemoveAt(int index)
        {
            Change(() =>
            {
                T item = _items[index];
                _items.RemoveAt(index);
                return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index);
            });
        }

        public void Move(int oldIndex, int newIndex)
        {
            Change(() =>
            {
                T item = _items[oldIndex];
                _items.RemoveAt(oldIndex);
                _items.Insert(newIndex, item);
                return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, item, newIndex, oldIndex);
            });
        }

        public void Clear()
        {
            Change(() =>
            {
                _items.Clear();
                return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
            });
        }

        public bool Contains(T item)
        {
            lock (_items) return _items.Contains(item);
        }

        public int IndexOf(T item)
        {
            lock (_items) return _items.IndexOf(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            lock (_items) _items.CopyTo(array, arrayIndex);
        }

        /// <summary>Enumerates a copy, so the list may change while it is read.</summary>
        public IEnumerator<T> GetEnumerator()
        {
            lock (_items) return ((IEnumerable<T>)_items.ToArray()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Runs a change under the lock, then reports it outside the lock; a change that returns
        /// null changed nothing.
        /// </summary>
        protected virtual void Change(Func<NotifyCollectionChangedEventArgs> change)
        {
            NotifyCollectionChangedEventArgs e;
            lock (_items) e = change();
            if (e == null) return;
            if (e.Action != NotifyCollectionChangedAction.Replace && e.Action != NotifyCollectionChangedAction.Move)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Count)));
            }
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
            CollectionChanged?.Invoke(this, e);
        }
    }

    /// <summary>
    /// A synchronized collection whose changes are made and reported on the dispatcher's thread, so
    /// views bound to it may be fed from any thread. Without a dispatcher it changes on the caller's.
    /// </summary>
    public class DispatcherCollection<T> : ObservableSynchronizedCollection<T>
    {
        private readonly Dispatcher _dispatcher;

        public DispatcherCollection(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        protected override void Change(Func<NotifyCollectionChangedEventArgs> change)
        {
            if (_dispatcher == null || _dispatcher.CheckAccess())
            {
                base.Change(change);
                return;
            }
            // Through the Delegate overload, which Mono's WindowsBase also has.
            _dispatcher.Invoke((Action)(() => base.Change(change)), new object[0]);
        }
    }
}
