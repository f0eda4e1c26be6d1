/*
 * Converts strings between plain text and cipher text in both directions.
 */
namespace Syrilix.Shared.Security;

public interface ICryptoVaultService
{
    string Encrypt(string plainText);
    string Decrypt(string cipherText);
}
