/*
 * The trade connection: a WebSocket to ws://{IP}:{IPPort}/ws carrying one JSON object per text
 * frame. Each reply is deserialized into the StockPC.Models model for its code and handed to the reply
 * helper that posts it to the main loop; text that is no known reply goes to a message box.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StockPC.Models;
using StockPC.Models.Result;
using StockPC.ViewModelsKLine;
using StockPC.WebScoketKLine.TCPCommunication;
using System;

namespace StockPC.WebScoketKLine
{
    public class TradeServerWSClient
    {
        private static TradeServerWSClient _instance;

        //回报处理类，每种一个
        internal static readonly LoginViewModelHelper LoginHelper = new LoginViewModelHelper();
        internal static readonly StockViewModelHelper StockHelper = new StockViewModelHelper();
        internal static readonly OrderViewModelHelper OrderHelper = new OrderViewModelHelper();
        internal static readonly PotionViewModelHelper PotionHelper = new PotionViewModelHelper();
        internal static readonly TradeViewModelHelper TradeHelper = new TradeViewModelHelper();
        internal static readonly FoundViewModelHelper FoundHelper = new FoundViewModelHelper();

        private readonly WSConnection conn = new WSConnection();

        private SiteTemp site;

        private TradeServerWSClient(SiteTemp site)
        {
            this.site = site;
            WebScoketHelper wsh = WebScoketHelper.GetInstance();
            conn.Received = Dispatch;
            conn.Error = wsh.DoMesError;
            conn.Closed = dropped =>
            {
                if (dropped)
                    wsh.DoTradeServerStatus("已断开");
            };
        }

        /// <summary>
        /// The one trade client; a non-null site points it at that site.
        /// </summary>
        public static TradeServerWSClient Instance(SiteTemp site = null, string mac = null)
        {
            if (_instance == null)
                _instance = new TradeServerWSClient(site);
            else if (site != null)
                _instance.site = site;
            return _instance;
        }

        /// <summary>
        /// Connects synchronously and tells whether the connection is open.
        /// </summary>
        public bool startServer(bool isReConnect)
        {
            bool ok = conn.Connect("ws://" + site.IP + ":" + site.IPPort + "/ws");
            WebScoketHelper.GetInstance().DoTradeServerStatus(ok ? "已连接" : "已断开");
            return ok;
        }

        public void sendMessage(string message)
        {
            conn.Send(message);
        }

        /// <summary>
        /// Called before lists are reloaded. The server sends each list whole in one message, so
        /// the client keeps no buffers to reset; each caller empties the lists it reloads itself.
        /// </summary>
        public void CreateNewList()
        {
        }

        public void destroy()
        {
            conn.Close();
            WebScoketHelper.GetInstance().DoTradeServerStatus("已断开");
        }

        public void Dispaly()
        {
            conn.Close();
            if (_instance == this)
                _instance = null;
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
                WebScoketHelper.GetInstance().DoMessageBoxTradeShow(text);
                return;
            }
            switch ((int?)jo["code"] ?? 0)
            {
                case 1000: LoginHelper.RevcLoginData(jo.ToObject<ResultLoginModel>()); break;
                case 1007: LoginHelper.RevcUpdatePswData(jo.ToObject<ResultUpdatePswModel>()); break;
                case 8001:
                case 4003: StockHelper.RevcStockInfoData(jo.ToObject<ResultStockModel>()); break;
                case 4000: StockHelper.RevcContratBllStockInfoData(jo.ToObject<ResultContractBllModel>()); break;
                case 4001: StockHelper.RevcContratAddStockInfoData(jo.ToObject<ResultContractBllModel1>()); break;
                case 4002: StockHelper.RevcContratDelStockInfoData(jo.ToObject<ResultContractBllModel1>()); break;
                case 8009: OrderHelper.RevcOrderData(jo.ToObject<ResultOrderInfoModel>()); break;
                case 8010: PotionHelper.RevcPotionData(jo.ToObject<ResultPostionModel>()); break;
                case 8011: TradeHelper.RevcOrderData(jo.ToObject<ResultTradeModel>()); break;
                case 1510: FoundHelper.RevcFoundData(jo.ToObject<ResultFoundModel>()); break;
                case 4090: OrderHelper.RevcDownOrderData(jo.ToObject<ResultOrderModel>()); break;
                case 4091: OrderHelper.RevcCannelOrderData(jo.ToObject<ResultOrderModel>()); break;
                case 8012: OrderHelper.RevcSendOrderData(jo.ToObject<ResultOrderModel>()); break;
                case 8013: PotionHelper.RevcSendPotionData(jo.ToObject<SendPostionModel>()); break;
                case 8014: TradeHelper.RevcSendTrderData(jo.ToObject<SentTradeModel>()); break;
                case 1511: FoundHelper.RevcSendFoundData(jo.ToObject<ResultFoundModel>()); break;
                default: WebScoketHelper.GetInstance().DoMessageBoxTradeShow((string)jo["message"] ?? text); break;
            }
        }
    }
}
