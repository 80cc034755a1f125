// Stands in for the school's chat socket server and HTTP API, which can't be had: one small
// program that keeps its state in memory and does the real work (accounts, messages, friends,
// groups, schools, announcements, files, app links), serving only what the client calls.
// Listens on 127.0.0.1 only: HTTP 5080 and chat socket 5081 unless given
// --http-port N --chat-port N. The SMS codes it "sends" are written to the console.
// --update-description FILE serves the file as the app's update description (AppDownload/Android.json).
using System;
using System.Threading.Tasks;

namespace Bellanex.StubServer
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            int httpPort = 5080, chatPort = 5081;
            string updateDescription = null;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--http-port") httpPort = int.Parse(args[++i]);
                else if (args[i] == "--chat-port") chatPort = int.Parse(args[++i]);
                else if (args[i] == "--update-description") updateDescription = args[++i];
            }
            var server = await ServerHost.StartAsync(httpPort, chatPort, updateDescription);
            Console.WriteLine($"HTTP API on {server.HttpBase}, chat socket on 127.0.0.1:{server.ChatPort}. Ctrl+C stops.");
            await server.WaitForShutdownAsync();
            await server.DisposeAsync();
        }
    }
}
