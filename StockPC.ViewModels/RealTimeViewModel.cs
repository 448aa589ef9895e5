/*
 * Plain holder pairing a date string with a list of string values.
 */
using System.Collections.Generic;

namespace StockPC.ViewModels
{
    public class RealTimeViewModel
    {
        public string date
        { 
            get; 
            set; 
        }

        public List<string> data
        {
            get;
            set;
        }

    }
}
