/*
 * Sends text pushed by the shared WebScoketHelper to the user or to the log. Trade and quote
 * messages from the socket helper both open the same modal prompt, and MesError text goes to
 * LogHelper.Info. The handlers are attached in the private constructor, so the wiring exists only
 * after Instance() has been called once.
 */
using StockPC.WebScoket;
using System.Windows;
using Utilities;

namespace StockPC.ViewModels
{
    public class WebscoketMessageInfo
    {
        public static WebscoketMessageInfo _WebscoketMessageInfo;
        /// <summary>
        /// The first call builds the object and so subscribes to the socket helper; later calls
        /// return the same object.
        /// </summary>
        public static WebscoketMessageInfo Instance()
        {
            if (_WebscoketMessageInfo == null)
            {
                _WebscoketMessageInfo = new WebscoketMessageInfo();
            }
            return _WebscoketMessageInfo;
        }

        private WebScoketHelper wsh = WebScoketHelper.GetInstance();

        private WebscoketMessageInfo()
        {
            // Each handler is removed before it is added, so it stays subscribed once even if this
            // wiring runs more than once.
            wsh.MessageBoxTradeShow -= new WebScoketHelper.EventStringHandler(ErrorTradeMesShow);
            wsh.MessageBoxQuotesShow -= new WebScoketHelper.EventStringHandler(ErrorQuotesMesShow);
            wsh.MessageBoxTradeShow += new WebScoketHelper.EventStringHandler(ErrorTradeMesShow);
            wsh.MessageBoxQuotesShow += new WebScoketHelper.EventStringHandler(ErrorQuotesMesShow);
            wsh.MesError -= new WebScoketHelper.EventStringHandler(WriteLog);
            wsh.MesError += new WebScoketHelper.EventStringHandler(WriteLog);
        }

        private void ErrorQuotesMesShow(string Msg)
        {
            StockMessageBox.Show(Msg, "提示", MessageBoxButton.OK, false);
        }

        private void ErrorTradeMesShow(string Msg)
        {
            StockMessageBox.Show(Msg, "提示", MessageBoxButton.OK, false);
        }

        private void WriteLog(string msg)
        {
            LogHelper.Info(msg);
        }
    }
}
