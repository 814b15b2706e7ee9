/*
 * Base for view models: OnPropertyChanged raises PropertyChanged, and CallerMemberName supplies
 * the calling member's name when no name is given.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Plugin.App.Wpf.ViewModels
{
  public abstract class ViewModelBase : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    public void OnPropertyChanged([CallerMemberName] string prop = "")
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(prop));
      }
    }
  }
}
