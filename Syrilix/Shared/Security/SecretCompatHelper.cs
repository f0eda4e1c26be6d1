/*
 * Decrypts stored secrets by choosing a decryptor from the value's prefix. TryDecryptCompat does
 * the routing and reports through decryptionFailed whether an error happened, as opposed to an
 * empty result. DecryptCompat wraps it and returns an empty string on failure.
 */
using System;
using System.Security.Cryptography;
using Microsoft.Extensions.Configuration;

namespace Syrilix.Shared.Security;

public static class SecretCompatHelper
{
    private const string EncPrefix = "enc:";
    private const string V2Prefix = "v2:";

    /// <summary>
    /// Descifra valores heredados:
    /// 1. enc:  -> ICryptoVaultService (sin el prefijo 'enc:')
    /// 2. v2:   -> CustomEncrypt
    /// 3. resto -> ICryptoVaultService si está disponible y, si falla, CustomEncrypt
    /// </summary>
    public static string DecryptCompat(string storedValue, ICryptoVaultService? cryptoVault = null)
    {
        // Blank input is returned unchanged, not as an empty string.
        if (string.IsNullOrWhiteSpace(storedValue))
        {
            return storedValue;
        }

        TryDecryptCompat(storedValue, cryptoVault, out var plainText, out var decryptionFailed);

        // On success this can still be empty, because TryDecryptCompat may return false without
        // setting decryptionFailed.
        return decryptionFailed ? string.Empty : plainText;
    }

    public static bool TryDecryptCompat(string storedValue, ICryptoVaultService? cryptoVault, out string plainText, out bool decryptionFailed)
    {
        decryptionFailed = false;

        if (string.IsNullOrWhiteSpace(storedValue))
        {
            plainText = storedValue;
            return false;
        }

        // The prefix check is case-sensitive, so "ENC:" goes down the unprefixed path. An enc:
        // value without a vault counts as a failure.
        if (storedValue.StartsWith(EncPrefix, StringComparison.Ordinal))
        {
            if (cryptoVault is null)
            {
                plainText = string.Empty;
                decryptionFailed = true;
                return false;
            }

            try
            {
                plainText = cryptoVault.Decrypt(storedValue[EncPrefix.Length..]);
                // An empty decryption result returns false with decryptionFailed still false.
                return !string.IsNullOrEmpty(plainText);
            }
            catch (Exception ex) when (ex is CryptographicException or FormatException)
            {
                plainText = string.Empty;
                decryptionFailed = true;
                return false;
            }
        }

        if (storedValue.StartsWith(V2Prefix, StringComparison.Ordinal))
        {
            // The value is passed with its v2: prefix still attached.
            return CustomEncrypt.TryDecryptSafe(storedValue, out plainText, out decryptionFailed);
        }

        // For unprefixed values the vault is tried first. If it returns an empty string, the
        // method returns false without trying CustomEncrypt.
        if (cryptoVault is not null)
        {
            try
            {
                plainText = cryptoVault.Decrypt(storedValue);
                return !string.IsNullOrEmpty(plainText);
            }
            catch (Exception ex) when (ex is CryptographicException or FormatException)
            {
                // Se continúa con CustomEncrypt.
            }
        }

        return CustomEncrypt.TryDecryptSafe(storedValue, out plainText, out decryptionFailed);
    }
}
