// Stand-in for Microsoft SQL Server: listens on 127.0.0.1 and serves each client connection with a TdsSession.
// Tests start it in-process on a free port (port 0) and stop it with Dispose.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStandIn
{
    public sealed class TdsServer : IDisposable
    {
        private readonly TcpListener listener;
        private readonly Database database;

        public TdsServer(string schemaPath, int port)
        {
            database = new Database(File.ReadAllText(schemaPath));
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public void Start()
        {
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                client.NoDelay = true;
                TdsSession session = new TdsSession(client, database);
                new Thread(session.Run) { IsBackground = true }.Start();
            }
        }

        public void Dispose()
        {
            listener.Stop();
            database.Dispose();
        }
    }
}
