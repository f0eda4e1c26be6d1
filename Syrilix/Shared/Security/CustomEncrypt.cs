using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Microsoft.Extensions.Configuration;

namespace Syrilix.Shared.Security
{
    /// <summary>
    /// Static helper that writes v2 AES-GCM values and reads both v2 and the unprefixed CBC format;
    /// key and mode settings are process-wide.
    /// </summary>
    public class CustomEncrypt
    {
        // IV de 16 caracteres en UTF-8 para el formato legacy
        private static readonly byte[] LegacyIv = Encoding.UTF8.GetBytes("1234567890123456");

        // Clave de 16 caracteres en UTF-8, para usar en AES-128
        private static readonly byte[] LegacyKey = Encoding.UTF8.GetBytes("LEGACY-AES-KEY16");

        // Prefijo para ciphertexts v2 (AES-256-GCM):
        // "v2:" + Base64([Nonce (12 bytes)] + [Tag (16 bytes)] + [CipherText])
        private const string V2Prefix = "v2:";

        // Clave configurada mediante ConfigureFromConfiguration.
        private static string? _configuredKey;
        // 0=no configurado, 1=desarrollo/testing, 2=producción.
        private static int _configuredEnvMode;

        /// <summary>
        /// Configura de forma expresa, inyectable y con precedencia por prioridad el entorno y las llaves de seguridad.
        /// </summary>
        public static void ConfigureFromConfiguration(IConfiguration configuration)
        {
            // The key is cached only when a valid one is found, so a later call without one keeps
            // the previous key.
            string? key = JwtKeyResolver.FirstConfiguredValue(configuration, "Security:MasterEncryptionKey", "Jwt:Key", "Jwt:Secret", "JWT_KEY", "JWT_SECRET");
            if (!string.IsNullOrWhiteSpace(key) && !string.Equals(key.Trim(), "OVERRIDE_VIA_ENV_VAR", StringComparison.OrdinalIgnoreCase))
            {
                Volatile.Write(ref _configuredKey, key.Trim());
            }

            // The mode is always recorded, even when no key was found.
            Volatile.Write(ref _configuredEnvMode, JwtKeyResolver.IsDevelopmentOrTestingEnvironment(configuration) ? 1 : 2);
        }

        private static bool IsDevelopmentOrTestingEnvironment()
        {
            int mode = Volatile.Read(ref _configuredEnvMode);
            // Zero means ConfigureFromConfiguration has not run yet.
            if (mode != 0)
            {
                return mode == 1;
            }

            // No se configuró explícitamente (p.ej. pruebas que ejecutan sin configure).
            return JwtKeyResolver.IsDevelopmentOrTestingEnvironment(null);
        }

        private static byte[] ResolveDynamicKey()
        {
            // Environment variables are re-read on every call and take precedence over the
            // configured key.
            string? securityKey = FirstConfiguredEnv("Security__MasterEncryptionKey", "SECURITY__MASTERENCRYPTIONKEY");
            if (!string.IsNullOrWhiteSpace(securityKey))
            {
                // Its own info label, so this key differs from CryptoVaultService's even when both
                // use the same secret.
                return HKDF.DeriveKey(HashAlgorithmName.SHA256, Encoding.UTF8.GetBytes(securityKey), 32, salt: null, info: "Syrilix.CustomEncrypt.v2"u8.ToArray());
            }

            // Without a master key, the JWT key is used: environment first, then the configured
            // value.
            string? jwtKey = FirstConfiguredEnv("Jwt__Key", "JWT__KEY", "Jwt_Key", "JWT_KEY", "Jwt:Key")
                             ?? Volatile.Read(ref _configuredKey);

            if (string.IsNullOrWhiteSpace(jwtKey) || string.Equals(jwtKey.Trim(), "OVERRIDE_VIA_ENV_VAR", StringComparison.OrdinalIgnoreCase))
            {
                // Only development or testing gets the built-in key; elsewhere both Encrypt and
                // Decrypt throw.
                if (!IsDevelopmentOrTestingEnvironment())
                {
                    throw new InvalidOperationException(
                        "[Security Fail-Fast] 'Jwt__Key' (o 'Security__MasterEncryptionKey') es obligatorio en Production para inicializar CustomEncrypt.");
                }
                jwtKey = "syrilix_development_symmetric_security_key_32_bytes_long";
            }

            // Plain SHA-256 rather than HKDF, so adding a master key later changes the key and
            // older v2 values depend on the fallback in Decrypt.
            return SHA256.HashData(Encoding.UTF8.GetBytes(jwtKey));
        }

