// SQL Server stand-in for this project's tests and example: a small TDS server that listens on
// 127.0.0.1 (port 1433 by default) and runs every request on PostgreSQL through Npgsql. It is not
// SQL Server; it answers only what Mono's System.Data.SqlClient sends for the library's jobs.
// Settings (argument, else environment variable, else default):
//   --address  SQLSERVER_STUB_ADDRESS  127.0.0.1      address to listen on
//   --port     SQLSERVER_STUB_PORT     1433           TDS port
//   --pg-host  SQLSERVER_STUB_PGHOST   127.0.0.1      PostgreSQL host
//   --pg-port  SQLSERVER_STUB_PGPORT   5432           PostgreSQL port
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string address = Setting(args, "--address", "SQLSERVER_STUB_ADDRESS", "127.0.0.1");
            int port = int.Parse(Setting(args, "--port", "SQLSERVER_STUB_PORT", "1433"));
            string pgHost = Setting(args, "--pg-host", "SQLSERVER_STUB_PGHOST", "127.0.0.1");
            int pgPort = int.Parse(Setting(args, "--pg-port", "SQLSERVER_STUB_PGPORT", "5432"));

            TcpListener listener = new TcpListener(IPAddress.Parse(address), port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on {0}:{1}, PostgreSQL at {2}:{3}", address, port, pgHost, pgPort);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                TdsSession session = new TdsSession(client, pgHost, pgPort);
                new Thread(session.Run) { IsBackground = true }.Start();
            }
        }

        private static string Setting(string[] args, string name, string variable, string fallback)
        {
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == name)
                {
                    return args[i + 1];
                }
            }
            string value = Environment.GetEnvironmentVariable(variable);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }
    }
}
