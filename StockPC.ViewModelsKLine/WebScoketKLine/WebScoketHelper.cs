/*
 * Shared event hub of the trade and quote sockets: connection status texts, messages for a box,
 * errors for the log, and the reconnect request raised when the user switches accounts.
 */
namespace StockPC.WebScoketKLine
{
    public class WebScoketHelper
    {
        public delegate void EventStringHandler(string str);

        public event EventStringHandler TradeServerServerStatus;

        public event EventStringHandler QuotesServerStatus;

        public event EventStringHandler MessageBoxTradeShow;

        public event EventStringHandler MessageBoxQuotesShow;

        public event EventStringHandler MesError;

        public event System.Action ReconnectionEvent;

        private static readonly WebScoketHelper _instance = new WebScoketHelper();

        public static WebScoketHelper GetInstance()
        {
            return _instance;
        }

        public void DoTradeServerStatus(string str) { TradeServerServerStatus?.Invoke(str); }

        public void DoQuotesServerStatus(string str) { QuotesServerStatus?.Invoke(str); }

        public void DoMessageBoxTradeShow(string str) { MessageBoxTradeShow?.Invoke(str); }

        public void DoMessageBoxQuotesShow(string str) { MessageBoxQuotesShow?.Invoke(str); }

        public void DoMesError(string str) { MesError?.Invoke(str); }

        /// <summary>
        /// Drops the trade connection and asks the login view to connect and log in again.
        /// </summary>
        public void Reconnection()
        {
            TradeServerWSClient.Instance().destroy();
            ReconnectionEvent?.Invoke();
        }
    }
}
