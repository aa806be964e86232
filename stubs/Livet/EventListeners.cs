// Stand-in for the Livet MVVM library's event listeners (not served): they subscribe to a source's
// change events, call the handlers added for it, and unsubscribe when disposed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Livet.EventListeners
{
    /// <summary>Calls each handler when its property changes, and all of them when all properties change.</summary>
    public sealed class PropertyChangedEventListener : IDisposable, IEnumerable
    {
        private readonly INotifyPropertyChanged _source;
        private readonly List<KeyValuePair<string, PropertyChangedEventHandler>> _handlers =
            new List<KeyValuePair<string, PropertyChangedEventHandler>>();

        public PropertyChangedEventListener(INotifyPropertyChanged source)
        {
            _source = source;
            _source.PropertyChanged += OnPropertyChanged;
        }

        public void Add(string propertyName, PropertyChangedEventHandler handler)
        {
            lock (_handlers) _handlers.Add(new KeyValuePair<string, PropertyChangedEventHandler>(propertyName, handler));
        }

        public void Add<T>(Expression<Func<T>> propertyExpression, PropertyChangedEventHandler handler)
        {
            Add(NotificationObject.PropertyName(propertyExpression), handler);
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            KeyValuePair<string, PropertyChangedEventHandler>[] handlers;
            lock (_handlers) handlers = _handlers.ToArray();
            foreach (var handler in handlers)
            {
                if (string.IsNullOrEmpty(e.PropertyName) || handler.Key == e.PropertyName)
                {
                    handler.Value(sender, e);
                }
            }
        }

        public void Dispose()
        {
            _source.PropertyChanged -= OnPropertyChanged;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _handlers.GetEnumerator();
        }
    }

    public sealed class CollectionChangedEventListener : IDisposable, IEnumerable
    {
        private readonly INotifyCollectionChanged _source;
        private NotifyCollectionChangedEventHandler _handlers;

        public CollectionChangedEventListener(INotifyCollectionChanged source)
        {
            _source = source;
            _source.CollectionChanged += OnCollectionChanged;
        }

        public void Add(NotifyCollectionChangedEventHandler handler)
        {
            _handlers += handler;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _handlers?.Invoke(sender, e);
        }

        public void Dispose()
        {
            _source.CollectionChanged -= OnCollectionChanged;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return (_handlers?.GetInvocationList() ?? new Delegate[0]).GetEnumerator();
        }
    }
}
