/*
 * Lists the K-line bar periods, from no period up to monthly bars.
 */
namespace StockPC.ViewModelsKLine
{
    /// <summary>
    /// K线周期
    /// </summary>
    public enum EnumBarType
    {
        /// <summary>
        /// _nope takes value 0, so an unset EnumBarType field reads as _nope.
        /// </summary>
        _nope,
        _5mins,
        _30mins,
        _60mins,
        _1day,
        _1week,
        _1month
    }
}
