// Stand-in for SQL Server: starts TdsServer on 127.0.0.1:<port> over a fresh SQLite database built
// from <schema.sql>, and serves until the process is stopped.
using System;
using System.Threading;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: dotnet run --project stubs/SqlServer -- <port> <schema.sql>");
                return 2;
            }
            using (new TdsServer(port, args[1]))
            {
                Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
