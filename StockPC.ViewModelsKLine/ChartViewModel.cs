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
        public List<RealTimeDataViewModel> loadBarSeries(string exchangeCD, string stockCode, int boardCode)
        {
            List<RealTimeDataViewModel> realData = new List<RealTimeDataViewModel>();
            try
            {
                string code = exchangeCD + stockCode;

                string url = string.Format("http://{2}:{3}/appstock/app/minute/query?_var=min_data_{0}&code={1}&r=0.4298343683547474", code, code, Comm.ServerHelper.SitePath.HistoryQuotesIP, Comm.ServerHelper.SitePath.HistoryQuotesIPPort);
                string reply = HttpHelper.getData(url, "utf-8");
                // The reply is a script assignment beginning min_data_<code>=, so removing that
                // prefix leaves JSON that JObject can parse.
                string varPrefix = "min_data_" + code + "=";
                reply = Newtonsoft.Json.Linq.JObject.Parse(reply.Replace(varPrefix, ""))["data"][code]["data"].ToString();
                RealTimeViewModel rtviewmodel = JsonConvert.DeserializeObject<RealTimeViewModel>(reply);
                if (rtviewmodel != null && rtviewmodel.data != null && rtviewmodel.data.Count > 0)
                {
                    // The feed gives cumulative volume, so each minute's volume is its total minus
                    // the previous total.
                    double totalvol = 0.0;
                    double totalTurnoverdata = 0.0;
                    foreach (string line in rtviewmodel.data)
                    {
                        List<string> fields = line.Split(new string[] { " " }, StringSplitOptions.None).ToList<string>();
                        RealTimeDataViewModel record = new RealTimeDataViewModel();
                        // The fields are time as HHmm, price and cumulative volume. Appending "00"
                        // seconds turns a field such as 0931 into a full yyyyMMddHHmmss stamp on
                        // the record's date.
                        record.RealTime = DateTime.ParseExact(rtviewmodel.date + fields[0] + "00", "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                        record.Price = Convert.ToDouble(fields[1], System.Globalization.CultureInfo.InvariantCulture);
                        record.TotalVolume = Convert.ToDouble(fields[2], System.Globalization.CultureInfo.InvariantCulture);
                        // When boardCode is 4, the cumulative figure is divided by 100 and rounded
                        // before differencing, and TotalVolume is stored in that unit. For
                        // example, totals of 1000 then 1500 give volumes of 10 and 5, and would
                        // otherwise give 1000 and 500.
                        if (boardCode == 4)
                        {
                            record.Volume = (Math.Round(record.TotalVolume / 100.00, 0) - totalvol);
                            totalvol = Math.Round(record.TotalVolume / 100.00, 0);
                            record.TotalVolume = Math.Round(record.TotalVolume / 100.00, 0);
                        }
                        else
                        {
                            record.Volume = (record.TotalVolume - totalvol);
                            totalvol = record.TotalVolume;
                        }
                        record.TurnOver = record.Price * record.Volume;
                        record.TotalTurnOver = totalTurnoverdata + record.TurnOver;
                        totalTurnoverdata = record.TotalTurnOver;
                        realData.Add(record);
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
