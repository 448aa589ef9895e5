/*
 * Owns the quote connection. Subscriptions go out as RequestDataEntity frames
 * {"type":"1|2|3","data":"sh600000,sz000001"} (1 subscribe stocks, 2 unsubscribe, 3 subscribe
 * indexes). Stock quotes (type 1) and index quotes (type 3) go to StockViewModelHelper. When the
 * server drops the connection it is tried again every 3 seconds, and IsReattached tells the quote
 * grid to send its subscriptions again.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StockPC.Models;
using System;
using System.Collections.Generic;
using System.Threading;

namespace StockPC.WebScoketKLine
{
    public class ScoketManager
    {
        private static readonly ScoketManager _instance = new ScoketManager();

        public static ScoketManager GetInstance()
        {
            return _instance;
        }

        private QuotesServerWSClient client;

        /// <summary>
        /// True after the quote connection was made again; the quote grid resends and resets it.
        /// </summary>
        public bool IsReattached { get; set; }

        public bool StartQuotesSocket(SiteTemp site, string mac)
        {
            if (client != null)
                client.destroy();
            client = new QuotesServerWSClient(site);
            WebScoketHelper wsh = WebScoketHelper.GetInstance();
            QuotesServerWSClient current = client;
            current.conn.Received = Dispatch;
            current.conn.Error = wsh.DoMesError;
            current.conn.Closed = dropped =>
            {
                if (!dropped)
                    return;
                wsh.DoQuotesServerStatus("已断开");
                while (client == current)
                {
                    Thread.Sleep(3000);
                    if (client == current && current.startServer())
                    {
                        IsReattached = true;
                        wsh.DoQuotesServerStatus("已连接");
                        return;
                    }
                }
            };
            bool ok = current.startServer();
            wsh.DoQuotesServerStatus(ok ? "已连接" : "已断开");
            return ok;
        }

        public void SendSubscribeInfo(int type, string key)
        {
            client?.sendMessage(JsonConvert.SerializeObject(new RequestDataEntity { type = type.ToString(), data = key }));
        }

        public void SendSubscribeInfo(int type, List<string> keys)
        {
            SendSubscribeInfo(type, string.Join(",", keys));
        }

        private void Dispatch(string text)
        {
            JObject jo;
            try
            {
                jo = JObject.Parse(text);
            }
            catch (JsonException)
            {
                WebScoketHelper.GetInstance().DoMessageBoxQuotesShow(text);
                return;
            }
            switch ((int?)jo["type"] ?? 0)
            {
                case 1: TradeServerWSClient.StockHelper.RevcChangeStockInfoData(jo.ToObject<QuotationEntity>()); break;
                case 3: TradeServerWSClient.StockHelper.RevcChangeIndexData(jo.ToObject<QuotationEntityIdex>()); break;
                default: WebScoketHelper.GetInstance().DoMessageBoxQuotesShow((string)jo["message"] ?? text); break;
            }
        }
    }
}
