/*
 * Declares a contract for data content items that expose only a name.
 */
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Collections.Concurrent;
using System.Linq.Expressions;

namespace MultipartForm
{
    public interface IDataContent
    {
        string Name { get; }
    }
}
