/*
 * Holds the main loop handle: the SynchronizationContext that socket threads post their replies
 * to. The program's start hands in the UI thread's context with setMainLoopHandle.
 */
using System.Threading;

namespace Utilities
{
    public class AppUtils
    {
        private static readonly AppUtils instance = new AppUtils();
        private SynchronizationContext mainLoopHandle;

        public static AppUtils GetInstance()
        {
            return instance;
        }

        public SynchronizationContext getMainLoopHandle()
        {
            return mainLoopHandle;
        }

        public void setMainLoopHandle(SynchronizationContext handle)
        {
            mainLoopHandle = handle;
        }
    }
}
