using System.ComponentModel;

namespace StockPC.ViewModelsKLine
{
    /// <summary>
    /// Base of the chart view models: raises PropertyChanged for the named property.
    /// </summary>
    public class BaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
