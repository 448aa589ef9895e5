/*
 * One bar: its minute, price and volume, plus turnover and running totals; the chart model divides
 * TotalTurnOver by TotalVolume to get the average line.
 */
using System;

namespace StockPC.ViewModels
{
    public class RealTimeDataViewModel
    {
        public DateTime RealTime
        {
            get;
            set;
        }

        public Double Price
        {
            get;
            set;
        }

        public Double Volume
        {
            get;
            set;
        }

        public Double TurnOver
        {
            get;
            set;
        }

        public Double TotalVolume
        {
            get;
            set;
        }

        public Double TotalTurnOver
        {
            get;
            set;
        }
    
    }
}
