// Stand-in for the Prism.Core package (not served here): BindableBase and the delegate commands.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace Prism.Mvvm
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value)) return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

namespace Prism.Commands
{
    public class DelegateCommand : ICommand
    {
        readonly Action execute;
        readonly Func<bool> canExecute;

        public DelegateCommand(Action execute, Func<bool> canExecute = null)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        // What a command can do never changes here.
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public void Execute() => execute();
        public bool CanExecute() => canExecute?.Invoke() ?? true;
        void ICommand.Execute(object parameter) => Execute();
        bool ICommand.CanExecute(object parameter) => CanExecute();
    }

    public class DelegateCommand<T> : ICommand
    {
        readonly Action<T> execute;
        readonly Func<T, bool> canExecute;

        /// <summary>
        /// Prism's DelegateCommand&lt;T&gt; throws when built with a non-nullable value type for T;
        /// this stub has no such check.
        /// </summary>
        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        // What a command can do never changes here.
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public void Execute(T parameter) => execute(parameter);
        public bool CanExecute(T parameter) => canExecute?.Invoke(parameter) ?? true;
        void ICommand.Execute(object parameter) => Execute((T)parameter);
        /// <summary>
        /// A parameter not of type T reaches the predicate as default(T) here, where Prism casts it
        /// and throws.
        /// </summary>
        bool ICommand.CanExecute(object parameter) => CanExecute(parameter is T t ? t : default);
    }
}
