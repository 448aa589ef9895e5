/*
 * Provides a process-wide event hub and a message sink for server messages. CommHelper is a single
 * lazily created instance whose Send and Do methods raise events. Through it, views pass a chosen
 * stock, a password-change success, a show-sell request or a trade result without holding
 * references to each other. Each raise checks for subscribers first, so raising an event with none
 * does nothing. WebscoketMessageInfo is also created once, by Instance(). Its constructor hooks
 * the WebScoketHelper events so that trade and quote messages pop up in a message box and error
 * messages are written to the log.
 */
using StockPC.Models;

namespace StockPC.ViewModelsKLine
{
    public class CommHelper
    {
        /// <summary>
        /// Holds the single instance. It is created on the first call to Instance() and reused
        /// after that.
        /// </summary>
        private static CommHelper _Instance;

        public delegate void StoketSendHandel(StockViewModel stock);
        public event StoketSendHandel StoketSendEvent;
        public event StoketSendHandel SelectStockEvent;

        public event StoketSendHandel SelectStockEventTab;

        public delegate void UpdatePwsHandel();
        public event UpdatePwsHandel UpdatePwsSussEvent;

        public delegate void ShowSellHander();
        public event ShowSellHander ShowSellEvent;

        /// <summary>
        /// The delegate passes the two integer codes and the message on unchanged to subscribers.
        /// </summary>
        public delegate void TradeHandel(int type, int TradeType, string msg);
        public event TradeHandel TradeHandelEvent;

        public static CommHelper Instance()
        {
            if (_Instance == null)
            {
                _Instance = new CommHelper();
            }
            return _Instance;
        }

        private CommHelper()
        {
        }

        public void SendStoket(StockViewModel stock)
        {
            if (StoketSendEvent!=null)
            {
                // Handlers run on the calling thread, in subscription order.
                StoketSendEvent(stock);
            }
        }

        public void DoSelectStockEvent(StockViewModel stock)
        {
            if (SelectStockEvent != null)
            {
                SelectStockEvent(stock);
            }
        }

        public void DoSelectStockEventTab(StockViewModel stock)
        {
            if (SelectStockEventTab != null)
            {
                SelectStockEventTab(stock);
            }
        }

        /// <summary>
        /// 修改密码成功
        /// </summary>
        public void DoUpdatePwsSussEvent()
        {
            if (UpdatePwsSussEvent != null)
            {
                UpdatePwsSussEvent();
            }
        }

        public void DoTradeHandelEvent(int type, int tradType,string msg)
        {
            if (TradeHandelEvent != null)
            {
                TradeHandelEvent(type, tradType, msg);
            }
        }

        public void DoShowSellEvent()
        {
            if(ShowSellEvent != null)
            {
                ShowSellEvent();
            }
        }
    }



    public class WebscoketMessageInfo
    {
        /// <summary>
        /// Takes the shared WebScoketHelper at construction. Its events are hooked in the
        /// constructor.
        /// </summary>
        WebScoketKLine.WebScoketHelper wsh = WebScoketKLine.WebScoketHelper.GetInstance();


        public static WebscoketMessageInfo _WebscoketMessageInfo;

        public static WebscoketMessageInfo Instance()
        {
            if (_WebscoketMessageInfo == null)
            {
                _WebscoketMessageInfo = new WebscoketMessageInfo();
            }
            return _WebscoketMessageInfo;
        }

        /// <summary>
        /// Removing each handler before adding it keeps handlers from being subscribed twice to the
        /// shared helper.
        /// </summary>
        private WebscoketMessageInfo()
        {
            wsh.MessageBoxTradeShow -= ErrorTradeMesShow;
            wsh.MessageBoxQuotesShow -= ErrorQuotesMesShow;
            wsh.MessageBoxTradeShow += ErrorTradeMesShow;
            wsh.MessageBoxQuotesShow += ErrorQuotesMesShow;
            wsh.MesError -= WriteLog;
            wsh.MesError += WriteLog;
        }

        private void ErrorQuotesMesShow(string Msg)
        {
            // Quote and trade messages are shown the same way, with the same caption.
            Utilities.StockMessageBox.Show(Msg, "提示");
        }

        private void ErrorTradeMesShow(string Msg)
        {
            Utilities.StockMessageBox.Show(Msg, "提示");
        }

        private void WriteLog(string msg)
        {
            // Error messages go only to the log and are not shown to the user.
            Utilities.LogHelper.Info(msg);
        }
    }

}
