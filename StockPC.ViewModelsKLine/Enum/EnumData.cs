namespace StockPC.ViewModelsKLine.Enum
{
    public class EnumData
    {
        /// <summary>
        /// 委托状态: order states that can still be cancelled, numbered as the server sends them.
        /// </summary>
        public enum DealState
        {
            Commit = 1,
            UnDeal = 2,
            PartDeal = 4
        }
    }
}
