// Stand-in for DMSkin.Core's Execute helper from the DMSkin library (not served by any
// registry): it keeps the dispatcher of the thread that starts the application.
using System.Windows.Threading;

namespace DMSkin.Core.Common
{
    public static class Execute
    {
        private static Dispatcher dispatcher;

        public static void InitializeWithDispatcher()
        {
            dispatcher = Dispatcher.CurrentDispatcher;
        }

    }
}
