// Stand-in for the game's web servers: starts GameServer.Server on 127.0.0.1 and waits.
// Port: first argument, else env GAME_SERVER_PORT, else 5080.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// Blocks until a SIGINT or SIGTERM handler, which cancels the default termination, sets the
    /// event, then stops the server.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string setting = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
            int port = string.IsNullOrEmpty(setting) ? 5080 : int.Parse(setting);
            var server = new Server { Log = Console.Out };
            server.Start(port);
            Console.WriteLine($"GameServer listening on http://127.0.0.1:{server.Port}");
            var stop = new ManualResetEventSlim();
            using var onInt = PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; stop.Set(); });
            using var onTerm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; stop.Set(); });
            stop.Wait();
            server.Stop();
        }
    }
}
