// Starts the app (011) as the Android host would, against the server replacement started first
// (dotnet run --project stubs/Server): prints each screen the app shows and stops once nothing is
// pending. It types and clicks nothing. The app's data folder is the first argument, or
// ~/.local/share/Bellanex.AppStart.
using System;
using System.IO;

namespace Bellanex.AppStart
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var data = Path.GetFullPath(args.Length > 0 ? args[0]
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Bellanex.AppStart"));
            Console.WriteLine($"The app's data folder: {data}");
            using var host = new AppHost(typeof(Bellanex.Client.AndroidClient.Main).Assembly, data,
                Path.Combine(AppContext.BaseDirectory, "Assets"), Path.Combine(AppContext.BaseDirectory, "Resources"), Console.Out);
            host.Start();
            host.Run(TimeSpan.FromSeconds(3));
            Console.WriteLine($"Nothing pending; on screen: {host.Current?.GetType().Name ?? "nothing"}");
            return 0;
        }
    }
}
