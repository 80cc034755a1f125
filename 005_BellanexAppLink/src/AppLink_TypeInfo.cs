/*
 * Reads just the Type field of any link JSON before full deserialization.
 */
using System;

namespace Bellanex.AppLink
{
    public class AppLink_TypeInfo : IAppLink
    {
        public string Type { get; set; }
    }
}
