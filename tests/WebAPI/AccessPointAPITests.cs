/*
 * Tests the access-point web API client against a one-shot HTTP responder on a loopback TCP
 * listener. The responder reads the request line, headers and body, then replies with a fixed
 * status, a JSON body and an X-Correlation-ID header. The test checks both the exception the
 * client raises for a 400 reply and the request line and headers the client sent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using AccessPoint.API.V1.Models;
using Bellanex.AccessPoint.WebAPI;
using Xunit;

namespace Bellanex.Tests.WebAPI
{
    public class AccessPointAPITests
    {
        class Credentials : IDYHCredentialProvider
        {
            public string UserID => "1001";
            public string SessionKey => "c2Vzc2lvbg==";
        }

        /// <summary>
        /// Answers one request on a loopback port with the given status and JSON body; gives back
        /// the request line and headers as they arrived.
        /// </summary>
        static async Task<(string RequestLine, Dictionary<string, string> Headers)> ServeOnceAsync(TcpListener listener, int status, string json)
        {
            using (var client = await listener.AcceptTcpClientAsync())
            using (var stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                var requestLine = await reader.ReadLineAsync();
                var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                string line;
                // The loop stops at the blank line that ends the headers, and also at end of
                // stream, where ReadLineAsync yields null.
                while (!string.IsNullOrEmpty(line = await reader.ReadLineAsync()))
                {
                    var colon = line.IndexOf(':');
                    // The header name is everything before the first colon. The dictionary ignores
                    // case, so a lookup such as "dyhid" matches however the client cased it.
                    headers[line.Substring(0, colon)] = line.Substring(colon + 1).Trim();
                }
                // The body goes through the same reader because it may already have buffered body
                // bytes while reading the headers.
                var body = new char[int.Parse(headers["Content-Length"])];
                // ReadAsync can return fewer characters than requested, so the loop reads until
                // the buffer is full.
                for (var read = 0; read < body.Length;) read += await reader.ReadAsync(body, read, body.Length - read);
                var payload = Encoding.UTF8.GetBytes(json);
                var head = $"HTTP/1.1 {status} Reply\r\nContent-Type: application/json\r\nContent-Length: {payload.Length}\r\nX-Correlation-ID: trace-1\r\nConnection: close\r\n\r\n";
                await stream.WriteAsync(Encoding.ASCII.GetBytes(head));
                await stream.WriteAsync(payload);
                return (requestLine, headers);
            }
        }

        [Fact]
        public async Task BadRequestRaisesAPICommonExceptionWithTheServersCodeAndTheRequestCarriesTheCredentials()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var port = ((IPEndPoint)listener.LocalEndpoint).Port;
                // The responder task is started but not awaited, so it is already accepting when
                // the client connects.
                var server = ServeOnceAsync(listener, 400, "{\"Success\":false,\"Code\":\"NoPermission\",\"Message\":\"no\",\"Result\":{\"Errors\":{\"Uid\":[\"hidden\"]}}}");
                var api = new AccessPointAPI(new Uri($"http://127.0.0.1:{port}"), "api.school.test", new RENVILINAuthenticationCredentials(new Credentials()));

                var ex = await Assert.ThrowsAsync<APICommonException>(() => api.User.GetProfileAsync(new APIGetUserProfile { Uid = 7 }, default));
                // The responder is awaited only after the call fails, since it finishes only once
                // it has written the reply.
                var (requestLine, headers) = await server;

                Assert.Equal("NoPermission", ex.ErrorInfo.Code);
                Assert.Equal(new[] { "hidden" }, ex.ErrorInfo.Result.Errors["Uid"]);
                Assert.Equal(new[] { "trace-1" }, ex.TraceIdentity);
                Assert.Equal("POST /api/v1.0/User/GetProfile HTTP/1.1", requestLine);
                Assert.Equal("1001", headers["dyhid"]);
                Assert.Equal("c2Vzc2lvbg==", headers["dyhsesskey"]);
                Assert.Equal("api.school.test", headers["Host"]);
            }
            finally
            {
                // Stopping in finally releases the port even when an assertion fails.
                listener.Stop();
            }
        }
    }
}
