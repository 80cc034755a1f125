using System;
using System.Net.Http;
using System.Threading.Tasks;
using Bellanex.ChatClient;
using Bellanex.Client.AndroidClient.Implementations;

namespace Bellanex.Client.AndroidClient.Utilities
{
    public static class NetworkHelpers
    {
        /// <summary>The main server that the app's connection settings name.</summary>
        public static string MainServer => ClientConfig.LoadFromString(new AndroidConfig(Main.AppContext).GetClientConfig()).GetNotLoggedInAPIServer();

        /// <summary>
        /// Find out whether the current network environment allows Internet access.
        /// </summary>
        /// <returns><c>true</c> if connectable; otherwise, <c>false</c>.</returns>
        public static async Task<bool> Ping()
        {
            var client = new HttpClient();
            var request = new HttpRequestMessage(HttpMethod.Head, new Uri(MainServer));
            try
            {
                var result = await client.SendAsync(request).ConfigureAwait(true);
                if (result.IsSuccessStatusCode) return true;
            }
            catch (HttpRequestException)
            {
            } // Ignore network-related exceptions
            catch (TaskCanceledException)
            {
            } // Ignore timeouts

            // Additional delay for OS DNS cache to catch up
            // https://stackoverflow.com/a/6440819
            await Task.Delay(TimeSpan.FromSeconds(1)).ConfigureAwait(true);

            // Agressive checking, as uncommon as main server may experience outage.
            request = new HttpRequestMessage(HttpMethod.Head, new Uri("https://www.baidu.com/"));
            try
            {
                var result = await client.SendAsync(request).ConfigureAwait(true);
                if (result.IsSuccessStatusCode) return true;
            }
            catch (HttpRequestException)
            {
            } // Ignore network-related exceptions
            catch (TaskCanceledException)
            {
            } // Ignore timeouts

            // Returns false only when neither request gave a success status.
            return false;
        }
    }
}
