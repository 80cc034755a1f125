using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Bellanex.ChatClient
{
    /// <summary>
    /// Where the chat and API servers are. Its text form (the app's connection.data, and the copy
    /// cached under the root folder) is JSON, for example
    /// {"ServerAddressList":["127.0.0.1"],"Port":5081,"APIPort":5080,"APIUseTls":false}.
    /// PreferredServer holds the addresses of ServerAddressList[0] ranked by latency once measured.
    /// </summary>
    public class ClientConfig
    {
        public List<string> ServerAddressList { get; set; } = new List<string>();
        public List<string> PreferredServer { get; set; } = new List<string>();
        /// <summary>The chat socket port.</summary>
        public int Port { get; set; }
        public int APIPort { get; set; }
        public bool APIUseTls { get; set; }

        public static ClientConfig LoadFromString(string text)
        {
            var config = JsonConvert.DeserializeObject<ClientConfig>(text);
            if (config != null && config.PreferredServer == null)
                config.PreferredServer = new List<string>();
            return config;
        }

        public static ClientConfig Load(string path)
        {
            return LoadFromString(File.ReadAllText(path));
        }

        public void Save(string path)
        {
            File.WriteAllText(path, JsonConvert.SerializeObject(this, Formatting.Indented));
        }

        /// <summary>The host name of the servers: the first address of the list.</summary>
        public string GetHostName()
        {
            return ServerAddressList[0];
        }

        /// <summary>The API base address used before a chat server is connected, e.g. http://127.0.0.1:5080.</summary>
        public string GetNotLoggedInAPIServer()
        {
            var host = GetHostName();
            if (host.Contains(":") && !host.StartsWith("["))
                host = "[" + host + "]";
            return string.Format("{0}://{1}:{2}", APIUseTls ? "https" : "http", host, APIPort);
        }
    }
}
