/*
 * Downloads one day of minute quotes for a stock and turns each minute into a record with its
 * time, price, that minute's volume and running turnover. The reply text has its variable prefix
 * removed, the nested data node is deserialized, and each space-separated line is parsed in order.
 * Two running totals carry state from one line to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StockPC.Models;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Utilities;

namespace StockPC.ViewModelsKLine
{
    public class ChartViewModel
    {
        public List<RealTimeDataViewModel> loadBarSeries(string exchangeCD, string stockCode, int liss)
        {
            List<RealTimeDataViewModel> realData = new List<RealTimeDataViewModel>();
            try
            {
                string code = exchangeCD + stockCode;

                string url = string.Format("http://{2}:{3}/appstock/app/minute/query?_var=min_data_{0}&code={1}&r=0.4298343683547474", code, code, Comm.ServerHelper.SitePath.HistoryQuotesIP, Comm.ServerHelper.SitePath.HistoryQuotesIPPort);
                string rd = HttpHelper.getData(url, "utf-8");
                // The reply is a script assignment beginning min_data_<code>=, so removing that
                // prefix leaves JSON that JObject can parse.
                string TODAY = "min_data_" + code + "=";
                rd = Newtonsoft.Json.Linq.JObject.Parse(rd.Replace(TODAY, ""))["data"][code]["data"].ToString();
                RealTimeViewModel rtviewmodel = JsonConvert.DeserializeObject<RealTimeViewModel>(rd);
                if (rtviewmodel != null && rtviewmodel.data != null && rtviewmodel.data.Count > 0)
                {
                    // The feed gives cumulative volume, so each minute's volume is its total minus
                    // the previous total.
                    double totalvol = 0.0;
                    double totalTurnoverdata = 0.0;
                    foreach (string line in rtviewmodel.data)
                    {
                        List<string> templist = line.Split(new string[] { " " }, StringSplitOptions.None).ToList<string>();
                        RealTimeDataViewModel vb = new RealTimeDataViewModel();
                        // The fields are time as HHmm, price and cumulative volume. Appending "00"
                        // seconds turns a field such as 0931 into a full yyyyMMddHHmmss stamp on
                        // the record's date.
                        vb.RealTime = DateTime.ParseExact(rtviewmodel.date + templist[0] + "00", "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                        vb.Price = Convert.ToDouble(templist[1], System.Globalization.CultureInfo.InvariantCulture);
                        vb.TotalVolume = Convert.ToDouble(templist[2], System.Globalization.CultureInfo.InvariantCulture);
                        // When liss is 4, the cumulative figure is divided by 100 and rounded
                        // before differencing, and TotalVolume is stored in that unit. For
                        // example, totals of 1000 then 1500 give volumes of 10 and 5, and would
                        // otherwise give 1000 and 500.
                        if (liss == 4)
                        {
                            vb.Volume = (Math.Round(vb.TotalVolume / 100.00, 0) - totalvol);
                            totalvol = Math.Round(vb.TotalVolume / 100.00, 0);
                            vb.TotalVolume = Math.Round(vb.TotalVolume / 100.00, 0);
                        }
                        else
                        {
                            vb.Volume = (vb.TotalVolume - totalvol);
                            totalvol = vb.TotalVolume;
                        }
                        vb.TurnOver = vb.Price * vb.Volume;
                        vb.TotalTurnOver = totalTurnoverdata + vb.TurnOver;
                        totalTurnoverdata = vb.TotalTurnOver;
                        realData.Add(vb);
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, such as a short line or a field that won't parse, is logged and
                // gives an empty list, which callers take as no data rather than a partial day.
                LogHelper.Info(e.Message);
                realData.Clear();
            }
            return realData;
        }
    }
}
