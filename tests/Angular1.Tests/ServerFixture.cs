/*
 * Walks up from the test output folder until it finds the serve file, starts it, and polls the
 * page until it answers. Tests then use Client and Sql, and Dispose kills the server's whole
 * process tree.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading;

namespace Angular1.Tests
{
    // Starts the back end with the README's start command, ./serve, and stops it afterwards.
    public class ServerFixture : IDisposable
    {
        public readonly HttpClient Client = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:8080/") };
        private readonly string root;
        private readonly Process server;

        public ServerFixture()
        {
            root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "serve")))
            {
                // Trimming first matters: GetDirectoryName("/a/b/") gives "/a/b", but "/a/b" gives
                // "/a".
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            }
            server = Process.Start(Path.Combine(root, "serve"));
            for (int i = 0; ; i++)
            {
                try
                {
                    Client.GetStringAsync("WebForm1.aspx").Wait();
                    break;
                }
                catch when (i < 120)
                {
                    Thread.Sleep(500);
                }
            }
        }

        // Runs SQL on the database file the program reads, with the sqlite3 shell.
        public void Sql(string sql)
        {
            var sqlite = Process.Start(new ProcessStartInfo("sqlite3", new[] { Path.Combine(root, "src/Angular1/App_Data/AngularDemoDatabase.sdf"), sql }));
            sqlite.WaitForExit();
            if (sqlite.ExitCode != 0)
            {
                throw new Exception("sqlite3 failed: " + sql);
            }
        }

        public void Dispose()
        {
            // Passing true also kills the processes that serve started, not just serve itself.
            server.Kill(true);
            server.WaitForExit();
        }
    }
}
