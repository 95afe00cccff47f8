/*
 * The two target platforms, and a contract for application details: name, platform, version, base
 * service URI and authentication token.
 */
using System;
using Employment.Mobile.Infrastructure.Security;

namespace Employment.Mobile.Infrastructure
{
    public enum Platform
    {
        iOS,
        Android
    }

    public interface IApplication
    {
        string Name { get; }

        Platform Platform { get; }
        Version Version { get; }

        Uri BaseServiceUri { get; }
        IAuthenticationToken AuthenticationToken { get; }
    }
}
