/*
 * Subclasses the WPF Label without adding any members or behavior.
 */
namespace StockPC.ViewModelsKLine
{
    public class LabelCompatible : System.Windows.Controls.Label
    {
        public LabelCompatible()
            : base()
        {

        }
    }
}
