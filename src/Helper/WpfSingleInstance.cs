using System;
using System.Threading;
using System.Windows;

namespace DMSkin.CloudMusic.Helper
{
    /// <summary>
    /// 程序单实例：再次启动时唤醒已运行的程序并退出
    /// </summary>
    public static class WpfSingleInstance
    {
        // Kept for the life of the process: the named objects exist while a handle is open.
        private static Mutex mutex;
        private static EventWaitHandle activateEvent;

        /// <summary>
        /// The first start of <paramref name="name"/> keeps running and waits for later starts; a
        /// later start signals the first one and ends the process at once, before the rest of
        /// OnStartup (version check, main window) runs.
        /// </summary>
        public static void Make(string name, Application app)
        {
            bool createdNew;
            // Mutexes and events share one namespace, so the two names must differ.
            activateEvent = new EventWaitHandle(false, EventResetMode.AutoReset, name + ".Activate");
            mutex = new Mutex(false, name, out createdNew);
            if (!createdNew)
            {
                activateEvent.Set();
                Environment.Exit(0);
            }

            ThreadPool.RegisterWaitForSingleObject(activateEvent, (state, timedOut) =>
            {
                app.Dispatcher.BeginInvoke(new Action(() => ActivateMainWindow(app)));
            }, null, Timeout.Infinite, false);
        }

        private static void ActivateMainWindow(Application app)
        {
            Window window = app.MainWindow;
            if (window == null)
            {
                return;
            }
            if (window.WindowState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Normal;
            }
            window.Show();
            window.Activate();
            // Briefly topmost, so the window comes forward even when Windows refuses the activation.
            window.Topmost = true;
            window.Topmost = false;
        }
    }
}
