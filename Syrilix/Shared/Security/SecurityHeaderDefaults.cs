/*
 * Adds three browser security headers to a response header dictionary, leaving any header that is
 * already present untouched.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Primitives;

namespace Syrilix.Shared.Security;

public static class SecurityHeaderDefaults
{
    public static readonly IReadOnlyList<KeyValuePair<string, string>> Headers = new[]
    {
        new KeyValuePair<string, string>("X-Content-Type-Options", "nosniff"),
        new KeyValuePair<string, string>("X-Frame-Options", "SAMEORIGIN"),
        new KeyValuePair<string, string>("Referrer-Policy", "strict-origin-when-cross-origin")
    };

    public static void ApplyTo(IDictionary<string, StringValues> responseHeaders)
    {
        ArgumentNullException.ThrowIfNull(responseHeaders);

        foreach (var (name, value) in Headers)
        {
            // Headers set earlier keep their values. Whether the name match ignores case depends
            // on the dictionary passed in.
            if (!responseHeaders.ContainsKey(name))
            {
                responseHeaders[name] = value;
            }
        }
    }
}
