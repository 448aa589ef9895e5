#region


#endregion

namespace StockPC.ViewModelsKLine
{
    /// <summary>
    /// K线数据类型
    /// </summary>
    public enum BarData
    {
        /// <summary>   收盘价 </summary>
        Close,
        /// <summary>开盘价格</summary>
        Open,
        /// <summary>最高价格</summary>
        High,
        /// <summary>最低价格</summary>
        Low,
        /// <summary>成交量</summary>
        Volume,
        /// <summary>成交额</summary>
        Turnover

    }
}