        private static string? FirstConfiguredEnv(params string[] names)
        {
            foreach (string name in names)
            {
                // Names are tried in order; the first non-blank, non-placeholder value wins,
                // trimmed.
                string? value = Environment.GetEnvironmentVariable(name);
                // "OVERRIDE_VIA_ENV_VAR" es el marcador de placeholder del repositorio (no una clave real).
                if (!string.IsNullOrWhiteSpace(value) && !string.Equals(value.Trim(), "OVERRIDE_VIA_ENV_VAR", StringComparison.OrdinalIgnoreCase))
                {
                    return value.Trim();
                }
            }
            return null;
        }

        /// <summary>
        /// Cifra texto plano usando AES-256-GCM autenticado con nonce aleatorio de 96 bits y
        /// auth-tag de 128 bits. La llave se deriva por HKDF-SHA256 desde Security:MasterEncryptionKey,
        /// o por SHA-256 desde Jwt:Key.
        /// </summary>
        public static string Encrypt(string plainText)
        {
            if (string.IsNullOrEmpty(plainText)) return string.Empty;

            byte[] dynamicKey = ResolveDynamicKey();

            byte[] nonce = new byte[AesGcm.NonceByteSizes.MaxSize];
            RandomNumberGenerator.Fill(nonce);

            byte[] plainBytes = Encoding.UTF8.GetBytes(plainText);
            byte[] cipherBytes = new byte[plainBytes.Length];
            byte[] tag = new byte[AesGcm.TagByteSizes.MaxSize];

            using var aesGcm = new AesGcm(dynamicKey, AesGcm.TagByteSizes.MaxSize);
            aesGcm.Encrypt(nonce, plainBytes, cipherBytes, tag);

            byte[] result = new byte[nonce.Length + tag.Length + cipherBytes.Length];
            Buffer.BlockCopy(nonce, 0, result, 0, nonce.Length);
            Buffer.BlockCopy(tag, 0, result, nonce.Length, tag.Length);
            Buffer.BlockCopy(cipherBytes, 0, result, nonce.Length + tag.Length, cipherBytes.Length);

            // The prefix is what lets Decrypt route this format away from the CBC path.
            return V2Prefix + Convert.ToBase64String(result);
        }

