/*
 * Keeps one shared view model holding the collection of funds record wrappers. Instance creates it
 * on the first call and returns the same object after that.
 */
using System.Collections.ObjectModel;
using StockPC.Models;
using MicroMvvm;

using StockPC.ViewModelsKLine;
namespace StockPC.ViewModelsKLine.ViewModel
{
    public class JournalAccountViewModel : ObservableObject
    {
        private JournalAccountViewModel() { }
        /// <summary>
        /// The field is public, so it can be read or replaced directly. Instance only creates a new
        /// object when this field is null.
        /// </summary>
        public static JournalAccountViewModel _JournalAccountViewModel;
     
        public static JournalAccountViewModel Instance()
        {
            if (_JournalAccountViewModel == null)
            {
                _JournalAccountViewModel = new JournalAccountViewModel();
            }

            return _JournalAccountViewModel;
        }

        private ObservableCollection<FundsRecordViewMode> _Founds = new ObservableCollection<FundsRecordViewMode>();
        public ObservableCollection<FundsRecordViewMode> Founds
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
