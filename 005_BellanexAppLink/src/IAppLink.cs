/*
 * Common contract of the link types: a Type string that selects a serializer registration.
 */
using System;

namespace Bellanex.AppLink
{
    public interface IAppLink
    {
        string Type { get; }
    }
}
