/*
 * Holds the pupil, the order and the sum to take from the pupil's balance while the popup is open.
 * The sum starts at the part the balance covers, and each change through its setter notifies the
 * view model so the balance, cash and overdraft values refresh. Deleting a position edits the
 * order on the host, reloads it and resets the sum.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Plugin.App.Extensions;
using Plugin.App.Models;
using Plugin.App.Wpf.ViewModels;
using Resto.Front.Api.Data.Orders;
using SchoolRestClients.Models;

namespace Plugin.App.Wpf.Models
{
  /// <summary>
  /// The pupil and the order behind the popup; its actions edit the order through the host.
  /// </summary>
  public class ChildPopupModel
  {
    /// <summary>
    /// Set from outside after construction; Notify skips it while null, but LockCard, Cancel and
    /// Continue call Close on it unchecked.
    /// </summary>
    internal ChildPopupViewModel viewModel;

    private decimal iikoPaySum;

    public ChildPopupModel(Child child, IOrder order)
    {
      Child = child;
      Order = order;
      Positions = order.GetPositions();
      Photo1 = LoadPhoto(0);
      Photo2 = LoadPhoto(1);
      Photo3 = LoadPhoto(2);
      iikoPaySum = CoveredSum();
    }

    public BitmapImage Photo1 { get; }
    public BitmapImage Photo2 { get; }
    public BitmapImage Photo3 { get; }
    public Child Child { get; }
    public IOrder Order { get; private set; }
    public List<OrderPosition> Positions { get; private set; }

    /// <summary>
    /// Setting it raises PropertyChanged on the view model for the values that depend on it.
    /// </summary>
    public decimal IikoPaySum
    {
      get { return iikoPaySum; }
      set
      {
        iikoPaySum = value;
        Notify(nameof(IikoPaySum), nameof(BalanceAfterPay), nameof(MoneySum), nameof(IsOverDraft));
      }
    }

    /// <summary>
    /// Balance 100, order 150 and sum 100 give BalanceAfterPay 0, MoneySum 50 and no overdraft; a
    /// sum of 120 gives -20 and an overdraft.
    /// </summary>
    public decimal BalanceAfterPay => Child.Balance - IikoPaySum;
    public decimal MoneySum => Order.ResultSum - IikoPaySum;
    public bool IsOverDraft => BalanceAfterPay < 0;

    public void LockCard()
    {
      PluginContext.ChildClient.LockCard(Order.GetCustomer().CardNumber);
      viewModel.Close();
    }

    public void ClearSum()
    {
      IikoPaySum = 0;
    }

    public void Cancel()
    {
      viewModel.Close();
    }

    public void Continue()
    {
      PluginContext.Operations.AddPayment(Consts.IikoPayTypeKey, IikoPaySum, Order, PluginContext.Credentials);
      viewModel.Close();
    }

    public void DeletePosition(OrderPosition position)
    {
      PluginContext.Operations.DeleteOrderItem(position.Id, Order, PluginContext.Credentials);
      // Reloaded after the delete, so Order and its ResultSum reflect the host's new state.
      Order = PluginContext.Operations.GetOrderById(Order.Id);
      Positions = Order.GetPositions();
      Notify(nameof(Positions), "OrderSum");
      IikoPaySum = CoveredSum();
    }

    /// <summary>
    /// The part of the order's sum that the balance covers.
    /// </summary>
    private decimal CoveredSum()
    {
      // Clamped between 0 and ResultSum: balance 80 and order 150 give 80, balance 200 gives 150,
      // and a negative balance gives 0.
      return Math.Max(0, Math.Min(Child.Balance, Order.ResultSum));
    }

    private BitmapImage LoadPhoto(int index)
    {
      // A missing photo slot gives null rather than throwing.
      if (!Child.Photos.TryIsIndexValid(index))
      {
        return null;
      }

      var image = new BitmapImage();
      image.BeginInit();
      // OnLoad reads the whole file at EndInit, so the image no longer needs the file afterwards.
      image.CacheOption = BitmapCacheOption.OnLoad;
      image.UriSource = new Uri(PluginContext.ImageClient.CachingFile(Child.Photos[index].Url));
      image.EndInit();

      return image;
    }

    private void Notify(params string[] properties)
    {
      foreach (var property in properties)
      {
        viewModel?.OnPropertyChanged(property);
      }
    }
  }
}
