/*
 * Stand-in for the MVVM helper library (MicroMvvm), which no package registry here serves.
 * Written from its callers: view models derive from ObservableObject and raise change
 * notification by property name.
 */
using System.ComponentModel;

namespace MicroMvvm
{
    /// <summary>
    /// Base of the view models: raises PropertyChanged for the given property name.
    /// </summary>
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
