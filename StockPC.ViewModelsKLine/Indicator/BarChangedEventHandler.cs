#region



#endregion

namespace StockPC.ViewModelsKLine.Indicator
{
    /// <summary>   Event handler. Called by bar for bar changed. </summary>
    public delegate void BarChangedEventHandler();
}
