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

        /// <summary>
        /// True when the order state is one of DealState, so the order can still be cancelled.
        /// </summary>
        public static bool CanCancel(int state)
        {
            return state == (int)DealState.UnDeal || state == (int)DealState.PartDeal || state == (int)DealState.Commit;
        }
    }
}
