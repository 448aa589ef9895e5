/*
 * Program start: hands the UI thread's SynchronizationContext to AppUtils, through which the
 * socket reply helpers post their work to the UI, then opens the Login window (StartupUri).
 */
using System.Threading;
using System.Windows;
using Utilities;

namespace StockPC.HXSecondUI
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            AppUtils.GetInstance().setMainLoopHandle(SynchronizationContext.Current);
            base.OnStartup(e);
        }
    }
}
