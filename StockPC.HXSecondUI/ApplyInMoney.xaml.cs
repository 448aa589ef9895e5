/*
 * Code-behind for the deposit form. It fills the PayType selector with a fixed list of bank names,
 * which is held in an instance field and attached once in the constructor.
 */
using StockPC.ViewModelsKLine;
using StockPC.ViewModelsKLine.ViewModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace StockPC.HXSecondUI
{
    /// <summary>
    /// ApplyInMoney.xaml 的交互逻辑
    /// </summary>
    public partial class ApplyInMoney : UserControl
    {
        public ApplyInMoney()
        {
            InitializeComponent();
            // PayType is created by InitializeComponent, so this assignment must come after that
            // call. The list is already filled because field initializers run before the
            // constructor body.
            PayType.ItemsSource = _listPayType;
        }


        /// <summary>
        /// Banks appear in the selector in this order, and each control instance gets its own list.
        /// </summary>
        List<string> _listPayType = new List<string>()
        {
            "工商银行",
            "建设银行",
            "农业银行",
            "招商银行",
            "交通银行",
            "中国银行",
            "光大银行",
            "民生银行",
            "兴业银行",
            "中信银行",
            "广发银行",
            "浦发银行",
            "平安银行",
            "华夏银行",
            "宁波银行",
            "东亚银行",
            "上海银行",
            "中国邮储银行",
            "南京银行",
            "上海农商行",
            "渤海银行",
            "成都银行",
            "北京银行",
            "徽商银行",
            "天津银行",
            "北京农商银行",
            "中国银联"
        };

    }
}
