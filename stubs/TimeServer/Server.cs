// Stand-in for the outside network time service that DayRewardManager asks. It answers every HTTP
// request (also the absolute-URI form a client sends through http_proxy) with the body format
// DayRewardManager parses: "0=" and the machine clock's Unix time in milliseconds, whose first ten
// digits are the Unix seconds.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace TimeServer
{
    public sealed class Server : IDisposable
    {
        readonly TcpListener listener;

        public int Port { get; }

        Server(TcpListener listener)
        {
            this.listener = listener;
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        /// <summary>
        /// Listens on 127.0.0.1 (port 0 picks a free one) and serves until disposed.
        /// </summary>
        public static Server Start(int port)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            var server = new Server(listener);
            Task.Run(server.AcceptLoop);
            return server;
        }

        public static string Body()
        {
            return "0=" + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Answer(client));
            }
        }

        static async Task Answer(TcpClient client)
        {
            using (client)
            {
                try
                {
                    var stream = client.GetStream();
                    var request = new StringBuilder();
                    var buffer = new byte[4096];
                    while (!request.ToString().Contains("\r\n\r\n"))
                    {
                        int read = await stream.ReadAsync(buffer, 0, buffer.Length);
                        if (read == 0)
                            return;
                        request.Append(Encoding.ASCII.GetString(buffer, 0, read));
                    }
                    byte[] body = Encoding.ASCII.GetBytes(Body());
                    string head = "HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: " + body.Length
                        + "\r\nConnection: close\r\n\r\n";
                    byte[] headBytes = Encoding.ASCII.GetBytes(head);
                    await stream.WriteAsync(headBytes, 0, headBytes.Length);
                    await stream.WriteAsync(body, 0, body.Length);
                }
                catch (Exception)
                {
                }
            }
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
