/*
 * Runs an action on the main window's UI dispatcher: synchronously when called from the UI thread,
 * and queued asynchronously from any other thread.
 */
using System;
using System.Windows.Threading;

namespace RenriRix.Handlers
{
    public static class UiDispatcherHandler
    {
        private static Dispatcher UiDispatcher => WindowManager.Instance.MainWindowView.Dispatcher;


        public static void DoActionOnUiDispatcher(Action action)
        {
            // On the dispatcher's own thread, Invoke runs the action right away and returns after
            // it finishes. From other threads, BeginInvoke returns before the action runs.
            if (UiDispatcher.CheckAccess())
            {
                UiDispatcher.Invoke(action);
            }
            else
            {
                UiDispatcher.BeginInvoke(action);
            }
        }
    }
}
