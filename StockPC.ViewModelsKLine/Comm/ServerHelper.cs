/*
 * Holds process-wide connection state and the trade-server socket client, and turns a request
 * code, optionally with a contract id, into a JSON message sent over that client. The nested
 * ServerStatus keeps status text and a green or red brush for the trade and quotes servers in
 * static fields, so values set through any instance are shared by every reader. Both send methods
 * dereference tSClient, so it must be assigned before either is called.
 */
using System;
using System.Windows.Media;
using StockPC.WebScoketKLine;
using StockPC.Models;
using Newtonsoft.Json;

namespace StockPC.ViewModelsKLine.Comm
{
  public  class ServerHelper
    {
        public static TradeServerWSClient tSClient;

        public static SiteTemp SitePath = null;
        public static String GuidString = null;
        public static bool IsShowTh;
        public class ServerStatus
        {
            private static ServerStatus _instance = null;
           
            public static String TradeServerStatus;
            public static SolidColorBrush TradeForeground;
           
            public static String QuotesServerStatus;
            public static SolidColorBrush QuotesForeground;

            public static ServerStatus GetInstance()
            {
                if (_instance == null)
                {
                    _instance = new ServerStatus();
                }
                return _instance;
            }

            /// <summary>
            /// Sets the quotes-server status text and brush.
            /// </summary>
            public void QuestState(String Msg)
            {
                QuotesServerStatus = Msg;
                // Only an exact match with this status text turns the brush green; any other
                // message, null included, turns it red.
                if(Msg == "已连接")
                {
                    QuotesForeground = Brushes.Green;
                }else{
                    QuotesForeground = Brushes.Red;
                }

            }


            public void TradeState(String Msg)
            {
                // Sets the trade-server status, the counterpart of QuestState above.
                TradeServerStatus = Msg;
                if (Msg == "已连接")
                {
                    TradeForeground = Brushes.Green;
                }
                else
                {
                    TradeForeground = Brushes.Red;
                }
            }
        }

        //发送合约 无需参数 在Comm实现
        public static void SendCommCode(int code)
        {
            ReqComm reqComm = new ReqComm();

            reqComm.code = code;
            reqComm.data = new ParaContent();
            // data is set to a new ParaContent rather than left null, so this request serializes
            // with a data object even though it carries no parameters.
            String json = JsonConvert.SerializeObject(reqComm);

            tSClient.sendMessage(json);

        }

        //发送合约 有合约参数 在Comm2实现
        public static void SendCommCode1(int code,String contractId)
        {
            ReqComm2 reqComm = new ReqComm2();

            reqComm.code = code;
            reqComm.data = new ParaContent2();
            reqComm.data.contractId = contractId;

            String json = JsonConvert.SerializeObject(reqComm);
            tSClient.sendMessage(json);
        }
    }
}
