/*
 * Acts as one process-wide hub that lets view models signal each other without holding references
 * to each other. Publishers call the Do or Send methods on the shared instance, which raise the
 * matching event on the same thread and only when it has subscribers. Subscribers attach to the
 * events on Instance(), and they must do so before the publisher calls, since nothing is queued.
 */
using StockPC.ViewModels.ViewModel;
using Utilities;

namespace StockPC.ViewModels
{
    public class CommHelper
    {
        public delegate void StoketSendHandel(StockViewModel stock);
        public event StoketSendHandel StoketSendEvent;

        public event StoketSendHandel SelectStockEvent;

        public delegate void UpdatePwsHandel();
        public event UpdatePwsHandel UpdatePwsSussEvent;

        public delegate void ShowSellHander();
        public event ShowSellHander ShowSellEvent;

        /// <summary>
        /// The two ints and the message are passed to subscribers as received; this class gives
        /// them no meaning.
        /// </summary>
        public delegate void TradeHandel(int type, int TradeType, string msg);
        public event TradeHandel TradeHandelEvent;

        private static CommHelper _Instance;
        /// <summary>
        /// Creates the instance lazily on the first call, and every later call returns that same
        /// object.
        /// </summary>
        public static CommHelper Instance()
        {
            if (_Instance == null)
            {
                _Instance = new CommHelper();
            }
            return _Instance;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        private CommHelper() { }
        /// <summary>
        /// 发射股票代码
        /// </summary>
        /// <param name="stock"></param>
        public void SendStoket(StockViewModel stock)
        {
            // The null check keeps a publish with no subscribers from throwing; the handlers run
            // synchronously before this method returns.
            if (StoketSendEvent != null)
            {
                StoketSendEvent(stock);
            }
        }

        /// <summary>
        /// 查看K线图
        /// </summary>
        /// <param name="stock"></param>
        public void DoSelectStockEvent(StockViewModel stock)
        {
            if (SelectStockEvent != null)
            {
                SelectStockEvent(stock);
            }
        }

        public void DoUpdatePwsSussEvent()
        {
            if (UpdatePwsSussEvent != null)
            {
                UpdatePwsSussEvent();
            }
        }
     
        public void DoTradeHandelEvent(int type, int tradType, string msg)
        {
            if (TradeHandelEvent != null)
            {
                TradeHandelEvent(type, tradType, msg);
            }
        }
        public void DoShowSellEvent()
        {
            if (ShowSellEvent != null)
            {
                ShowSellEvent();
            }
        }
    }
}
