using System;
using System.Collections.Generic;

namespace Bellanex.RestClient
{
    /// <summary>
    /// The handler table maps an HTTP status code to the type the body is read as and the converter
    /// that turns it into the result; a null converter hands the body on as it is.
    /// </summary>
    public static class HttpResponseHandlersExtensions
    {
        /// <summary>
        /// The body of a reply with this status is read as text and given to the converter.
        /// </summary>
        public static void AddTextHandler(this Dictionary<int, Tuple<Type, Func<object, object>>> handlers, int statusCode, Func<string, object> converter)
        {
            handlers[statusCode] = Tuple.Create<Type, Func<object, object>>(typeof(string), converter == null ? null : x => converter((string)x));
        }
    }
}
