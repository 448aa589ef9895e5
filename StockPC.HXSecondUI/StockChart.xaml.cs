/*
 * The chart view that MainWindow shows in place of the quote list. Each stock raised through
 * CommEventHelper's MouseDoubleClickEvent gets a new K-line view model (daily bars first) and a
 * new intraday model; the previous intraday model's refresh timer is stopped, and the current one
 * runs only while this view is visible. The quote panel shows the stock, the side grid the
 * watchlist. The back button returns to the quote list through DoKLineBackEvent, and the trade
 * panel's ShowMin event adds or removes the third (MACD) pane, and while day bars are shown each
 * pushed quote goes to the K-line model's SxKChar to move the newest bar.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Abt.Controls.SciChart;
using Abt.Controls.SciChart.Model.DataSeries;
using Abt.Controls.SciChart.Visuals.RenderableSeries;
using StockPC.ViewModelsKLine;

namespace StockPC.HXSecondUI
{
    /// <summary>
    /// StockChart.xaml 的交互逻辑
    /// </summary>
    public partial class StockChart : UserControl
    {
        private StockViewModel _stock;
        private CreateMultiPaneStockChartsViewModel _kLineModel;
        private RealTimeChartDataModel _realTimeModel;

        public StockChart()
        {
            InitializeComponent();
            CommEventHelper.Instance().MouseDoubleClickEvent += ShowStock;
            CommEventHelper.Instance().ShowMin += ShowMin;
            CommHelper.Instance().StoketSendEvent += stock => { if (_kLineModel != null && _kLineModel.IsOneDaySelected) _kLineModel.SxKChar(stock); };
        }

        /// <summary>
        /// Loads both charts for the stock and marks its favourite state as the row menu does,
        /// from the watchlist.
        /// </summary>
        private void ShowStock(StockViewModel stock)
        {
            if (stock == null) return;
            _stock = stock;
            stock.IsOptionalStock = QuotaTabControlViewModel.Instance().OptList.Any(o => o.StockCode == stock.StockCode);
            QuotePanel.DataContext = stock;
            QuotePanel.SetImage(stock.IsOptionalStock);

            if (_kLineModel != null) _kLineModel.StopUpdate();
            _kLineModel = new CreateMultiPaneStockChartsViewModel(stock, EnumBarType._1day);
            KLineChart.DataContext = _kLineModel;

            if (_realTimeModel != null) _realTimeModel.StopUpdate();
            _realTimeModel = new RealTimeChartDataModel(stock);
            if (RealTimeSurface.ActualHeight > 0) _realTimeModel.WindowSizeChanged(RealTimeSurface.ActualHeight);
            if (!IsVisible) _realTimeModel.StopTimer();
            RealTimeChart.DataContext = _realTimeModel;
        }

        private void ShowMin(bool isMin)
        {
            if (_kLineModel == null) return;
            if (isMin) _kLineModel.AddThrid();
            else _kLineModel.RemoveThrid();
        }

        private void Back_Click(object sender, RoutedEventArgs e)
        {
            CommEventHelper.Instance().DoKLineBackEvent(_stock);
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (_realTimeModel == null) return;
            if ((bool)e.NewValue) _realTimeModel.StartTimer();
            else _realTimeModel.StopTimer();
        }

        private void RealTimeSurface_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_realTimeModel != null) _realTimeModel.WindowSizeChanged(e.NewSize.Height);
        }
    }

    /// <summary>
    /// Pairs each bound data series with a line series (a column series with the parameter
    /// "Column") for a surface's SeriesSource.
    /// </summary>
    public class SeriesSourceConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var list = new ObservableCollection<IChartSeriesViewModel>();
            foreach (var series in values.OfType<IDataSeries>())
            {
                IRenderableSeries renderSeries = "Column".Equals(parameter)
                    ? (IRenderableSeries)new FastColumnRenderableSeries()
                    : new FastLineRenderableSeries();
                list.Add(new ChartSeriesViewModel(series, renderSeries));
            }
            return list;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
