/*
 * A process-wide event hub. The single instance from Instance() exposes events for stock-list
 * double-clicks, stock selection, returning from the K-line view and several requests that carry a
 * bool. Each Do method raises its event synchronously on the caller's thread. Publishers and
 * subscribers share only this instance, so a subscriber must attach before the matching Do call or
 * it misses that event.
 */
using StockPC.ViewModelsKLine;

/**
 * 所有在股票列表的双机事件统一通过次类广播
 **/
namespace StockPC.HXSecondUI
{
    public class CommEventHelper
    {
        /// <summary>
        /// Created on the first Instance() call and kept for the life of the process. Because the
        /// constructor is private, Instance() is the only way to get the object.
        /// </summary>
        private static CommEventHelper _Instance;

        public delegate void MouseDoubleClick(StockViewModel stock);

        public delegate void ShouSuoQuest(bool istrue);

        public event MouseDoubleClick MouseDoubleClickEvent;//列表双击事件

        public event MouseDoubleClick SelectStockEvent;//在左则列表中选择一个股票

        public event MouseDoubleClick KLineBackEvent;//返回分析页面

        public event ShouSuoQuest ShouSuoEvent;//查询指数窗口

        public event ShouSuoQuest KLineShouSuoEvent;

        public event ShouSuoQuest ShowMin;//窗口最大化流为最小化

        public static CommEventHelper Instance()
        {
            if (_Instance == null)
            {
                _Instance = new CommEventHelper();
            }
            return _Instance;
        }

        private CommEventHelper()
        {
        }

        /// <summary>
        /// Raises nothing when no handler is attached. Handlers run in the order they subscribed,
        /// and an exception in one handler stops the rest and passes up to the caller.
        /// </summary>
        public void DoMouseDoubleClick(StockViewModel stock)
        {
            if (MouseDoubleClickEvent != null)
            {
                MouseDoubleClickEvent(stock);
            }
        }



        public void DoSelectStockEvent(StockViewModel stock)
        {
            if (SelectStockEvent != null)
            {
                SelectStockEvent(stock);
            }
        }

        public void DoKLineBackEvent(StockViewModel stock)
        {
            if (KLineBackEvent != null)
            {
                KLineBackEvent(stock);
            }
        }

        public void DoShouSuoQuest(bool istrue)
        {
            if (ShouSuoEvent != null)
            {
                ShouSuoEvent(istrue);
            }
        }

        public void DoKLineShouSuoQuest(bool istrue)
        {
            if (KLineShouSuoEvent != null)
            {
                KLineShouSuoEvent(istrue);
            }
        }

        /// <summary>
        /// The meaning of istrue is left to the subscribers; the value is passed through unchanged.
        /// </summary>
        public void DoShowMinOrMax(bool istrue)
        {
            if (ShowMin != null) ShowMin(istrue);
        }
    }
}
