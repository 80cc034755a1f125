/*
 * Maps each key string to an array of strings.
 */
using System.Collections.Generic;

namespace AccessPoint.API.V1.Models
{
    public class ErrorInfo
    {
        public IDictionary<string, string[]> Errors { get; set; }
    }
}
