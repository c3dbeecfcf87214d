// Stand-in for the outside network time service: serves Server (see Server.cs) on 127.0.0.1.
// Port: first argument, else the TIME_SERVER_PORT variable, else 18080. Runs until killed.
using System;
using System.Threading;

namespace TimeServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string text = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("TIME_SERVER_PORT");
            int port = string.IsNullOrEmpty(text) ? 18080 : int.Parse(text);
            using (Server server = Server.Start(port))
            {
                Console.WriteLine("TimeServer listening on http://127.0.0.1:" + server.Port + "/");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
