/*
 * The WebSocket connection under both sockets, and the quote connection built on it.
 * WSConnection connects synchronously, sends one UTF-8 text frame per message, and reads on its
 * own background thread, handing each whole message to Received and the end of the connection to
 * Closed (true when the other side or the network dropped it, false after Close).
 */
using StockPC.Models;
using StockPC.WebScoketKLine.TCPCommunication;
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;

namespace StockPC.WebScoketKLine
{
    /// <summary>
    /// 行情连接 ws://{QuotesIP}:{QuotesIPPort}/ws
    /// </summary>
    public class QuotesServerWSClient
    {
        /// <summary>
        /// Internal so ScoketManager can attach its Received, Error and Closed handlers before
        /// startServer connects.
        /// </summary>
        internal WSConnection conn = new WSConnection();

        private SiteTemp site;

        public QuotesServerWSClient(SiteTemp site)
        {
            this.site = site;
        }

        public bool startServer()
        {
            // Reads QuotesIP and QuotesIPPort from the stored site on every call. A null site
            // throws here.
            return conn.Connect("ws://" + site.QuotesIP + ":" + site.QuotesIPPort + "/ws");
        }

        public void sendMessage(string message)
        {
            conn.Send(message);
        }

        public void destroy()
        {
            conn.Close();
        }
    }
}

namespace StockPC.WebScoketKLine.TCPCommunication
{
    internal class WSConnection
    {
        private ClientWebSocket ws;

        private readonly object sendLock = new object();

        public Action<string> Received;

        public Action<bool> Closed;

        public Action<string> Error;

        public bool Connect(string url)
        {
            // Close clears ws first. The earlier socket's receive loop then no longer finds itself
            // current, so it reports Closed(false) and leaves disposal to Close.
            Close();
            ClientWebSocket socket = new ClientWebSocket();
            try
            {
                // A timeout after 5000 ms, or a socket that is not Open, counts as failure and
                // does not raise Error. Only exceptions reach Error.
                if (!socket.ConnectAsync(new Uri(url), CancellationToken.None).Wait(5000) || socket.State != WebSocketState.Open)
                {
                    socket.Dispose();
                    return false;
                }
            }
            catch (Exception e)
            {
                Error?.Invoke(url + " " + e.GetBaseException().Message);
                socket.Dispose();
                return false;
            }
            // ws is set only after a successful open. The loop receives its own socket so it can
            // later tell whether that socket is still current.
            ws = socket;
            new Thread(() => ReceiveLoop(socket)) { IsBackground = true }.Start();
            return true;
        }

        public void Send(string message)
        {
            try
            {
                // ClientWebSocket allows one send at a time, so the lock serializes frames from
                // concurrent callers.
                lock (sendLock)
                {
                    ws.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(message)), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
                }
            }
            catch (Exception e)
            {
                // Sending before Connect or after Close leaves ws null. The resulting
                // NullReferenceException is reported as "not connected" rather than thrown.
                Error?.Invoke("发送失败:" + (e is NullReferenceException ? "未连接" : e.GetBaseException().Message));
            }
        }

        public void Close()
        {
            ClientWebSocket socket = ws;
            ws = null;
            if (socket == null)
                return;
            try
            {
                // Closes only the output side, waiting up to 1000 ms. Errors are ignored because
                // the socket is disposed next regardless.
                socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).Wait(1000);
            }
            catch (Exception) { }
            socket.Dispose();
        }

        private void ReceiveLoop(ClientWebSocket socket)
        {
            byte[] buffer = new byte[8192];
            MemoryStream message = new MemoryStream();
            try
            {
                while (true)
                {
                    // Blocks this thread on each receive. A message longer than 8192 bytes arrives
                    // in parts, gathered in message until EndOfMessage.
                    WebSocketReceiveResult result = socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).Result;
                    if (result.MessageType == WebSocketMessageType.Close)
                        break;
                    message.Write(buffer, 0, result.Count);
                    if (!result.EndOfMessage)
                        continue;
                    string text = Encoding.UTF8.GetString(message.ToArray());
                    message.SetLength(0);
                    try
                    {
                        // A handler exception goes to Error and the loop keeps reading, so one bad
                        // message does not end the connection.
                        Received?.Invoke(text);
                    }
                    catch (Exception e)
                    {
                        Error?.Invoke(e.ToString());
                    }
                }
            }
            catch (Exception) { }
            // If ws still holds this socket, Close was never called, so the end came from the peer
            // or the network, and the loop disposes the socket itself.
            bool dropped = ws == socket;
            if (dropped)
            {
                ws = null;
                socket.Dispose();
            }
            Closed?.Invoke(dropped);
        }
    }
}
