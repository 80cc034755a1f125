// Stand-in for the school's HTTP API: the plumbing of its two forms. The legacy form
// (api/Controller/Action, JSON body, reply {"ErrorCode","ErrorMessage","Results": JSON text})
// and the v1 form ({base}/api/v1.0/{name}, reply 200 APICommonResult<T> or 400
// APICommonResult<ErrorInfo>). Both read the caller from the dyhid / dyhsesskey headers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AccessPoint.API.Models;
using AccessPoint.API.V1.Models;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace Bellanex.StubServer
{
    /// <summary>One request as a route handler sees it.</summary>
    public class Call
    {
        public HttpContext Context;
        public UserAccount Me;
        public string Body;
        public IFormFile File;
        public JObject Form;

        public T Arg<T>()
        {
            if (Form != null) return Form.ToObject<T>();
            var v = Json.Read<T>(Body);
            if (v == null) throw new ApiError(400, "参数不正确", "InvalidRequest");
            return v;
        }

        public string Route(string name) => Context.Request.RouteValues[name]?.ToString();
        public string Query(string name) => Context.Request.Query[name].FirstOrDefault();

        public byte[] FileBytes()
        {
            if (File == null) throw new ApiError(400, "没有上传文件", "InvalidRequest");
            using (var ms = new MemoryStream())
            {
                File.CopyTo(ms);
                return ms.ToArray();
            }
        }
    }

    /// <summary>A reply that is a file (an image) rather than JSON.</summary>
    public class BinaryReply
    {
        public byte[] Data;
        public string ContentType;
    }

    public class Http
    {
        readonly WebApplication _app;
        readonly Store _store;

        public Http(WebApplication app, Store store)
        {
            _app = app;
            _store = store;
        }

        async Task<Call> ReadCall(HttpContext ctx, bool auth)
        {
            var call = new Call { Context = ctx };
            if (ctx.Request.HasFormContentType)
            {
                var form = await ctx.Request.ReadFormAsync();
                call.File = form.Files.FirstOrDefault();
                call.Form = new JObject();
                // The request's top-level values come as fields under their own names.
                foreach (var field in form)
                    call.Form[field.Key] = field.Value.ToString();
            }
            else
            {
                using (var reader = new StreamReader(ctx.Request.Body))
                    call.Body = await reader.ReadToEndAsync();
            }
            lock (_store.Sync)
                call.Me = _store.Authenticate(ctx.Request.Headers["dyhid"].FirstOrDefault(), ctx.Request.Headers["dyhsesskey"].FirstOrDefault());
            if (auth && call.Me == null) throw new UnauthorizedAccessException();
            return call;
        }

        /// <summary>A legacy route: POST path with a JSON body, reply APICommonResponse.</summary>
        public void Legacy(string path, Func<Call, object> handler, bool auth = true)
        {
            _app.MapPost(path, async ctx =>
            {
                APICommonResponse reply;
                try
                {
                    var call = await ReadCall(ctx, auth);
                    object result;
                    lock (_store.Sync) result = handler(call);
                    reply = new APICommonResponse { ErrorCode = 0, Results = result == null ? null : Json.Write(result) };
                }
                catch (UnauthorizedAccessException)
                {
                    ctx.Response.StatusCode = 401;
                    return;
                }
                catch (ApiError e)
                {
                    reply = new APICommonResponse { ErrorCode = e.Code, ErrorMessage = e.Message };
                }
                await WriteJson(ctx, 200, reply);
            });
        }

        /// <summary>A v1 route under /api/v1.0/: 200 with APICommonResult&lt;T&gt;, 400 with ErrorInfo.</summary>
        public void V1(string method, string name, Func<Call, object> handler, bool auth = true)
        {
            _app.MapMethods("/api/v1.0/" + name, new[] { method }, async ctx =>
            {
                try
                {
                    var call = await ReadCall(ctx, auth);
                    object result;
                    lock (_store.Sync) result = handler(call);
                    if (result is BinaryReply bin)
                    {
                        await WriteBytes(ctx, bin.Data, bin.ContentType);
                        return;
                    }
                    var ok = new APICommonResult<object>(true, "0") { Result = result };
                    await WriteJson(ctx, 200, ok);
                }
                catch (UnauthorizedAccessException)
                {
                    ctx.Response.StatusCode = 401;
                }
                catch (ApiError e)
                {
                    var error = new APICommonResult<ErrorInfo>(false, e.Name ?? e.Code.ToString())
                    {
                        Message = e.Message,
                        Result = new ErrorInfo { Errors = new Dictionary<string, string[]> { { "", new[] { e.Message } } } }
                    };
                    await WriteJson(ctx, 400, error);
                }
            });
        }

        public static async Task WriteJson(HttpContext ctx, int status, object body)
        {
            var bytes = System.Text.Encoding.UTF8.GetBytes(Json.Write(body));
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.ContentLength = bytes.Length;
            await ctx.Response.Body.WriteAsync(bytes, 0, bytes.Length);
        }

        public static async Task WriteBytes(HttpContext ctx, byte[] data, string contentType)
        {
            ctx.Response.StatusCode = 200;
            ctx.Response.ContentType = contentType;
            ctx.Response.ContentLength = data.Length;
            await ctx.Response.Body.WriteAsync(data, 0, data.Length);
        }
    }
}
