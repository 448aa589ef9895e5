namespace StockPC.ViewModelsKLine.Indicator
{
    /// <summary>
    /// 数据基类。
    /// </summary>
    public interface ISeries
    {
        /// <summary>   类似数组大小。 </summary>
        int Count { get; }

        /// <summary>   数组的索引： [] </summary>
        /// <value> 实时情况下，返回的是this[AvailableCount - 1 - index]的值
        /// 历史情况下，如在AnalySteps会重复计算周期内，返回的是this[Count -1 - index]的值 </value>
        /// <param name="index">0 based index of element to retrieve, negative numbers 
        /// start at the end and move towards the start.</param>
        double this[int index] { get; }

        /// <summary>   得到数组（.Ago(n)）
        /// n的有效范围是从 0 到AvailableCount - 1
        /// 实时情况下，返回的是this[AvailableCount - 1 - n]的值
        /// 历史情况下，如在AnalySteps会重复计算周期内，返回的是this[Count -1 - n]的值  </summary>
        /// <param name="n">Zero indicates current value, 1 indicates a value one bar ago.</param>
        /// <returns>Value of the specified bar.</returns>
        double Ago(int n);
    }
}
