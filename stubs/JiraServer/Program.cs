// Starts the JIRA stand-in: dotnet run --project stubs/JiraServer -- --port 8089 --user NAME --password SECRET
using System;
using System.Threading;

namespace JiraServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8089;
            string user = null, password = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--user": user = args[i + 1]; break;
                    case "--password": password = args[i + 1]; break;
                }
            }
            if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(password))
            {
                Console.Error.WriteLine("usage: JiraServer [--port 8089] --user NAME --password SECRET");
                return 2;
            }
            using (JiraServer server = new JiraServer(port, user, password))
            {
                Console.WriteLine("JIRA stand-in listening on " + server.Root + " (Ctrl+C stops it)");
                Console.WriteLine("Point the game at it with UNITY_HOST_MAP=https://jira.tracker.example=" + server.Root);
                ManualResetEvent stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                stop.WaitOne();
            }
            return 0;
        }
    }
}
