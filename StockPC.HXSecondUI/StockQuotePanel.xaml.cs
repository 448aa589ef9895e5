/*
 * Shows a stock's quote line with two buttons that mark or unmark the bound StockViewModel as a
 * favourite. Each click handler reads the view model from DataContext. It stops there if the view
 * model is missing or its Type is 0. Otherwise it flips IsOptionalStock, sends a command code with
 * the stock code through ServerHelper, and switches which image is shown. SetImage lets outside
 * code set the same image state directly.
 */
using StockPC.ViewModelsKLine;
using StockPC.ViewModelsKLine.Comm;
using System;
using System.Windows;
using System.Windows.Controls;



namespace StockPC.HXSecondUI
{
    /// <summary>
    /// StockQuotePanel.xaml 的交互逻辑
    /// </summary>
    public partial class StockQuotePanel : UserControl
    {
        public StockQuotePanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Exactly one image is visible at a time: true shows imgopt and false shows imgUNopt.
        /// </summary>
        public void SetImage(bool isOptional)
        {
            if (isOptional)
            {
                imgopt.Visibility = Visibility.Visible;
                imgUNopt.Visibility = Visibility.Collapsed;
            }
            else
            {
                imgopt.Visibility = Visibility.Collapsed;
                imgUNopt.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// The imgopt button removes the favourite. Code 4002 is sent only if the stock was marked,
        /// but the images switch to the unmarked state either way.
        /// </summary>
        private void btnpot_Click(object sender, RoutedEventArgs e)
        {
            var stock = this.DataContext as StockViewModel;
            if (stock == null) return;
            if (stock.Type == 0) return;
            if (stock.IsOptionalStock)
            {
                stock.IsOptionalStock = false;
                ServerHelper.SendCommCode1(4002, stock.StockCode);
            }
           
            imgopt.Visibility = Visibility.Collapsed;
            imgUNopt.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The imgUNopt button adds the favourite. Code 4001 is sent only if the stock was not yet
        /// marked. A Type 0 stock leaves both the flag and the images unchanged.
        /// </summary>
        private void btnunpot_Click(object sender, RoutedEventArgs e)
        {
            var stock = this.DataContext as StockViewModel;
            if (stock == null) return;
            if (stock.Type == 0) return;
            if (!stock.IsOptionalStock)
            {
                ServerHelper.SendCommCode1(4001, stock.StockCode);
                stock.IsOptionalStock = true;
            }
            
            imgopt.Visibility = Visibility.Visible;
            imgUNopt.Visibility = Visibility.Collapsed;
        }
    }
}
