/*
 * Holds one shared view model with a list of account wrappers and the item selected in it. Callers
 * reach it through Instance, which creates it on the first call and returns the same object
 * afterwards.
 */
using System.Collections.ObjectModel;
using StockPC.Models;
using MicroMvvm;
namespace StockPC.ViewModelsKLine.ViewModel
{
    public class FoundsViewModel : ObservableObject
    {
        private FoundsViewModel() { }
        private static FoundsViewModel _instance;
        private FoundModelViewModel _SelectItem;
        public static FoundsViewModel Instance()
        {
            if (_instance == null)
            {
                _instance = new FoundsViewModel();
            }

            return _instance;
        }

        /// <summary>
        /// The collection starts empty rather than null, so bindings can attach before any data
        /// arrives. Its own change events cover adds and removes, while the setter covers replacing
        /// the whole list.
        /// </summary>
        private ObservableCollection<FoundModelViewModel> _Founds = new ObservableCollection<FoundModelViewModel>();

        public FoundModelViewModel SelectItem
        {
            get { return _SelectItem; }
            set
            {
                // This is a reference comparison, so reselecting the same wrapper raises nothing.
                if (_SelectItem != value)
                {
                    _SelectItem = value;
                    RaisePropertyChanged("SelectItem");
                }
            }
        }


        public ObservableCollection<FoundModelViewModel> Founds
        {
            get
            {

                return _Founds;
            }
            set
            {
                if (_Founds != value)
                {
                    _Founds = value;
                    RaisePropertyChanged("Founds");

                }
            }
        }
        

        

    }
}
