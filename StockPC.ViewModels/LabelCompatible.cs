/*
 * A plain WPF Label subclass that adds no members or behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace StockPC.ViewModels
{
    public class LabelCompatible : System.Windows.Controls.Label
    {
        public LabelCompatible()
            : base()
        {
        }
    }
}
