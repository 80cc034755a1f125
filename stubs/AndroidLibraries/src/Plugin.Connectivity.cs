// Stand-in for Xam.Plugin.Connectivity (CrossConnectivity): on this machine the network is taken as
// connected, and no change is ever reported.
using System;

namespace Plugin.Connectivity.Abstractions
{
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }

    public delegate void ConnectivityChangedEventHandler(object sender, ConnectivityChangedEventArgs e);

    public interface IConnectivity : IDisposable
    {
        bool IsConnected { get; }
        event ConnectivityChangedEventHandler ConnectivityChanged;
    }
}

namespace Plugin.Connectivity
{
    using Plugin.Connectivity.Abstractions;

    public static class CrossConnectivity
    {
        static readonly Lazy<IConnectivity> implementation = new Lazy<IConnectivity>(() => new ConnectivityImplementation());

        public static bool IsSupported => true;

        public static IConnectivity Current => implementation.Value;

        sealed class ConnectivityImplementation : IConnectivity
        {
            /// <summary>
            /// Always true here and never changes, while the plugin reports the device's real
            /// network.
            /// </summary>
            public bool IsConnected => true;
            public event ConnectivityChangedEventHandler ConnectivityChanged;
            public void Dispose() { }
        }
    }
}
