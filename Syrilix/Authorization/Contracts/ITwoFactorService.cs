namespace Syrilix.Authorization.Contracts;

/// <summary>
/// Secrets pass between these methods as Base32 text, so GenerateSecretKey output feeds
/// GetQrCodeUri and ValidateCode.
/// </summary>
public interface ITwoFactorService
{
    /// <summary>
    /// إنشاء سر جديد لتطبيق Google Authenticator / Authy
    /// </summary>
    string GenerateSecretKey();

    /// <summary>
    /// إنشاء رابط QR Code لإدخاله في تطبيق المصادقة (otpauth URI)
    /// </summary>
    string GetQrCodeUri(string issuer, string username, string secretBase32);

    /// <summary>
    /// التحقق من كود OTP المدخل من التطبيق
    /// </summary>
    bool ValidateCode(string secretBase32, string code);

    /// <summary>
    /// توليد صورة QR كـ Base64 (اختياري لو أردت عرضها مباشرة في الـ API بدون byte[])
    /// </summary>
    string GenerateQrCodePngBase64(string qrCodeText);


}
