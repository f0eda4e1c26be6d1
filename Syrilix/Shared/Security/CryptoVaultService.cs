/*
 * Encrypts and decrypts strings with AES-GCM under a key derived once in the constructor from a
 * configured secret. Encrypt packs nonce, tag and ciphertext into one Base64 string, and Decrypt
 * splits that same layout. Decrypt tries the HKDF key first and then a plain SHA-256 key. Empty
 * input maps to empty output in both directions.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Extensions.Configuration;

namespace Syrilix.Shared.Security
{
    /// <summary>
    /// Servicio de Bóveda Criptográfica (CryptoVault) para cifrado simétrico AES-GCM autenticado.
    /// Diseñado para cifrar en reposo tokens de terceros y credenciales.
    /// </summary>
    public class CryptoVaultService : ICryptoVaultService
    {
        /// <summary>
        /// 32-byte HKDF-SHA256 key from the trimmed secret, used for every Encrypt.
        /// </summary>
        private readonly byte[] _key;
        /// <summary>
        /// SHA-256 of the same secret bytes, tried only after the primary key fails authentication.
        /// </summary>
        private readonly byte[] _legacyKey;

        public CryptoVaultService(IConfiguration configuration)
        {
            string? rawKey = JwtKeyResolver.FirstConfiguredValue(
                configuration,
                "Security:MasterEncryptionKey", "Jwt:Key", "Jwt:Secret", "JWT_KEY", "JWT_SECRET");

            // The placeholder marker counts as a missing key, and outside development or testing
            // the constructor throws.
            if (string.IsNullOrWhiteSpace(rawKey) || string.Equals(rawKey.Trim(), "OVERRIDE_VIA_ENV_VAR", StringComparison.OrdinalIgnoreCase))
            {
                if (!JwtKeyResolver.IsDevelopmentOrTestingEnvironment(configuration))
                {
                    throw new InvalidOperationException(
                        "[Security Fail-Fast] 'Jwt__Key' ('Jwt:Key') o 'Security:MasterEncryptionKey' es obligatorio en Production para inicializar CryptoVaultService.");
                }
                rawKey = "syrilix_development_symmetric_security_key_32_bytes_long";
            }

            // Trimming first means surrounding whitespace in configuration does not change either
            // key.
            byte[] keyBytes = Encoding.UTF8.GetBytes(rawKey.Trim());
            // The info label keeps this key distinct from the HKDF key that CustomEncrypt derives
            // from the same secret with another label.
            _key = HKDF.DeriveKey(HashAlgorithmName.SHA256, keyBytes, 32, salt: null, info: "Syrilix.CryptoVault.v1"u8.ToArray());
            _legacyKey = SHA256.HashData(keyBytes);
        }

        public string Encrypt(string plainText)
        {
            if (string.IsNullOrEmpty(plainText)) return string.Empty;

            // MaxSize is 12 bytes. A fresh random nonce on each call keeps nonces from repeating
            // under the single key.
            byte[] nonce = new byte[AesGcm.NonceByteSizes.MaxSize];
            RandomNumberGenerator.Fill(nonce);

            byte[] plainBytes = Encoding.UTF8.GetBytes(plainText);
            byte[] cipherBytes = new byte[plainBytes.Length];
            byte[] tag = new byte[AesGcm.TagByteSizes.MaxSize];

            using var aesGcm = new AesGcm(_key, AesGcm.TagByteSizes.MaxSize);
            aesGcm.Encrypt(nonce, plainBytes, cipherBytes, tag);

            // Layout is nonce, tag, ciphertext. A 5-byte plaintext gives 12+16+5=33 bytes before
            // Base64.
            byte[] result = new byte[nonce.Length + tag.Length + cipherBytes.Length];
            Buffer.BlockCopy(nonce, 0, result, 0, nonce.Length);
            Buffer.BlockCopy(tag, 0, result, nonce.Length, tag.Length);
            Buffer.BlockCopy(cipherBytes, 0, result, nonce.Length + tag.Length, cipherBytes.Length);

            return Convert.ToBase64String(result);
        }

        public string Decrypt(string cipherText)
        {
            if (string.IsNullOrEmpty(cipherText)) return string.Empty;

            // Malformed Base64 throws FormatException here, which the catch below does not handle.
            byte[] cipherPayload = Convert.FromBase64String(cipherText);
            int nonceSize = AesGcm.NonceByteSizes.MaxSize;
            int tagSize = AesGcm.TagByteSizes.MaxSize;

            // Fewer than 28 bytes cannot hold nonce and tag. Exactly 28 bytes decrypts to an empty
            // string.
            if (cipherPayload.Length < nonceSize + tagSize)
            {
                throw new CryptographicException("Payload de token o credencial inválido o corrupto.");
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
                using var aesGcm = new AesGcm(_key, tagSize);
                aesGcm.Decrypt(nonce, encryptedData, tag, plainBytes);
                return Encoding.UTF8.GetString(plainBytes);
            }
            catch (CryptographicException)
            {
                // If the tag also fails under this key, the resulting CryptographicException
                // reaches the caller.
                using var legacyGcm = new AesGcm(_legacyKey, tagSize);
                legacyGcm.Decrypt(nonce, encryptedData, tag, plainBytes);
                return Encoding.UTF8.GetString(plainBytes);
            }
        }
    }
}
