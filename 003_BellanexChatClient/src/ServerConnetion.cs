/*
 * Resolves a host name and orders its addresses by measured TCP connect time, fastest first.
 * DNSLookup retries resolution, GetAddressLatency times repeated connects made through
 * SocketConnect, and SortBaseOnLatency runs those measurements two addresses at a time and sorts
 * the results. SortBaseOnLatency reports failures as null rather than exceptions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace Bellanex.ChatClient
{
    public class DNSLookupException:Exception
    {
        public DNSLookupException(string msg) : base(msg) { }
    }

    public static class ServerConnetion
    {
        /// <summary>
        /// Number of DNS attempts SortBaseOnLatency asks for.
        /// </summary>
        private static int RetryCount = 3;
        /// <summary>
        /// Number of connects whose times are summed for each address.
        /// </summary>
        private static int ConnectSumCount = 2; 
        /// <summary>
        /// Returns null when resolution fails, any exception escapes, or any address lacks a
        /// measurement; an empty resolution yields an empty list.
        /// </summary>
        public static List<IPAddress> SortBaseOnLatency(string servername, int port)
        { 
            try
            {
                var addresses = DNSLookup(servername, RetryCount);
                if (addresses.Length <= 1)
                {//如果解析出来的地址，只剩下1个了，那就直接返回了
                    return new List<IPAddress>(addresses);
                }
                var times = new List<Tuple<IPAddress, Int32>>();
                Parallel.ForEach(addresses, new ParallelOptions { MaxDegreeOfParallelism = 2 }, (address, state) =>
                {
                    if (state.ShouldExitCurrentIteration)
                    {
                        return;
                    }
                    var time = GetAddressLatency(address, port);
                    if (time < 0)
                    {
                        state.Stop();
                        return;
                    }
                    else
                    {
                        // The list is not thread-safe and two iterations can add to it at once.
                        lock (times)
                        {
                            times.Add(Tuple.Create(address, time));
                        }
                    }
                });
                // A stopped loop leaves some addresses unmeasured, so the partial result is
                // discarded.
                if (times.Count != addresses.Length)
                {
                    return null;
                }
                // Ascending by summed milliseconds; an address that failed to connect carries
                // 900000 and sorts last.
                times.Sort((x, y) => x.Item2 - y.Item2);
                return times.Select(x => x.Item1).ToList();
            }
            catch (Exception)
            {
                return null;
            }
        }
        private static int GetAddressLatency(IPAddress address, int port)
        {
            var total = 0;
            for (int i = 0; i < ConnectSumCount; i++)
            {
                Stopwatch sw = Stopwatch.StartNew();
                // Attempt i waits 5 × (i + 1) seconds, so 5 s then 10 s. Two connects of 40 ms and
                // 60 ms give a latency of 100.
                var result = SocketConnect(address, port, (5 * (i + 1)));
                sw.Stop();
                if (result == null)
                {//如果结果是空的，那么直接认为是900多秒了
                    return 900000;
                }
                total += (int)sw.ElapsedMilliseconds;
                // Each probe socket exists only for timing and is closed right away.
                result.Disconnect(false);
                result.Close();
                result.Dispose();
            }
            return total; 
        }
        /// <summary>
        /// tcp socket连接
        /// </summary>
        public static Socket SocketConnect(IPAddress addr, Int32 port, Int32 timeoutseconds)
        {
            try
            {
                var client = new Socket(

               SocketType.Stream,

               ProtocolType.Tcp);
                var res = client.BeginConnect(addr, port, null, null);
                // The wait's return value is ignored; Connected decides success, so a timeout or
                // refused connect returns null.
                res.AsyncWaitHandle.WaitOne(timeoutseconds * 1000, true);
                if (client.Connected)
                {
                    client.EndConnect(res);
                    return client;
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
        public static IPAddress[] DNSLookup(String servername, Int32 retrycount)
        {
            int i;
            // Each exception from Dns.GetHostAddresses is swallowed and retried immediately; after
            // retrycount failures a DNSLookupException is thrown, and with retrycount 0 it throws
            // without trying.
            for (i = 0; i < retrycount; i++)
            {
                IPAddress[] addre;
                try
                {
                    addre = Dns.GetHostAddresses(servername);
                    return addre;
                }
                catch (Exception)
                {
                    continue;
                }
            }
            throw new DNSLookupException("DNS ");     
        }
    }
}