        /// <summary>
        /// Descifra texto cifrado Base64.
        /// Si empieza por "v2:" usa AES-256-GCM; de lo contrario, usa AES-128 CBC legacy.
        /// </summary>
        public static string Decrypt(string cipherText)
        {
            if (string.IsNullOrEmpty(cipherText)) return string.Empty;

            // Ordinal match; anything without the exact prefix is treated as CBC.
            if (cipherText.StartsWith(V2Prefix, StringComparison.Ordinal))
            {
                string base64Payload = cipherText.Substring(V2Prefix.Length);
                byte[] cipherPayload = Convert.FromBase64String(base64Payload);

                int nonceSize = AesGcm.NonceByteSizes.MaxSize;
                int tagSize = AesGcm.TagByteSizes.MaxSize;

                // Shorter than nonce plus tag cannot be a v2 payload.
                if (cipherPayload.Length < nonceSize + tagSize)
                {
                    throw new CryptographicException("Payload cifrado v2 inválido.");
                }

                byte[] nonce = new byte[nonceSize];
                byte[] tag = new byte[tagSize];
                int encryptedDataLength = cipherPayload.Length - nonceSize - tagSize;
                byte[] encryptedData = new byte[encryptedDataLength];

                Buffer.BlockCopy(cipherPayload, 0, nonce, 0, nonceSize);
                Buffer.BlockCopy(cipherPayload, nonceSize, tag, 0, tagSize);
                Buffer.BlockCopy(cipherPayload, nonceSize + tagSize, encryptedData, 0, encryptedDataLength);

                byte[] plainBytes = new byte[encryptedDataLength];

                try
                {
                    // Resolved inside the try, but its InvalidOperationException is not caught by
                    // the filter below.
                    byte[] dynamicKey = ResolveDynamicKey();
                    using var aesGcm = new AesGcm(dynamicKey, tagSize);
                    aesGcm.Decrypt(nonce, encryptedData, tag, plainBytes);
                    return Encoding.UTF8.GetString(plainBytes);
                }
                catch (CryptographicException) when (TryResolveLegacyEnvKey() is { } legacyKey)
                {
                    using var legacyGcm = new AesGcm(legacyKey, tagSize);
                    legacyGcm.Decrypt(nonce, encryptedData, tag, plainBytes);
                    return Encoding.UTF8.GetString(plainBytes);
                }
            }
            else
            {
                // Fixed key and IV with the Aes defaults, CBC mode and PKCS7 padding.
                using var aes = Aes.Create();
                aes.Key = LegacyKey;
                aes.IV = LegacyIv;

                var decryptor = aes.CreateDecryptor(aes.Key, aes.IV);
                using var ms = new MemoryStream(Convert.FromBase64String(cipherText));
                using var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read);
                using var reader = new StreamReader(cs);

                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Descifra de forma segura si la cadena está cifrada, o retorna el texto plano original si no lo es.
        /// </summary>
        public static string DecryptSafe(string cipherText)
        {
            // Both flags are discarded, so a failed v2 value returns empty and unreadable other
            // text returns unchanged.
            TryDecryptSafe(cipherText, out string plainText, out _);
            return plainText;
        }

        /// <summary>
        /// Descifra de forma segura con semántica tri-estado:
        /// 1. Si empieza por "v2:" y el descifrado GCM falla o la huella (tag) es inválida, se marca
        ///    decryptionFailed=true y retorna string.Empty. NUNCA retorna el ciphertext al llamador.
        /// 2. Si es legacy AES-128 CBC y el descifrado tiene éxito, retorna el texto plano legado.
        /// 3. Si falla el descifrado de un payload legacy puro, tratarlo como texto plano en claro
        ///    (retrocompatibilidad con texto plano ya almacenado).
        /// </summary>
        public static bool TryDecryptSafe(string cipherText, out string plainText, out bool decryptionFailed)
        {
            decryptionFailed = false;
            if (string.IsNullOrEmpty(cipherText))
            {
                // plainText is null when the input is null.
                plainText = cipherText;
                return false;
            }

            try
            {
                plainText = Decrypt(cipherText);
                // A successful decryption that yields an empty string still reports false.
                return !string.IsNullOrEmpty(plainText);
            }
            catch
            {
                // Every exception lands here, including FormatException from bad Base64 and the
                // missing-key InvalidOperationException.
                if (cipherText.StartsWith(V2Prefix, StringComparison.Ordinal))
                {
                    // Payload criptográfico v2 corrupto o ilegible:
                    // Marcar fallo de descifrado explícito sin filtrar nunca el ciphertext original.
                    decryptionFailed = true;
                    plainText = string.Empty;
                    return false;
                }

                // Payload legacy puro ilegible o texto en claro:
                // retornar como fue enviado (texto plano legacy).
                plainText = cipherText;
                return !string.IsNullOrEmpty(plainText);
            }
        }

        // Fallback legacy: descifrar datos v2 con la clave SHA-256 de Jwt:Key.
        private static byte[]? TryResolveLegacyEnvKey()
        {
            // Same lookup as ResolveDynamicKey but without the master key or the development key;
            // null means no fallback is attempted.
            string? jwtKey = FirstConfiguredEnv("Jwt__Key", "JWT__KEY", "Jwt_Key", "JWT_KEY", "Jwt:Key")
                             ?? Volatile.Read(ref _configuredKey);

            if (!string.IsNullOrWhiteSpace(jwtKey))
            {
                // Matches the SHA-256 derivation ResolveDynamicKey uses when no master key is set.
                return SHA256.HashData(Encoding.UTF8.GetBytes(jwtKey));
            }
            return null;
        }
    }
}
