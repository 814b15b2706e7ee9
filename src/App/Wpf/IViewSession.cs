/*
 * Contract for a session that starts with, switches to and closes views built by generator
 * delegates.
 */
using System;

namespace Plugin.App.Wpf
{
    public interface IViewSession
    {
        Views.IView CurrentView { get; }

        void Close();

        void ShowView(Func<Views.IView> viewGenerator);

        void Start(Func<Views.IView> viewGenerator);
    }
}
