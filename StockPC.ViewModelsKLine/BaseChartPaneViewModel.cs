/*
 * Base view model for one pane of a multi-pane stock chart. It holds the pane's chart series
 * collection, axis label formats, height and flags for first, last and axis visibility, and it
 * raises property-change notifications that the view can bind to. Each pane keeps a reference to
 * the CreateMultiPaneStockChartsViewModel that created it. Derived panes fill
 * ChartSeriesViewModels in their constructors. They then keep those series current through
 * AddNewBar, after bars are appended, and UpdateLastBar, after the newest bar changes. SetNewDatas
 * is an optional hook whose base version does nothing.
 */
using Abt.Controls.SciChart;
using Abt.Controls.SciChart.Model.DataSeries;
using Abt.Controls.SciChart.Visuals.RenderableSeries;
using System.Collections.ObjectModel;


namespace StockPC.ViewModelsKLine
{
    public abstract class BaseChartPaneViewModel : MicroMvvm.ObservableObject
    {
        /// <summary>
        /// The stock the panes are drawn for; CreateMultiPaneStockChartsViewModel sets it.
        /// </summary>
        public static StockViewModel _stock;

        public string ChartName { get; set; }

        private bool _isFirstChartPane;
        /// <summary>
        /// Notifies on every set, even when the value is unchanged, unlike Height and
        /// AutoHideXAxis.
        /// </summary>
        public bool IsFirstChartPane
        {
            get { return _isFirstChartPane; }
            set { _isFirstChartPane = value; RaisePropertyChanged("IsFirstChartPane"); }
        }

        private bool _isLastChartPane;
        public bool IsLastChartPane
        {
            get { return _isLastChartPane; }
            set { _isLastChartPane = value; RaisePropertyChanged("IsLastChartPane"); }
        }

        /// <summary>
        /// Default pane height; a derived pane can set a smaller one.
        /// </summary>
        private double _height = 500;
        public double Height
        {
            get { return _height; }
            set
            {
                // Change notification is raised only when the value actually differs, which avoids
                // extra relayouts.
                if (value != _height)
                {
                    _height = value;
                    RaisePropertyChanged("Height");
                }
            }
        }

        const string DefaultAxisId = "COMMON_XAXISID";
        public int LastItemCount { get; set; }
        private CreateMultiPaneStockChartsViewModel _parentViewModel;

        public string TitleText { get; set; }

        /// <summary>
        /// Created once in the constructor, and the setter is private, so derived panes add series
        /// to it instead of replacing it.
        /// </summary>
        public ObservableCollection<IChartSeriesViewModel> ChartSeriesViewModels { get; private set; }

        public string YAxisTextFormatting { get; set; }
        public string XAxisTextFormatting { get; set; }

        private bool _autoHideXAxis;
        public bool AutoHideXAxis
        {
            get { return _autoHideXAxis; }
            set
            {
                if (value != _autoHideXAxis)
                {
                    _autoHideXAxis = value;
                    RaisePropertyChanged("AutoHideXAxis");
                }
            }
        }

        /// <summary>
        /// Only set to True for the PricePane
        /// <remarks>All Panes except the price pane will have their OHLC and Volume Series shifted
        /// at this point to be in alignment with the PricePane (Different dates or shifted slightly)</remarks>
        /// </summary>
        public bool ShowXAxis { get; set; }

        /// <summary>
        /// Hidden by default; a pane opts in by setting it to Visible.
        /// </summary>
        public System.Windows.Visibility IsShowList { get; set; } = System.Windows.Visibility.Collapsed;

        public BaseChartPaneViewModel(CreateMultiPaneStockChartsViewModel parentViewModel)
        {
            _parentViewModel = parentViewModel;
            ChartSeriesViewModels = new ObservableCollection<IChartSeriesViewModel>();
        }

        /// <summary>
        /// Implementations append chart points for bars beyond what they already show, using their
        /// current count as the start position.
        /// </summary>
        internal abstract void AddNewBar();

        /// <summary>
        /// Implementations replace the point for the newest bar with its current values without
        /// adding a point.
        /// </summary>
        internal abstract void UpdateLastBar();

        internal virtual void SetNewDatas(BarSeries prices) { }
    }
}
