/*
 * Defines a callback signature that takes one StockViewModel and returns nothing.
 */
namespace StockPC.ViewModelsKLine
{
    public delegate void ChangeDelegate(StockViewModel stock);
}
