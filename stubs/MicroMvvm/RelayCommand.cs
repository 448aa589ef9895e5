/*
 * Stand-in for the MVVM helper library (MicroMvvm), which no package registry here serves.
 * Written from its callers: every command is built as new RelayCommand(execute, canExecute).
 */
using System;
using System.Windows.Input;

namespace MicroMvvm
{
    /// <summary>
    /// Command that runs an action when the given check allows it. WPF re-queries the check
    /// whenever CommandManager suggests it.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public RelayCommand(Action execute, Func<bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute();
        }

        public void Execute(object parameter)
        {
            _execute();
        }
    }
}
