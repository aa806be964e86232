// Stand-in for the Livet MVVM library (not served): the property-change base class, the view model
// base with its messenger and disposables, and the UI dispatcher the program registers at start.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using Livet.Messaging;

namespace Livet
{
    public class NotificationObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            RaisePropertyChanged(PropertyName(propertyExpression));
        }

        /// <summary>The name of the property that a lambda such as () => Machine.Status reads.</summary>
        internal static string PropertyName(LambdaExpression propertyExpression)
        {
            return ((MemberExpression)propertyExpression.Body).Member.Name;
        }
    }

    public class ViewModel : NotificationObject, IDisposable
    {
        public InteractionMessenger Messenger { get; } = new InteractionMessenger();

        public CompositeDisposable CompositeDisposable { get; } = new CompositeDisposable();

        public void Dispose()
        {
            CompositeDisposable.Clear();
        }
    }

    /// <summary>Holds subscriptions and disposes them together.</summary>
    public sealed class CompositeDisposable
    {
        private readonly List<IDisposable> _items = new List<IDisposable>();

        public void Add(IDisposable item)
        {
            lock (_items) _items.Add(item);
        }

        /// <summary>Disposes every held item and forgets them.</summary>
        public void Clear()
        {
            IDisposable[] items;
            lock (_items)
            {
                items = _items.ToArray();
                _items.Clear();
            }
            foreach (var item in items) item.Dispose();
        }
    }

    public static class DispatcherHelper
    {
        /// <summary>The UI thread's dispatcher; the application sets it at start. Null where no UI runs.</summary>
        public static Dispatcher UIDispatcher { get; set; }
    }
}
