/*
 * Adapts delegates to WPF's ICommand. Execute forwards the parameter to the stored action, and
 * CanExecute consults the optional predicate. CanExecuteChanged hooks into
 * CommandManager.RequerySuggested, so WPF decides when to re-query.
 */
using System;
using System.Windows.Input;

namespace Plugin.App.Wpf
{
  public class RelayCommand : ICommand
  {
    private readonly Action<object> _execute;
    private readonly Func<object, bool> _canExecute;

    public event EventHandler CanExecuteChanged
    {
      add => CommandManager.RequerySuggested += value;
      remove => CommandManager.RequerySuggested -= value;
    }
    public RelayCommand(Action<object> execute, Func<object, bool> canExecute = null)
    {
      _execute = execute;
      _canExecute = canExecute;
    }

    public bool CanExecute(object parameter)
    {
      // A null predicate means the command is always enabled.
      return _canExecute is null || _canExecute(parameter);
    }

    public void Execute(object parameter)
    {
      _execute(parameter);
    }
  }
}
