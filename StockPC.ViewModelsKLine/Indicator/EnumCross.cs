#region


#endregion

namespace StockPC.ViewModelsKLine.Indicator
{
    /// <summary>
    /// 判别哪根线穿过了另外一根先
    /// </summary>
    public enum EnumCross
    {
        /// <summary> 主动向上方穿透了被动线 </summary>
        Above,
        /// <summary> 主动向下方穿透了被动线</summary>
        Below,
        /// <summary> 没有穿越</summary>
        None
    }

    /// <summary>判定穿越点是如何计算的</summary>
    public enum EnumIndexOption
    {
        /// <summary> 穿越点有ActiveList决定 </summary> 
        Null,
        /// <summary>在改点的下一个点</summary>
        Next,
        /// <summary> 穿越上一个点正好在改点， PrevPoint</summary> 
        Prev
    }
}
