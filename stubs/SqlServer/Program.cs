// Stand-in for Microsoft SQL Server (see README.md): starts the TDS server on 127.0.0.1 with a fresh
// SQLite database loaded from the schema file, and runs until it is stopped.
using System;
using System.Threading;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 14330;
            string schema = "sql/schema.sql";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--schema") schema = args[i + 1];
            }
            using (TdsServer server = new TdsServer(schema, port))
            {
                server.Start();
                Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:{0} with {1}", server.Port, schema);
                ManualResetEvent stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                stop.WaitOne();
            }
            return 0;
        }
    }
}
