/*
 * Data shapes for intraday records: a date with raw string rows, and one parsed minute record. The
 * chart model uses RealTime as the X key, Price and Volume as plotted values, and TotalTurnOver /
 * TotalVolume as the average price.
 */
using Abt.Controls.SciChart;
using Abt.Controls.SciChart.Model.DataSeries;
using Abt.Controls.SciChart.Visuals;
using Abt.Controls.SciChart.Visuals.Axes;
using Abt.Controls.SciChart.Visuals.RenderableSeries;
using Newtonsoft.Json.Linq;
using StockPC.Models;
using StockPC.WebScoketKLine;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Utilities;

namespace StockPC.ViewModelsKLine
{
    public class RealTimeViewModel 
    {
        public string date { get; set; }
        public List<string> data { get; set; }
    }
    public class RealTimeDataViewModel
    {
        public DateTime RealTime { get; set; }
        public double Price { get; set; }
        public double Volume { get; set; }
        public double TurnOver { get; set; }
        /// <summary>
        /// These hold running session totals, which is why their ratio is the average price so far.
        /// </summary>
        public double TotalVolume { get; set; }
        public double TotalTurnOver { get; set; }
    }
}
