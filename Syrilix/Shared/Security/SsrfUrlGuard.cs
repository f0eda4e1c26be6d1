using System;
using System.Net;
using System.Net.Sockets;

namespace Syrilix.Shared.Security;

/// <summary>
/// Guardia Anti-SSRF para URLs salientes configurables por el usuario (p. ej. endpoints de IA).
/// Solo admite http/https sin credenciales embebidas, y rechaza destinos loopback o de red privada / link-local
/// (incluida la metadata cloud 169.254.169.254) salvo que el llamador los habilite.
/// </summary>
public static class SsrfUrlGuard
{
    /// <summary>
    /// Indica si el proceso corre en un entorno Development o Local (ASPNETCORE_ENVIRONMENT / DOTNET_ENVIRONMENT; sin valor es Production).
    /// </summary>
    public static bool IsDevelopmentOrLocalEnvironment()
    {
        var environment =
            Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT")
            ?? Environment.GetEnvironmentVariable("DOTNET_ENVIRONMENT")
            ?? "Production";

        return environment.Equals("Development", StringComparison.OrdinalIgnoreCase) ||
               environment.Equals("Local", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Valida una URL saliente antes de invocarla.
    /// </summary>
    /// <param name="url">URL absoluta a validar.</param>
    /// <param name="allowLoopback">Permite localhost / 127.0.0.0/8 / ::1.</param>
    /// <param name="allowPrivateNetwork">Permite redes privadas (10/8, 172.16/12, 192.168/16, 100.64/10, fc00::/7) y link-local (169.254/16, fe80::/10).</param>
    /// <param name="validatedUri">URI validada cuando el resultado es true.</param>
    /// <param name="reason">Motivo del rechazo cuando el resultado es false.</param>
    public static bool TryValidateOutboundUrl(string? url, bool allowLoopback, bool allowPrivateNetwork, out Uri? validatedUri, out string? reason)
    {
        validatedUri = null;
        reason = null;

        if (string.IsNullOrWhiteSpace(url) || !Uri.TryCreate(url.Trim(), UriKind.Absolute, out var uri))
        {
            reason = "La URL no es absoluta o tiene un formato inválido.";
            return false;
        }

        if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
        {
            reason = $"El esquema '{uri.Scheme}' no está permitido (solo http/https).";
            return false;
        }

        if (!string.IsNullOrEmpty(uri.UserInfo))
        {
            reason = "La URL no puede incluir credenciales embebidas.";
            return false;
        }

        var host = uri.DnsSafeHost;
        IPAddress.TryParse(host, out var address);
        if (address is { IsIPv4MappedToIPv6: true })
        {
            address = address.MapToIPv4();
        }

        var isLoopback = host.Equals("localhost", StringComparison.OrdinalIgnoreCase) ||
                         host.EndsWith(".localhost", StringComparison.OrdinalIgnoreCase) ||
                         (address != null && (IPAddress.IsLoopback(address) || address.Equals(IPAddress.Any) || address.Equals(IPAddress.IPv6Any)));
        if (isLoopback && !allowLoopback)
        {
            reason = $"El host '{host}' apunta a la máquina local (loopback).";
            return false;
        }

        if (address != null && !isLoopback && IsPrivateOrLinkLocal(address) && !allowPrivateNetwork)
        {
            reason = $"El host '{host}' pertenece a una red privada o link-local.";
            return false;
        }

        if (address == null && !isLoopback)
        {
            IPAddress[] resolved;
            try
            {
                resolved = Dns.GetHostAddresses(host);
            }
            catch (Exception ex) when (ex is SocketException or ArgumentException)
            {
                resolved = []; // a host that does not resolve can not be reached either
            }

            foreach (var resolvedAddress in resolved)
            {
                var candidate = resolvedAddress.IsIPv4MappedToIPv6 ? resolvedAddress.MapToIPv4() : resolvedAddress;
                var resolvedLoopback = IPAddress.IsLoopback(candidate) || candidate.Equals(IPAddress.Any) || candidate.Equals(IPAddress.IPv6Any);
                if (resolvedLoopback && !allowLoopback)
                {
                    reason = $"El host '{host}' apunta a la máquina local (loopback).";
                    return false;
                }

                if (!resolvedLoopback && IsPrivateOrLinkLocal(candidate) && !allowPrivateNetwork)
                {
                    reason = $"El host '{host}' pertenece a una red privada o link-local.";
                    return false;
                }
            }
        }

        validatedUri = uri;
        return true;
    }

    private static bool IsPrivateOrLinkLocal(IPAddress address)
    {
        if (address.AddressFamily == AddressFamily.InterNetworkV6)
        {
            return address.IsIPv6LinkLocal || address.IsIPv6SiteLocal || address.IsIPv6UniqueLocal;
        }

        var b = address.GetAddressBytes();
        return b[0] == 10 ||
               (b[0] == 172 && b[1] >= 16 && b[1] <= 31) ||
               (b[0] == 192 && b[1] == 168) ||
               (b[0] == 169 && b[1] == 254) ||
               (b[0] == 100 && b[1] >= 64 && b[1] <= 127);
    }
}
