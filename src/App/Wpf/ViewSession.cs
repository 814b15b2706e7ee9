using System;
using System.Windows;

using Plugin.App.Wpf.Views;

namespace Plugin.App.Wpf
{
  /// <summary>
  /// Shows one modal view at a time. ShowView on an open view closes it and leaves the new
  /// generator for Start's loop to show once ShowDialog returns.
  /// </summary>
  internal class ViewSession : IViewSession
  {
    public IView CurrentView { get; private set; }

    private Func<IView> _viewGenerator;

    public void ShowView(Func<IView> viewGenerator)
    {
      if (CurrentView == null)
      {
        Start(viewGenerator);
        return;
      }

      _viewGenerator = viewGenerator;

      try
      {
        // Close runs on the view's UI thread, and CurrentView is cleared there too, before Start's
        // loop opens the next view; an InvalidOperationException from it is ignored.
        CurrentView.Dispatcher.Invoke(() =>
        {
          try { CurrentView.Close(); }
          finally { CurrentView = null; }
        });
      }
      catch (InvalidOperationException) { }
    }

    public void Close()
    {
      // Cleared first so Start's loop opens nothing after this view closes.
      _viewGenerator = null;

      if (CurrentView == null)
      {
        return;
      }

      try
      {
        CurrentView.Dispatcher.Invoke(() => CurrentView.Close());
      }
      catch (InvalidOperationException){ }

      CurrentView = null;
    }

    public void Start(Func<IView> viewGenerator)
    {
      _viewGenerator = viewGenerator;

      // Repeats only while ShowView has set a new generator during the open dialog.
      do
      {
        CurrentView = _viewGenerator.Invoke();
        _viewGenerator = null;

        CurrentView.ShowDialog();
        CurrentView = null;
      } while (_viewGenerator != null);
    }
  }
}
