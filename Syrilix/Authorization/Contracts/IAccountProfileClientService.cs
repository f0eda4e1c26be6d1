using Syrilix.Authorization.Contracts.Models;
using Syrilix.Shared.Models;

namespace Syrilix.Authorization.Contracts;

/// <summary>
/// Self-service account operations. No method takes a user id, so every call acts on whoever the
/// current context identifies. Enabling two-factor takes two steps: SetupTwoFactorAsync issues the
/// secret, then VerifyTwoFactorSetupAsync confirms it with an authenticator code.
/// </summary>
public interface IAccountProfileClientService
{
    /// <summary>
    /// إرجاع بروفايل المستخدم الحالي (ضمن الـ tenant الذي تحدده البوابة/الهوست)
    /// </summary>
    Task<ServiceResponse<UserProfileDto>> GetMyProfileAsync(CancellationToken ct = default);

    /// <summary>
    /// تحديث بيانات المستخدم الحالي
    /// </summary>
    Task<ServiceResponse<UserProfileDto>> UpdateMyProfileAsync(UpdateUserProfileRequest request, CancellationToken ct = default);

    /// <summary>
    /// تغيير كلمة مرور الحساب مع التحقق من كلمة المرور الحالية
    /// </summary>
    Task<ServiceResponse<bool>> ChangePasswordAsync(AccountChangePasswordRequest request, CancellationToken ct = default);

    /// <summary>
    /// بدء تفعيل 2FA (توليد سر + إرجاع otpauth + PNG base64)
    /// </summary>
    Task<ServiceResponse<TwoFactorSetupResponse>> SetupTwoFactorAsync(CancellationToken ct = default);

    /// <summary>
    /// تأكيد تفعيل 2FA بإرسال كود من تطبيق المصادقة
    /// </summary>
    Task<ServiceResponse<bool>> VerifyTwoFactorSetupAsync(VerifyTwoFactorSetupRequest request, CancellationToken ct = default);

    /// <summary>
    /// تعطيل 2FA الحالي (تحتاج كلمة مرور + كود مؤقت)
    /// </summary>
    Task<ServiceResponse<bool>> DisableTwoFactorAsync(DisableTwoFactorRequest request, CancellationToken ct = default);
}
