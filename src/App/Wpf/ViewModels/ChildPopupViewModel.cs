/*
 * Exposes a ChildPopupModel to the popup window for binding. Read-only properties pass through to
 * the model and to its Child and Order, IikoPaySum writes back, and each command forwards to one
 * model method. The constructor registers this instance on the model as viewModel. Close raises
 * CloseView, which the window handles by closing itself.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media.Imaging;
using Plugin.App.Models;
using Plugin.App.Wpf.Models;

namespace Plugin.App.Wpf.ViewModels
{
  public class ChildPopupViewModel : ViewModelBase
  {
    private ChildPopupModel _model;

    internal delegate void CloseHandler();
    internal event CloseHandler CloseView;

    public Visibility popupVisibility;

    public ChildPopupViewModel(ChildPopupModel model) 
    {
      _model = model;
      // Gives the model a reference back to this view model; constructing another view model over
      // the same model overwrites it.
      model.viewModel = this;
    }

    internal void Close()
    {
      // Precondition: a handler must already be attached, as ChildPopup does in its constructor,
      // because invoking an event with no subscriber throws NullReferenceException.
      CloseView();
    }

    public BitmapImage Photo1
    {
      get { return _model.Photo1; }
    }
    public BitmapImage Photo2
    {
      get { return _model.Photo2; }
    }
    public BitmapImage Photo3
    {
      get { return _model.Photo3; }
    }
    public string FullName
    {
      // Joins last, first and middle name with single spaces; for example, "L", "F" and an empty
      // middle name give "L F " with a trailing space.
      get { return string.Concat(_model.Child.LastName, " ", _model.Child.FirstName, " ", _model.Child.MiddleName); }
    }
    public string SchoolClass
    {
      // A class number of 5 and liter "B" give "5 B".
      get { return String.Format("{0} {1}", _model.Child.SchoolClassNumber, _model.Child.SchoolClassLiter); }
    }
    public decimal IikoBalance
    {
      get { return _model.Child.Balance; }
    }
    public decimal BalanceAfterPay
    {
      get { return _model.BalanceAfterPay; }
    }
    public decimal OrderSum
    {
      get { return _model.Order.ResultSum; }
    }
    public decimal IikoPaySum
    {
      get { return _model.IikoPaySum; }
      // This is the only writable pass-through; ChildPopup sets it from the host's number popup.
      set { _model.IikoPaySum = value; }
    }
    public decimal MoneySum
    {
      get { return _model.MoneySum; }
    }
    public bool IsOverDraft
    {
      get { return _model.IsOverDraft; }
    }
    public List<OrderPosition> Positions
    {
      get { return _model.Positions; }
    }

    public Visibility PopupVisibility
    {
      get 
      {
        return popupVisibility;
      }
      set
      {
        popupVisibility = value;
        // The name is passed explicitly as a literal; the pass-through properties raise no change
        // notification here.
        OnPropertyChanged("PopupVisibility");
      }
    }

    public void LockCard()
    {
      _model.LockCard();
    }

    public RelayCommand ClearSumCommand
    {
      get
      {
        // Each get builds a new RelayCommand with no predicate, so the command is always enabled;
        // the same holds for the commands below.
        return new RelayCommand(
          obj =>
          {
            _model.ClearSum();
          }
        );
      }
    }
    public RelayCommand CancelCommand
    {
      get
      {
        return new RelayCommand(
          obj =>
          {
            _model.Cancel();
          }
        );
      }
    }

    public RelayCommand ContinueCommand
    {
      get
      {
        return new RelayCommand(
          obj =>
          {
            _model.Continue();
          }
        );
      }
    }

    public RelayCommand DeletePositionCommand
    {
      get
      {
        return new RelayCommand(
          obj =>
          {
            // The command parameter must be an OrderPosition; any other type makes the cast throw
            // InvalidCastException.
            _model.DeletePosition((OrderPosition)obj);
          }
        );
      }
    }
  }
}
