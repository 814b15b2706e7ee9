/*
 * Code-behind for the child popup window. It binds to a ChildPopupViewModel and closes when the
 * view model raises CloseView. It routes two user actions through the host's IViewManager popups,
 * minimising itself while each host popup is open.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Plugin.App.Models;
using Plugin.App.Wpf.ViewModels;
using Resto.Front.Api.UI;

namespace Plugin.App.Wpf.Views
{
  /// <summary>
  /// Interaction logic for ChildPopup.xaml
  /// </summary>
  public partial class ChildPopup : Window, IView
  {
    public IViewManager ViewManager;

    public ChildPopup(ChildPopupViewModel childPopupViewModel, IViewManager vm)
    {
      InitializeComponent();
      DataContext = childPopupViewModel;
      childPopupViewModel.CloseView += ChildPopup_CloseView;
      ViewManager = vm;
    }

    private void ChildPopup_CloseView()
    {
      Close();
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
      // Minimised so the host's yes/no popup is not hidden behind it; restored only on a "no"
      // answer, since "yes" goes on to LockCard.
      WindowState = WindowState.Minimized;
      if (ViewManager.ShowYesNoPopup("Подтверждение", "Вы уверены, что на фото другой ученик?\nКарта ученика будет заблокирована"))
      {
        ((ChildPopupViewModel)DataContext).LockCard();
      }
      else
      {
        WindowState = WindowState.Normal;
      }
    }

    private void TextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
      // The sum is asked through the host's number popup, minimised as in Button_Click.
      e.Handled = true;
      WindowState = WindowState.Minimized;
      var viewModel = (ChildPopupViewModel)DataContext;
      var sum = ViewManager.ShowNumberInputPopup("Сумма оплаты с баланса", viewModel.IikoPaySum);
      // A null result, meaning no number was entered, leaves the current sum unchanged; the window
      // is restored either way.
      if (sum.HasValue)
      {
        viewModel.IikoPaySum = sum.Value;
      }
      WindowState = WindowState.Normal;
    }
  }
}
