/*
 * Fetches one stock's minute-by-minute quotes for the current day from a web quote endpoint and
 * turns each minute into a RealTimeDataViewModel. The reply is a JavaScript assignment, so its
 * prefix is stripped before JSON parsing. Each data line is split on spaces into time, price and
 * cumulative volume. Per-minute volume and turnover are derived by differencing and running sums
 * kept across the loop. Any exception is logged and the caller gets whatever records were built
 * before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Utilities;
using Newtonsoft.Json.Linq;
using System.Globalization;

namespace StockPC.ViewModels
{
    public class ChartViewModel
    {
        public List<RealTimeDataViewModel> loadBarSeries(string exchangeCD, string stockCode)
        {
            List<RealTimeDataViewModel> realData = new List<RealTimeDataViewModel>();
            try
            {
                // The exchange code and stock code are joined, and the result is both the query
                // parameter and the JSON key read back below.
                string code = exchangeCD + stockCode;

                //一次性返回当天每分钟实时成交数据
                string reply = HttpHelper.getData(string.Format("http://web.ifzq.gtimg.cn/appstock/app/minute/query?_var=min_data_{0}&code={1}&r=0.4298343683547474", code, code), "utf-8");
                string prefix = "min_data_" + code + "=";
                var o = JObject.Parse(reply.Replace(prefix, ""));
                // Only the per-minute payload under data.{code}.data is deserialized; a missing
                // key throws and ends in the catch block.
                RealTimeViewModel vm = JsonConvert.DeserializeObject<RealTimeViewModel>(o["data"][code]["data"].ToString());
                if (vm != null && vm.data != null && vm.data.Count > 0)
                {
                    double totalVolume = 0;
                    double totalTurnOver = 0;

                    foreach (string line in vm.data)
                    {
                        List<string> fields = line.Split(' ').ToList();
                        RealTimeDataViewModel record = new RealTimeDataViewModel();
                        // vm.date plus the first field plus "00" seconds must form exactly
                        // yyyyMMddHHmmss, or ParseExact throws and the remaining lines are
                        // skipped.
                        record.RealTime = DateTime.ParseExact(vm.date + fields[0] + "00", "yyyyMMddHHmmss", CultureInfo.CurrentCulture);
                        record.Price = Convert.ToDouble(fields[1], CultureInfo.InvariantCulture);
                        record.TotalVolume = Convert.ToDouble(fields[2], CultureInfo.InvariantCulture);//成交量：手
                        // The feed's volume is cumulative, so this minute's volume is the
                        // difference from the previous line: cumulative 100 then 250 gives 150.
                        record.Volume = record.TotalVolume - totalVolume;
                        totalVolume = record.TotalVolume;
                        // Turnover is estimated from the minute's price: price 10.5 and volume 150
                        // give 1575, added to the running total.
                        record.TurnOver = record.Price * record.Volume ;
                        record.TotalTurnOver = totalTurnOver + record.TurnOver;
                        totalTurnOver = record.TotalTurnOver;
                        realData.Add(record);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(ex.Message);
            }
            return realData;
        }      
    }
}
