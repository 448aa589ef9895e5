namespace StockPC.Models
{
    /// <summary>
    /// Account funds reply. data holds the single FoundModel for the user.
    /// </summary>
    public class ResultFoundModel
    {
        public int code { get; set; }
        public FoundModel data { get; set; }
        public int errorCode { get; set; }
        public string message { get; set; }
        public string serialNum { get; set; }
    }
    /// <summary>
    /// Fund summary. Every amount and ratio comes from the server and none is calculated here.
    /// </summary>
    public class FoundModel
    {
        /// <summary>
        /// 总配资
        /// </summary>
        public double allocate { get; set; }
        /// <summary>
        /// 配资余额
        /// </summary>
        public double allocateBalance { get; set; }
        /// <summary>
        /// 足够补充收取保证金余额
        /// </summary>
        public double allowGetFunds { get; set; }
        /// <summary>
        /// 可用资金
        /// </summary>
        public double allowUseFunds { get; set; }
        /// <summary>
        /// 余额
        /// </summary>
        public double balance { get; set; }

        /// <summary>
        /// 递延费用
        /// </summary>
        public double deferredCharges { get; set; }

        /// <summary>
        /// 浮动盈亏
        /// </summary>
        public double floatingFunds { get; set; }
        /// <summary>
        /// 最低保证金(强平线)
        /// </summary>
        public double forceLine { get; set; }
        /// <summary>
        /// 冻结资金
        /// </summary>
        public double frozenFunds { get; set; }
        /// <summary>
        /// 保证金
        /// </summary>
        public double margin { get; set; }
        /// <summary>
        /// 开仓费用
        /// </summary>
        public double openCost { get; set; }
        /// <summary>
        /// 持仓市值
        /// </summary>
        public double positionValue { get; set; }
        /// <summary>
        /// 总资金
        /// </summary>
        public double totalFunds { get; set; }
        /// <summary>
        /// 预警线
        /// </summary>
        public double warningLine { get; set; }

        /// <summary>
        /// 帐号
        /// </summary>
        public string userName { get; set; }
        /// <summary>
        /// 配资使用率
        /// </summary>
        public double marginUsed { get; set; }
        /// <summary>
        /// Has no description, unlike its neighbours. Leave it as it is, because the name must
        /// match the wire key.
        /// </summary>
        public double allocateUsed { get; set; }
        /// <summary>
        /// 盈亏占本金比
        /// </summary>
        public double gainAndLossRate { get; set; }
        /// <summary>
        /// 补仓线
        /// </summary>
        public double limitLine { get; set; }
        /// <summary>
        /// 平仓盈亏
        /// </summary>
        public double offsetGainAndLoss { get; set; }
        /// <summary>
        /// 预警线比例
        /// </summary>
        public double realWarningLine { get; set; }
        /// <summary>
        /// 强平线比例
        /// </summary>
        public double realForceLine { get; set; }
        /// <summary>
        /// 补足比例
        /// </summary>
        public double realLimitLine { get; set; }
        /// <summary>
        /// 盈亏比例
        /// </summary>
        public double totalProfitLoss { get; set; }
        /// <summary>
        /// These are public fields, not properties. Data binding and any code that reflects only
        /// over properties will not see them.
        /// </summary>
        public double useAllocateT1;
        public double allocateUsedT1;
        public double selfFunds;
        /// <summary>
        /// 资金使用率
        /// </summary>
        public int usePercent;
        
        /// <summary>
        /// 现金使用率(T+0权限)
        /// </summary>
        public int realUsePercent;
        /// <summary>
        /// These are fields too, and they have the same binding limits as the ones above.
        /// </summary>
        public double totalOutInGold;
        public double profitableBalance;
    }
}
