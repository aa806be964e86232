// Stand-in for the Livet MVVM library's commands (not served): commands that run a view model's
// method, ask it whether they can run, and tell bound controls to ask again.
using System;
using System.Windows.Input;

namespace Livet.Commands
{
    public abstract class Command : ICommand
    {
        private readonly Func<bool> _canExecute;

        protected Command(Func<bool> canExecute)
        {
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>True when no can-execute method was given.</summary>
        public bool CanExecute => _canExecute == null || _canExecute();

        /// <summary>Raised on the UI thread where there is one, since the bound controls live there.</summary>
        public void RaiseCanExecuteChanged()
        {
            var dispatcher = DispatcherHelper.UIDispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                CanExecuteChanged?.Invoke(this, EventArgs.Empty);
                return;
            }
            dispatcher.BeginInvoke((Action)(() => CanExecuteChanged?.Invoke(this, EventArgs.Empty)));
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute;
        }

        void ICommand.Execute(object parameter)
        {
            Run(parameter);
        }

        protected abstract void Run(object parameter);
    }

    public sealed class ViewModelCommand : Command
    {
        private readonly Action _execute;

        public ViewModelCommand(Action execute, Func<bool> canExecute = null) : base(canExecute)
        {
            _execute = execute;
        }

        public void Execute()
        {
            _execute();
        }

        protected override void Run(object parameter)
        {
            Execute();
        }
    }

    /// <summary>A command whose method takes the command parameter.</summary>
    public sealed class ListenerCommand<T> : Command
    {
        private readonly Action<T> _execute;

        public ListenerCommand(Action<T> execute, Func<bool> canExecute = null) : base(canExecute)
        {
            _execute = execute;
        }

        public void Execute(T parameter)
        {
            _execute(parameter);
        }

        protected override void Run(object parameter)
        {
            Execute((T)parameter);
        }
    }
}
