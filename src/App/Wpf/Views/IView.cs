/*
 * Window-like contract: UI dispatcher, bindable data context, modal show with a nullable result,
 * and close.
 */
using System.Windows.Threading;

namespace Plugin.App.Wpf.Views
{
    public interface IView
    {
        Dispatcher Dispatcher { get; }

        object DataContext { get; set; }

        bool? ShowDialog();

        void Close();
    }
}
