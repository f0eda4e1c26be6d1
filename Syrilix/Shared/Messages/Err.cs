/*
 * Defines a fixed registry of MessageDef values, each built from two string literals: a code
 * (upper-case, underscore-separated) first, and a key second. In every entry the key is the nested
 * class name, an underscore and the field name, as in Role_SystemRoleCannotDelete; the code is
 * often shortened, as in ROLE_SYSTEM_NO_DELETE. Callers reach an entry as Err.<Group>.<Field>.
 * Nothing here looks up, converts or validates anything, so all behavior lives in MessageDef and
 * in the code that reads these fields. Codes are not unique: UNAUTHORIZED, FORBIDDEN and
 * USER_QUOTA_EXCEEDED each appear on several entries, so only the key tells those apart.
 */
namespace Syrilix.Shared.Messages;

/// <summary>
/// Error catalog with stable codes, grouped by domain.
/// </summary>
public static class Err
{
    /// <summary>
    /// Cross-domain entries. Most codes here start with COMMON_, but NotImplemented and
    /// InternalError have bare codes, and UserNotAuthorized and AuthenticationRequired share
    /// UNAUTHORIZED. A test such as StartsWith("COMMON_") on the code would therefore miss four of
    /// these seventeen entries, while a test on the key prefix Common_ matches all of them.
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// Every entry passes the code first and the key second. Both are string literals, so
        /// swapping them still compiles; the order has to be kept by hand when adding entries.
        /// </summary>
        public static readonly MessageDef NoPermission = new("COMMON_NO_PERMISSION", "Common_NoPermission");
        public static readonly MessageDef UnexpectedError = new("COMMON_UNEXPECTED_ERROR", "Common_UnexpectedError");
        public static readonly MessageDef InvalidWorkspace = new("COMMON_INVALID_WORKSPACE", "Common_InvalidWorkspace");
        /// <summary>
        /// NOT_IMPLEMENTED and INTERNAL_ERROR, on the next entry, have no group prefix, unlike
        /// their neighbors. The keys still follow the Common_ plus field-name pattern.
        /// </summary>
        public static readonly MessageDef NotImplemented = new("NOT_IMPLEMENTED", "Common_NotImplemented");
        public static readonly MessageDef InternalError = new("INTERNAL_ERROR", "Common_InternalError");
        public static readonly MessageDef RequestNull = new("COMMON_REQUEST_NULL", "Common_RequestNull");
        /// <summary>
        /// The generic not-found entry, coded COMMON_NOT_FOUND. Many groups declare their own
        /// NotFound field with a group-prefixed code, such as TENANT_NOT_FOUND, ROLE_NOT_FOUND or
        /// FILE_NOT_FOUND, so the unqualified name NotFound does not identify a single entry.
        /// </summary>
        public static readonly MessageDef NotFound = new("COMMON_NOT_FOUND", "Common_NotFound");
        public static readonly MessageDef AllFieldsRequired = new("COMMON_ALL_FIELDS_REQUIRED", "Common_AllFieldsRequired");
        public static readonly MessageDef NameRequired = new("COMMON_NAME_REQUIRED", "Common_NameRequired");
        public static readonly MessageDef DescriptionRequired = new("COMMON_DESCRIPTION_REQUIRED", "Common_DescriptionRequired");
        public static readonly MessageDef InvalidId = new("COMMON_INVALID_ID", "Common_InvalidId");
        /// <summary>
        /// The code abbreviates the field name to AMOUNT_POSITIVE, so a code cannot be rebuilt from
        /// the field name. The key can: Common + "_" + AmountMustBePositive gives
        /// Common_AmountMustBePositive.
        /// </summary>
        public static readonly MessageDef AmountMustBePositive = new("COMMON_AMOUNT_POSITIVE", "Common_AmountMustBePositive");
        /// <summary>
        /// Persistence.ConcurrencyConflict has the same field name but the code
        /// PERSISTENCE_CONCURRENCY_CONFLICT. The two fields give different codes and keys, so a
        /// reference to ConcurrencyConflict has to state its group.
        /// </summary>
        public static readonly MessageDef ConcurrencyConflict = new("COMMON_CONCURRENCY_CONFLICT", "Common_ConcurrencyConflict");
        /// <summary>
        /// This entry and AuthenticationRequired both use the code UNAUTHORIZED, which nine Auth
        /// entries also use, eleven in all. Only the keys, Common_UserNotAuthorized and
        /// Common_AuthenticationRequired, separate them.
        /// </summary>
        public static readonly MessageDef UserNotAuthorized = new("UNAUTHORIZED", "Common_UserNotAuthorized");
        public static readonly MessageDef AuthenticationRequired = new("UNAUTHORIZED", "Common_AuthenticationRequired");
        /// <summary>
        /// InvalidVerificationCode (COMMON_INVALID_VERIFICATION_CODE) is a separate entry from
        /// Validation.VerificationCodeRequired and Validation.SixDigitCodeRequired, which carry
        /// VAL_ codes.
        /// </summary>
        public static readonly MessageDef InvalidVerificationCode = new("COMMON_INVALID_VERIFICATION_CODE", "Common_InvalidVerificationCode");
        public static readonly MessageDef PasswordRequiredToUnlock = new("COMMON_PASSWORD_REQUIRED_UNLOCK", "Common_PasswordRequiredToUnlock");
    }

    /// <summary>
    /// Two storage-layer entries whose PERSISTENCE_ codes appear nowhere else in the catalog.
    /// </summary>
    public static class Persistence
    {
        public static readonly MessageDef ConcurrencyConflict = new("PERSISTENCE_CONCURRENCY_CONFLICT", "Persistence_ConcurrencyConflict");
        public static readonly MessageDef UniqueConstraintViolation = new("PERSISTENCE_UNIQUE_CONSTRAINT", "Persistence_UniqueConstraintViolation");
    }

    /// <summary>
    /// Network entries. Every code starts with NET_ and none repeats. Some pairs cover close
    /// situations, such as RequestTimeout and RequestTimeoutSimple, or HttpErrorDetails and
    /// HttpErrorBriefDetails. Each keeps its own code and key, so whoever reads the value can tell
    /// which one was chosen.
    /// </summary>
    public static class Net
    {
        public static readonly MessageDef ConnectionError = new("NET_CONNECTION_ERROR", "Net_ConnectionError");
        public static readonly MessageDef EmptyServerResponse = new("NET_EMPTY_RESPONSE", "Net_EmptyServerResponse");
        public static readonly MessageDef EmptyAdminServerResponse = new("NET_EMPTY_ADMIN_RESPONSE", "Net_EmptyAdminServerResponse");
        public static readonly MessageDef RequestTimeout = new("NET_REQUEST_TIMEOUT", "Net_RequestTimeout");
        public static readonly MessageDef ResponseProcessingError = new("NET_RESPONSE_PROCESSING_ERROR", "Net_ResponseProcessingError");
        public static readonly MessageDef HttpError = new("NET_HTTP_ERROR", "Net_HttpError");
        /// <summary>
        /// HttpCodeReason, SimpleStatusError and HttpErrorDetails each receive only two string
        /// literals here, so no status number or reason text is stored with the entry when it is
        /// declared.
        /// </summary>
        public static readonly MessageDef HttpCodeReason = new("NET_HTTP_CODE_REASON", "Net_HttpCodeReason");
        public static readonly MessageDef SimpleStatusError = new("NET_SIMPLE_STATUS_ERROR", "Net_SimpleStatusError");
        public static readonly MessageDef HttpNoResponse = new("NET_HTTP_NO_RESPONSE", "Net_HttpNoResponse");
        public static readonly MessageDef HttpErrorDetails = new("NET_HTTP_ERROR_DETAILS", "Net_HttpErrorDetails");
        public static readonly MessageDef HttpErrorBriefDetails = new("NET_HTTP_ERROR_BRIEF_DETAILS", "Net_HttpErrorBriefDetails");
        public static readonly MessageDef AdminApiCommunicationError = new("NET_ADMIN_API_COMM_ERROR", "Net_AdminApiCommunicationError");
        public static readonly MessageDef ResponseProcessingDetails = new("NET_RESPONSE_PROCESSING_DETAILS", "Net_ResponseProcessingDetails");
        public static readonly MessageDef RequestTimeoutSimple = new("NET_REQUEST_TIMEOUT_SIMPLE", "Net_RequestTimeoutSimple");
        /// <summary>
        /// The tenant-API pair, EmptyTenantApiResponse and TenantApiCommunicationError, mirrors the
        /// admin pair EmptyAdminServerResponse and AdminApiCommunicationError, with parallel but
        /// distinct codes: NET_EMPTY_TENANT_API_RESPONSE versus NET_EMPTY_ADMIN_RESPONSE.
        /// </summary>
        public static readonly MessageDef EmptyTenantApiResponse = new("NET_EMPTY_TENANT_API_RESPONSE", "Net_EmptyTenantApiResponse");
        public static readonly MessageDef TenantApiCommunicationError = new("NET_TENANT_API_COMM_ERROR", "Net_TenantApiCommunicationError");
        /// <summary>
        /// MissingTenantHeader is filed under Net, not Tenant or Auth, and its code follows this
        /// group's NET_ prefix. A search by domain for tenant-related entries has to include this
        /// group.
        /// </summary>
        public static readonly MessageDef MissingTenantHeader = new("NET_MISSING_TENANT_HEADER", "Net_MissingTenantHeader");
        public static readonly MessageDef TooManyRequests = new("NET_TOO_MANY_REQUESTS", "Net_TooManyRequests");
    }

    /// <summary>
    /// Authentication and access entries, twenty-eight in all. Nine use UNAUTHORIZED and seven use
    /// FORBIDDEN, so sixteen entries share two codes. The other twelve codes are unique; most start
    /// with AUTH_, but HardwareInactive and HardwareNotAuthorized do not.
    /// </summary>
    public static class Auth
    {
        public static readonly MessageDef TenantIdentifierRequired = new("AUTH_TENANT_REQUIRED", "Auth_TenantIdentifierRequired");
        /// <summary>
        /// These three tenant-state entries all use FORBIDDEN. Code-based handling therefore treats
        /// suspended, canceled and blocked tenants alike; the keys Auth_TenantSuspendedOrInactive,
        /// Auth_TenantCanceled and Auth_TenantAccessBlocked carry the difference.
        /// </summary>
        public static readonly MessageDef TenantSuspendedOrInactive = new("FORBIDDEN", "Auth_TenantSuspendedOrInactive");
        public static readonly MessageDef TenantCanceled = new("FORBIDDEN", "Auth_TenantCanceled");
        public static readonly MessageDef TenantAccessBlocked = new("FORBIDDEN", "Auth_TenantAccessBlocked");
        /// <summary>
        /// The code AUTH_HARDWARE_ID_REQUIRED leaves out the ForDesktop part of the field name. The
        /// key Auth_HardwareIdMandatoryForDesktop keeps it.
        /// </summary>
        public static readonly MessageDef HardwareIdMandatoryForDesktop = new("AUTH_HARDWARE_ID_REQUIRED", "Auth_HardwareIdMandatoryForDesktop");
        public static readonly MessageDef InvalidCredentials = new("UNAUTHORIZED", "Auth_InvalidCredentials");
        public static readonly MessageDef NoActiveModules = new("FORBIDDEN", "Auth_NoActiveModules");
        /// <summary>
        /// The code AUTH_CHALLENGE_EXPIRED names only expiry, while the key
        /// Auth_ChallengeTokenInvalidOrExpired covers both the invalid and the expired case.
        /// </summary>
        public static readonly MessageDef ChallengeTokenInvalidOrExpired = new("AUTH_CHALLENGE_EXPIRED", "Auth_ChallengeTokenInvalidOrExpired");
        public static readonly MessageDef RefreshTokenRequired = new("AUTH_REFRESH_TOKEN_REQUIRED", "Auth_RefreshTokenRequired");
        public static readonly MessageDef HardwareBindingMismatch = new("FORBIDDEN", "Auth_HardwareBindingMismatch");
        public static readonly MessageDef SlugRequired = new("AUTH_SLUG_REQUIRED", "Auth_SlugRequired");
        public static readonly MessageDef UserNotIdentified = new("UNAUTHORIZED", "Auth_UserNotIdentified");
        /// <summary>
        /// HARDWARE_INACTIVE and HARDWARE_NOT_AUTHORIZED, on the next entry, lack the AUTH_ prefix
        /// that most unique codes in this group use, so a filter on AUTH_ codes skips them.
        /// </summary>
        public static readonly MessageDef HardwareInactive = new("HARDWARE_INACTIVE", "Auth_HardwareInactive");
        public static readonly MessageDef HardwareNotAuthorized = new("HARDWARE_NOT_AUTHORIZED", "Auth_HardwareNotAuthorized");
        /// <summary>
        /// These four session entries share UNAUTHORIZED: invalid or expired, revoked by replay,
        /// user inactive or not found, and revoked. To tell a replay revocation from an ordinary
        /// expiry, a reader has to look at the key, not the code.
        /// </summary>
        public static readonly MessageDef SessionInvalidOrExpired = new("UNAUTHORIZED", "Auth_SessionInvalidOrExpired");
        public static readonly MessageDef SessionRevokedByReplay = new("UNAUTHORIZED", "Auth_SessionRevokedByReplay");
        public static readonly MessageDef UserInactiveOrNotFound = new("UNAUTHORIZED", "Auth_UserInactiveOrNotFound");
        public static readonly MessageDef SessionRevoked = new("UNAUTHORIZED", "Auth_SessionRevoked");
        /// <summary>
        /// AUTH_TOKEN_USER_MISSING and AUTH_TOKEN_TENANT_MISSING, on the next entry, are unique
        /// codes. Unlike the session entries above, they can be told apart without the key.
        /// </summary>
        public static readonly MessageDef TokenUserIdentityMissing = new("AUTH_TOKEN_USER_MISSING", "Auth_TokenUserIdentityMissing");
        public static readonly MessageDef TokenTenantIdentityMissing = new("AUTH_TOKEN_TENANT_MISSING", "Auth_TokenTenantIdentityMissing");
        public static readonly MessageDef NoActiveAppSubscription = new("FORBIDDEN", "Auth_NoActiveAppSubscription");
        public static readonly MessageDef InvalidUserSession = new("UNAUTHORIZED", "Auth_InvalidUserSession");
        public static readonly MessageDef UserCredentialsNotDetermined = new("AUTH_USER_CREDENTIALS_MISSING", "Auth_UserCredentialsNotDetermined");
        public static readonly MessageDef UserTenantNotDetermined = new("AUTH_USER_TENANT_MISSING", "Auth_UserTenantNotDetermined");
        /// <summary>
        /// DeviceUnauthorizedOrInvalidLicense has its own code, AUTH_DEVICE_UNAUTHORIZED, not
        /// UNAUTHORIZED. Handling that matches the exact string UNAUTHORIZED does not catch it,
        /// even though the field name says unauthorized.
        /// </summary>
        public static readonly MessageDef DeviceUnauthorizedOrInvalidLicense = new("AUTH_DEVICE_UNAUTHORIZED", "Auth_DeviceUnauthorizedOrInvalidLicense");
        /// <summary>
        /// The three API-key entries split across two codes. InvalidApiKey and ApiKeyHeaderRequired
        /// use UNAUTHORIZED, and ApiKeyOrPlatformPrivilegeRequired, between them, uses FORBIDDEN.
        /// </summary>
        public static readonly MessageDef InvalidApiKey = new("UNAUTHORIZED", "Auth_InvalidApiKey");
        public static readonly MessageDef ApiKeyOrPlatformPrivilegeRequired = new("FORBIDDEN", "Auth_ApiKeyOrPlatformPrivilegeRequired");
        public static readonly MessageDef ApiKeyHeaderRequired = new("UNAUTHORIZED", "Auth_ApiKeyHeaderRequired");
    }

    /// <summary>
    /// Chat entries. UserNotRoomMember reuses FORBIDDEN; MessageEmpty and InvalidRoomId have their
    /// own CHAT_ codes.
    /// </summary>
    public static class Chat
    {
        public static readonly MessageDef MessageEmpty = new("CHAT_MESSAGE_EMPTY", "Chat_MessageEmpty");
        public static readonly MessageDef InvalidRoomId = new("CHAT_INVALID_ROOM_ID", "Chat_InvalidRoomId");
        public static readonly MessageDef UserNotRoomMember = new("FORBIDDEN", "Chat_UserNotRoomMember");
    }

    /// <summary>
    /// Tenant entries. All codes start with TENANT_ and none repeats. NotFound, NotFoundById and
    /// NotFoundOrInactive are three separate entries, so the choice among them is made where they
    /// are used, and both code and key show which one was picked.
    /// </summary>
    public static class Tenant
    {
        public static readonly MessageDef NotFound = new("TENANT_NOT_FOUND", "Tenant_NotFound");
        public static readonly MessageDef NotFoundById = new("TENANT_NOT_FOUND_BY_ID", "Tenant_NotFoundById");
        public static readonly MessageDef NotFoundOrInactive = new("TENANT_NOT_FOUND_OR_INACTIVE", "Tenant_NotFoundOrInactive");
        public static readonly MessageDef InvalidContext = new("TENANT_INVALID_CONTEXT", "Tenant_InvalidContext");
        public static readonly MessageDef SubscriptionPlanNotFound = new("TENANT_PLAN_NOT_FOUND", "Tenant_SubscriptionPlanNotFound");
        public static readonly MessageDef ModuleNotFound = new("TENANT_MODULE_NOT_FOUND", "Tenant_ModuleNotFound");
        public static readonly MessageDef ContractTemplateNotFound = new("TENANT_CONTRACT_TEMPLATE_NOT_FOUND", "Tenant_ContractTemplateNotFound");
        public static readonly MessageDef ApplicationNotFound = new("TENANT_APPLICATION_NOT_FOUND", "Tenant_ApplicationNotFound");
        /// <summary>
        /// This payment-token entry belongs to Tenant, with code TENANT_PAYMENT_TOKEN_MISSING.
        /// Payment.MpAccessTokenNotConfigured and Payment.MethodNotConfigured are separate entries
        /// with different codes.
        /// </summary>
        public static readonly MessageDef PaymentGatewayTokenNotConfigured = new("TENANT_PAYMENT_TOKEN_MISSING", "Tenant_PaymentGatewayTokenNotConfigured");
        public static readonly MessageDef SysBackupEditPermissionRequired = new("TENANT_BACKUP_PERMISSION_REQUIRED", "Tenant_SysBackupEditPermissionRequired");
        public static readonly MessageDef AdminSchemaContextRequired = new("TENANT_ADMIN_SCHEMA_REQUIRED", "Tenant_AdminSchemaContextRequired");
        /// <summary>
        /// InvalidAiBaseUrl (TENANT_INVALID_AI_BASE_URL) is distinct from the Sentinel group's
        /// endpoint entries, which use unrelated codes.
        /// </summary>
        public static readonly MessageDef InvalidAiBaseUrl = new("TENANT_INVALID_AI_BASE_URL", "Tenant_InvalidAiBaseUrl");
    }

    /// <summary>
    /// File-handling entries. All codes but one start with FILE_; AccessDenied uses FORBIDDEN.
    /// Inside Err the name File refers to this nested class, not to System.IO.File, so code added
    /// inside Err that needs the I/O type has to write System.IO.File in full.
    /// </summary>
    public static class File
    {
        public static readonly MessageDef NotProvided = new("FILE_NOT_PROVIDED", "File_NotProvided");
        public static readonly MessageDef NotFound = new("FILE_NOT_FOUND", "File_NotFound");
        /// <summary>
        /// LocalNotFound and PdfNotFound, on the next entry, are narrower variants of NotFound
        /// above. Each has its own code: FILE_LOCAL_NOT_FOUND, FILE_PDF_NOT_FOUND and
        /// FILE_NOT_FOUND.
        /// </summary>
        public static readonly MessageDef LocalNotFound = new("FILE_LOCAL_NOT_FOUND", "File_LocalNotFound");
        public static readonly MessageDef PdfNotFound = new("FILE_PDF_NOT_FOUND", "File_PdfNotFound");
        public static readonly MessageDef NameRequired = new("FILE_NAME_REQUIRED", "File_NameRequired");
        /// <summary>
        /// No size limit appears in this declaration. Ui.FileMaxSize5MbExceeded and
        /// Ui.NamedFileMaxSize5MbExceeded are separate entries with UI_ codes.
        /// </summary>
        public static readonly MessageDef MaxSizeExceeded = new("FILE_MAX_SIZE_EXCEEDED", "File_MaxSizeExceeded");
        public static readonly MessageDef UploadError = new("FILE_UPLOAD_ERROR", "File_UploadError");
        public static readonly MessageDef ListError = new("FILE_LIST_ERROR", "File_ListError");
        public static readonly MessageDef DownloadError = new("FILE_DOWNLOAD_ERROR", "File_DownloadError");
        public static readonly MessageDef DeleteError = new("FILE_DELETE_ERROR", "File_DeleteError");
        public static readonly MessageDef AccessDenied = new("FORBIDDEN", "File_AccessDenied");
    }

    /// <summary>
    /// User entries, twelve in all. Seven use FORBIDDEN, and the two quota entries share
    /// USER_QUOTA_EXCEEDED, so only three codes in this group are unique.
    /// </summary>
    public static class User
    {
        public static readonly MessageDef NotFound = new("USER_NOT_FOUND", "User_NotFound");
        public static readonly MessageDef UserNameRequired = new("USER_NAME_REQUIRED", "User_UserNameRequired");
        public static readonly MessageDef UserNameAlreadyExists = new("USER_NAME_EXISTS", "User_UserNameAlreadyExists");
        /// <summary>
        /// QuotaExceededAdd and QuotaExceededReactivate share USER_QUOTA_EXCEEDED. A check on the
        /// code sees one condition whether the limit was hit while adding or while reactivating;
        /// the keys User_QuotaExceededAdd and User_QuotaExceededReactivate keep them apart.
        /// </summary>
        public static readonly MessageDef QuotaExceededAdd = new("USER_QUOTA_EXCEEDED", "User_QuotaExceededAdd");
        public static readonly MessageDef QuotaExceededReactivate = new("USER_QUOTA_EXCEEDED", "User_QuotaExceededReactivate");
        /// <summary>
        /// All seven entries from here to the end of the group share FORBIDDEN, and only the key
        /// separates them. For example, User_SystemsModifyDenied and User_SystemsGrantDenied tell
        /// modifying apart from granting.
        /// </summary>
        public static readonly MessageDef SystemsModifyDenied = new("FORBIDDEN", "User_SystemsModifyDenied");
        public static readonly MessageDef HostAdminModifyDenied = new("FORBIDDEN", "User_HostAdminModifyDenied");
        public static readonly MessageDef SuperAdminPasswordResetDenied = new("FORBIDDEN", "User_SuperAdminPasswordResetDenied");
        public static readonly MessageDef SystemsGrantDenied = new("FORBIDDEN", "User_SystemsGrantDenied");
        public static readonly MessageDef HostAdminGrantDenied = new("FORBIDDEN", "User_HostAdminGrantDenied");
        public static readonly MessageDef SuperAdminGrantDenied = new("FORBIDDEN", "User_SuperAdminGrantDenied");
        public static readonly MessageDef RolePermissionRequired = new("FORBIDDEN", "User_RolePermissionRequired");
    }

    /// <summary>
    /// Role entries, sixteen in all. Ten share FORBIDDEN and six carry ROLE_ codes.
    /// </summary>
    public static class Role
    {
        public static readonly MessageDef NotFound = new("ROLE_NOT_FOUND", "Role_NotFound");
        /// <summary>
        /// Code and key wording differ here. ROLE_SYSTEM_READONLY and ROLE_SYSTEM_NO_DELETE, on the
        /// next entry, go with keys Role_SystemRoleCannotModify and Role_SystemRoleCannotDelete, so
        /// a text search for one form does not find the other.
        /// </summary>
        public static readonly MessageDef SystemRoleCannotModify = new("ROLE_SYSTEM_READONLY", "Role_SystemRoleCannotModify");
        public static readonly MessageDef SystemRoleCannotDelete = new("ROLE_SYSTEM_NO_DELETE", "Role_SystemRoleCannotDelete");
        public static readonly MessageDef NewNameRequired = new("ROLE_NEW_NAME_REQUIRED", "Role_NewNameRequired");
        /// <summary>
        /// The three SuperUser entries cover create, modify and delete. All use FORBIDDEN, and only
        /// the keys separate them.
        /// </summary>
        public static readonly MessageDef SuperUserCreateDenied = new("FORBIDDEN", "Role_SuperUserCreateDenied");
        public static readonly MessageDef SuperUserModifyDenied = new("FORBIDDEN", "Role_SuperUserModifyDenied");
        public static readonly MessageDef SuperUserDeleteDenied = new("FORBIDDEN", "Role_SuperUserDeleteDenied");
        public static readonly MessageDef PermissionUnlicensed = new("FORBIDDEN", "Role_PermissionUnlicensed");
        public static readonly MessageDef PermissionGrantDenied = new("FORBIDDEN", "Role_PermissionGrantDenied");
        /// <summary>
        /// ContainsUnlicensedPermission and ContainsUnauthorizedPermission have Named counterparts
        /// further down, and all four use FORBIDDEN. Each constructor call gets only two literals,
        /// so no permission name is stored in any of these entries when it is declared.
        /// </summary>
        public static readonly MessageDef ContainsUnlicensedPermission = new("FORBIDDEN", "Role_ContainsUnlicensedPermission");
        public static readonly MessageDef ContainsUnauthorizedPermission = new("FORBIDDEN", "Role_ContainsUnauthorizedPermission");
        /// <summary>
        /// InactiveOrMissingSelection is one of the few Role entries with its own code,
        /// ROLE_INACTIVE_OR_MISSING. Code-based handling sees it as different from the permission
        /// denials around it.
        /// </summary>
        public static readonly MessageDef InactiveOrMissingSelection = new("ROLE_INACTIVE_OR_MISSING", "Role_InactiveOrMissingSelection");
        public static readonly MessageDef SuperUserOrInfraAssignDenied = new("FORBIDDEN", "Role_SuperUserOrInfraAssignDenied");
        public static readonly MessageDef NamedUnlicensedPermission = new("FORBIDDEN", "Role_NamedUnlicensedPermission");
        public static readonly MessageDef NamedUnauthorizedPermission = new("FORBIDDEN", "Role_NamedUnauthorizedPermission");
        /// <summary>
        /// ROLE_NAME_EXISTS parallels User.UserNameAlreadyExists, which uses USER_NAME_EXISTS. The
        /// two duplicate-name conditions can therefore be told apart by code.
        /// </summary>
        public static readonly MessageDef NameAlreadyExists = new("ROLE_NAME_EXISTS", "Role_NameAlreadyExists");
    }

    /// <summary>
    /// Company entries. Each code starts with COMPANY_ and none repeats. IdRequired and
    /// CuitRequired have namesakes in Validation with VAL_ codes, so the group qualifier decides
    /// which value a caller gets.
    /// </summary>
    public static class Company
    {
        public static readonly MessageDef NotFound = new("COMPANY_NOT_FOUND", "Company_NotFound");
        public static readonly MessageDef QuotaExceeded = new("COMPANY_QUOTA_EXCEEDED", "Company_QuotaExceeded");
        public static readonly MessageDef NameRequired = new("COMPANY_NAME_REQUIRED", "Company_NameRequired");
        public static readonly MessageDef IdRequired = new("COMPANY_ID_REQUIRED", "Company_IdRequired");
        public static readonly MessageDef CuitRequired = new("COMPANY_CUIT_REQUIRED", "Company_CuitRequired");
        public static readonly MessageDef ConfigNotFound = new("COMPANY_CONFIG_NOT_FOUND", "Company_ConfigNotFound");
        public static readonly MessageDef LoadDataError = new("COMPANY_LOAD_ERROR", "Company_LoadDataError");
    }

    /// <summary>
    /// Device, Session and Notification each hold one NotFound entry. Their codes,
    /// DEVICE_NOT_FOUND, SESSION_NOT_FOUND and NOTIFICATION_NOT_FOUND, are all different.
    /// </summary>
    public static class Device
    {
        public static readonly MessageDef NotFound = new("DEVICE_NOT_FOUND", "Device_NotFound");
    }

    public static class Session
    {
        public static readonly MessageDef NotFound = new("SESSION_NOT_FOUND", "Session_NotFound");
    }

    public static class Notification
    {
        public static readonly MessageDef NotFound = new("NOTIFICATION_NOT_FOUND", "Notification_NotFound");
    }

    /// <summary>
    /// Audit and Log, the next group, pair empty-response entries with retrieval-error entries.
    /// Codes differ between the two groups, for example AUDIT_LOOKUPS_ERROR versus
    /// LOG_LOOKUPS_ERROR, so the same kind of failure can still be traced to its group by code.
    /// </summary>
    public static class Audit
    {
        public static readonly MessageDef EmptyServiceResponse = new("AUDIT_EMPTY_SERVICE_RESPONSE", "Audit_EmptyServiceResponse");
        public static readonly MessageDef EmptySearchResponse = new("AUDIT_EMPTY_SEARCH_RESPONSE", "Audit_EmptySearchResponse");
        public static readonly MessageDef EmptyLookupsResponse = new("AUDIT_EMPTY_LOOKUPS_RESPONSE", "Audit_EmptyLookupsResponse");
        /// <summary>
        /// RetrieveRecordsError is coded AUDIT_RETRIEVE_ERROR, without RECORDS. The full wording
        /// survives only in the key Audit_RetrieveRecordsError.
        /// </summary>
        public static readonly MessageDef RetrieveRecordsError = new("AUDIT_RETRIEVE_ERROR", "Audit_RetrieveRecordsError");
        public static readonly MessageDef RetrieveLookupsError = new("AUDIT_LOOKUPS_ERROR", "Audit_RetrieveLookupsError");
    }

    /// <summary>
    /// Log adds EmptyCreateResponse and PersistError, which have no Audit counterpart.
    /// RetrieveStatsError is coded LOG_STATS_ERROR, dropping RETRIEVE, while the key keeps the full
    /// field name.
    /// </summary>
    public static class Log
    {
        public static readonly MessageDef EmptyServiceResponse = new("LOG_EMPTY_SERVICE_RESPONSE", "Log_EmptyServiceResponse");
        public static readonly MessageDef EmptyStatsResponse = new("LOG_EMPTY_STATS_RESPONSE", "Log_EmptyStatsResponse");
        public static readonly MessageDef EmptyLookupsResponse = new("LOG_EMPTY_LOOKUPS_RESPONSE", "Log_EmptyLookupsResponse");
        public static readonly MessageDef EmptyCreateResponse = new("LOG_EMPTY_CREATE_RESPONSE", "Log_EmptyCreateResponse");
        public static readonly MessageDef RetrieveError = new("LOG_RETRIEVE_ERROR", "Log_RetrieveError");
        public static readonly MessageDef RetrieveStatsError = new("LOG_STATS_ERROR", "Log_RetrieveStatsError");
        public static readonly MessageDef RetrieveLookupsError = new("LOG_LOOKUPS_ERROR", "Log_RetrieveLookupsError");
        public static readonly MessageDef PersistError = new("LOG_PERSIST_ERROR", "Log_PersistError");
    }

    /// <summary>
    /// Profile, Order and Warehouse each hold one entry with a group-prefixed code. Order.NotFound
    /// (ORDER_NOT_FOUND) is separate from Erp.CustomOrderNotFound (ERP_CUSTOM_ORDER_NOT_FOUND).
    /// </summary>
    public static class Profile
    {
        public static readonly MessageDef CommercialNotFound = new("PROFILE_COMMERCIAL_NOT_FOUND", "Profile_CommercialNotFound");
    }

    public static class Order
    {
        public static readonly MessageDef NotFound = new("ORDER_NOT_FOUND", "Order_NotFound");
    }

    public static class Warehouse
    {
        public static readonly MessageDef NotFound = new("WAREHOUSE_NOT_FOUND", "Warehouse_NotFound");
    }

    /// <summary>
    /// Pos entries. NoWarehouseAssociated shortens to POS_NO_WAREHOUSE.
    /// </summary>
    public static class Pos
    {
        public static readonly MessageDef NotFound = new("POS_NOT_FOUND", "Pos_NotFound");
        public static readonly MessageDef NoWarehouseAssociated = new("POS_NO_WAREHOUSE", "Pos_NoWarehouseAssociated");
    }

    /// <summary>
    /// Payment codes mix prefixes. Nine of the ten start with MP_; MethodNotConfigured alone starts
    /// with PAYMENT_. A handler keyed on the PAYMENT_ code prefix would see only one entry, while
    /// the key prefix Payment_ covers all ten.
    /// </summary>
    public static class Payment
    {
        /// <summary>
        /// Each MP_ code keeps the Mp part of the field name and drops the group name. For example,
        /// MpQrUrlMissing becomes MP_QR_URL_MISSING, with key Payment_MpQrUrlMissing.
        /// </summary>
        public static readonly MessageDef MpWarehouseNotSynced = new("MP_WAREHOUSE_NOT_SYNCED", "Payment_MpWarehouseNotSynced");
        public static readonly MessageDef MpAccessTokenNotConfigured = new("MP_TOKEN_NOT_CONFIGURED", "Payment_MpAccessTokenNotConfigured");
        public static readonly MessageDef MpAccessTokenDecryptionFailed = new("MP_TOKEN_DECRYPT_FAILED", "Payment_MpAccessTokenDecryptionFailed");
        public static readonly MessageDef MpUserDetailsFailed = new("MP_USER_DETAILS_FAILED", "Payment_MpUserDetailsFailed");
        public static readonly MessageDef MpUserIdMissing = new("MP_USER_ID_MISSING", "Payment_MpUserIdMissing");
        public static readonly MessageDef MpRegisterStoreFailed = new("MP_REGISTER_STORE_FAILED", "Payment_MpRegisterStoreFailed");
        public static readonly MessageDef MpStoreIdMissing = new("MP_STORE_ID_MISSING", "Payment_MpStoreIdMissing");
        public static readonly MessageDef MpCreatePosFailed = new("MP_CREATE_POS_FAILED", "Payment_MpCreatePosFailed");
        public static readonly MessageDef MpQrUrlMissing = new("MP_QR_URL_MISSING", "Payment_MpQrUrlMissing");
        public static readonly MessageDef MethodNotConfigured = new("PAYMENT_METHOD_NOT_CONFIGURED", "Payment_MethodNotConfigured");
    }

    /// <summary>
    /// Sync entries, all coded SYNC_. TableNotInErpModel shortens to SYNC_TABLE_NOT_IN_MODEL, and
    /// TableMissingPrimaryKeyId to SYNC_TABLE_MISSING_PK.
    /// </summary>
    public static class Sync
    {
        public static readonly MessageDef CloudUrlNotConfigured = new("SYNC_CLOUD_URL_MISSING", "Sync_CloudUrlNotConfigured");
        public static readonly MessageDef CloudSyncHttpFailed = new("SYNC_CLOUD_HTTP_FAILED", "Sync_CloudSyncHttpFailed");
        public static readonly MessageDef TableNotAllowed = new("SYNC_TABLE_NOT_ALLOWED", "Sync_TableNotAllowed");
        public static readonly MessageDef TableNotInErpModel = new("SYNC_TABLE_NOT_IN_MODEL", "Sync_TableNotInErpModel");
        public static readonly MessageDef TableMissingPrimaryKeyId = new("SYNC_TABLE_MISSING_PK", "Sync_TableMissingPrimaryKeyId");
    }

    /// <summary>
    /// Email holds one entry, coded EMAIL_SMTP_DECRYPT_FAILED.
    /// </summary>
    public static class Email
    {
        public static readonly MessageDef SmtpCredentialsDecryptFailed = new("EMAIL_SMTP_DECRYPT_FAILED", "Email_SmtpCredentialsDecryptFailed");
    }

    /// <summary>
    /// Backup entries, thirty-four in all. Every code starts with BACKUP_ and none repeats. Entries
    /// with close meanings keep separate codes, for example CreateDirectoryFailed and
    /// CreateDirectoryGenericFailed, or FileNotCreated, FileDoesNotExist and InvalidOrEmptyFile, so
    /// the code alone identifies which entry was used.
    /// </summary>
    public static class Backup
    {
        public static readonly MessageDef TenantContextOrPlatformRequired = new("BACKUP_TENANT_OR_PLATFORM_REQUIRED", "Backup_TenantContextOrPlatformRequired");
        public static readonly MessageDef InternalPathNotGenerated = new("BACKUP_INTERNAL_PATH_MISSING", "Backup_InternalPathNotGenerated");
        public static readonly MessageDef EmptyFileReturned = new("BACKUP_EMPTY_FILE_RETURNED", "Backup_EmptyFileReturned");
        public static readonly MessageDef TenantIdRequiredForDirectory = new("BACKUP_TENANT_DIR_REQUIRED", "Backup_TenantIdRequiredForDirectory");
        /// <summary>
        /// PathOutsideAuthorizedDirectory, on the next entry, is coded BACKUP_PATH_OUTSIDE_ROOT.
        /// The code says ROOT where the key says AuthorizedDirectory, so a text search for one
        /// wording misses the other.
        /// </summary>
        public static readonly MessageDef InvalidTarFilename = new("BACKUP_INVALID_TAR_FILENAME", "Backup_InvalidTarFilename");
        public static readonly MessageDef PathOutsideAuthorizedDirectory = new("BACKUP_PATH_OUTSIDE_ROOT", "Backup_PathOutsideAuthorizedDirectory");
        /// <summary>
        /// The Cm entries here and the Sentinel entries further down form parallel pairs: a
        /// tenant-id-required entry and a schema-identifier entry, coded BACKUP_CM_... and
        /// BACKUP_SENTINEL_.... A further pair would follow the same pattern.
        /// </summary>
        public static readonly MessageDef TenantIdRequiredForCmBackup = new("BACKUP_CM_TENANT_REQUIRED", "Backup_TenantIdRequiredForCmBackup");
        public static readonly MessageDef InvalidCmSchemaIdentifier = new("BACKUP_CM_SCHEMA_INVALID", "Backup_InvalidCmSchemaIdentifier");
        public static readonly MessageDef CreateDirectoryFailed = new("BACKUP_CREATE_DIR_FAILED", "Backup_CreateDirectoryFailed");
        public static readonly MessageDef PostgresConnectionFailed = new("BACKUP_PG_CONN_FAILED", "Backup_PostgresConnectionFailed");
        public static readonly MessageDef FileNotCreated = new("BACKUP_FILE_NOT_CREATED", "Backup_FileNotCreated");
        public static readonly MessageDef CloudUploadFailed = new("BACKUP_CLOUD_UPLOAD_FAILED", "Backup_CloudUploadFailed");
        public static readonly MessageDef ProcessFailed = new("BACKUP_PROCESS_FAILED", "Backup_ProcessFailed");
        /// <summary>
        /// PlatformOperatorRequiredForRestore and SharedDatabaseDropNotAllowed are coded
        /// BACKUP_RESTORE_PLATFORM_ONLY and BACKUP_DROP_SHARED_DB_DENIED, not FORBIDDEN. Handling
        /// that matches FORBIDDEN does not catch them, although both describe a refusal.
        /// </summary>
        public static readonly MessageDef PlatformOperatorRequiredForRestore = new("BACKUP_RESTORE_PLATFORM_ONLY", "Backup_PlatformOperatorRequiredForRestore");
        public static readonly MessageDef SharedDatabaseDropNotAllowed = new("BACKUP_DROP_SHARED_DB_DENIED", "Backup_SharedDatabaseDropNotAllowed");
        public static readonly MessageDef TenantIdRequiredForRestore = new("BACKUP_RESTORE_TENANT_REQUIRED", "Backup_TenantIdRequiredForRestore");
        public static readonly MessageDef CloudDownloadFailed = new("BACKUP_CLOUD_DOWNLOAD_FAILED", "Backup_CloudDownloadFailed");
        public static readonly MessageDef FileDoesNotExist = new("BACKUP_FILE_NOT_EXISTS", "Backup_FileDoesNotExist");
        public static readonly MessageDef InvalidOrEmptyFile = new("BACKUP_FILE_INVALID_OR_EMPTY", "Backup_InvalidOrEmptyFile");
        public static readonly MessageDef TargetDatabaseNotFound = new("BACKUP_TARGET_DB_NOT_FOUND", "Backup_TargetDatabaseNotFound");
        public static readonly MessageDef RestoreFailed = new("BACKUP_RESTORE_FAILED", "Backup_RestoreFailed");
        /// <summary>
        /// The four entries from ConnectionStringNotFound to PasswordNotSpecified cover one missing
        /// piece each. They have four distinct codes, so the code shows exactly which piece was
        /// absent.
        /// </summary>
        public static readonly MessageDef ConnectionStringNotFound = new("BACKUP_CONN_STRING_MISSING", "Backup_ConnectionStringNotFound");
        public static readonly MessageDef DatabaseNotSpecified = new("BACKUP_DB_NOT_SPECIFIED", "Backup_DatabaseNotSpecified");
        public static readonly MessageDef UserNotSpecified = new("BACKUP_USER_NOT_SPECIFIED", "Backup_UserNotSpecified");
        public static readonly MessageDef PasswordNotSpecified = new("BACKUP_PASSWORD_NOT_SPECIFIED", "Backup_PasswordNotSpecified");
        /// <summary>
        /// BACKUP_PROCESS_TIMEOUT, BACKUP_CMD_EXEC_FAILED and the earlier BACKUP_PROCESS_FAILED are
        /// three different codes for process-level failures.
        /// </summary>
        public static readonly MessageDef ProcessTimeout = new("BACKUP_PROCESS_TIMEOUT", "Backup_ProcessTimeout");
        public static readonly MessageDef CommandExecutionFailed = new("BACKUP_CMD_EXEC_FAILED", "Backup_CommandExecutionFailed");
        public static readonly MessageDef TenantIdRequiredForSentinelBackup = new("BACKUP_SENTINEL_TENANT_REQUIRED", "Backup_TenantIdRequiredForSentinelBackup");
        public static readonly MessageDef InvalidSentinelSchemaIdentifier = new("BACKUP_SENTINEL_SCHEMA_INVALID", "Backup_InvalidSentinelSchemaIdentifier");
        public static readonly MessageDef DirectoryAccessDenied = new("BACKUP_DIR_ACCESS_DENIED", "Backup_DirectoryAccessDenied");
        public static readonly MessageDef CreateDirectoryGenericFailed = new("BACKUP_CREATE_DIR_GENERIC_FAILED", "Backup_CreateDirectoryGenericFailed");
        /// <summary>
        /// The three Http entries at the end cover generate, create and restore. Their BACKUP_HTTP_
        /// codes are separate from Net.HttpError's NET_HTTP_ERROR.
        /// </summary>
        public static readonly MessageDef HttpGenerateError = new("BACKUP_HTTP_GENERATE_ERROR", "Backup_HttpGenerateError");
        public static readonly MessageDef HttpCreateError = new("BACKUP_HTTP_CREATE_ERROR", "Backup_HttpCreateError");
        public static readonly MessageDef HttpRestoreError = new("BACKUP_HTTP_RESTORE_ERROR", "Backup_HttpRestoreError");
    }

    /// <summary>
    /// Afip entries. HttpStatusError and WsfeHttpError have different codes, AFIP_HTTP_ERROR and
    /// AFIP_WSFE_HTTP_ERROR, so the two HTTP failures stay apart.
    /// </summary>
    public static class Afip
    {
        public static readonly MessageDef HttpStatusError = new("AFIP_HTTP_ERROR", "Afip_HttpStatusError");
        public static readonly MessageDef WsfeHttpError = new("AFIP_WSFE_HTTP_ERROR", "Afip_WsfeHttpError");
        public static readonly MessageDef ConstanciaError = new("AFIP_CONSTANCIA_ERROR", "Afip_ConstanciaError");
        /// <summary>
        /// CannotDetermineInvoiceType is coded AFIP_INVOICE_TYPE_UNKNOWN, which words the condition
        /// differently from its key.
        /// </summary>
        public static readonly MessageDef CannotDetermineInvoiceType = new("AFIP_INVOICE_TYPE_UNKNOWN", "Afip_CannotDetermineInvoiceType");
    }

    /// <summary>
    /// WhatsApp has two entries with WHATSAPP_ codes. They are separate from
    /// Validation.PhoneRequired, which uses VAL_PHONE_REQUIRED.
    /// </summary>
    public static class WhatsApp
    {
        public static readonly MessageDef PhoneRequired = new("WHATSAPP_PHONE_REQUIRED", "WhatsApp_PhoneRequired");
        public static readonly MessageDef InvalidInternationalPhoneFormat = new("WHATSAPP_INVALID_PHONE_FORMAT", "WhatsApp_InvalidInternationalPhoneFormat");
    }

    /// <summary>
    /// Catalog entries, fifteen in all: twelve with CATALOG_ codes and three permission entries
    /// using FORBIDDEN. CustomerRequired and ProductRequired have namesakes in Validation with VAL_
    /// codes.
    /// </summary>
    public static class Catalog
    {
        public static readonly MessageDef CustomerNotFound = new("CATALOG_CUSTOMER_NOT_FOUND", "Catalog_CustomerNotFound");
        public static readonly MessageDef CustomerRequired = new("CATALOG_CUSTOMER_REQUIRED", "Catalog_CustomerRequired");
        public static readonly MessageDef ProductNotFound = new("CATALOG_PRODUCT_NOT_FOUND", "Catalog_ProductNotFound");
        public static readonly MessageDef ProductRequired = new("CATALOG_PRODUCT_REQUIRED", "Catalog_ProductRequired");
        public static readonly MessageDef ProviderNotFound = new("CATALOG_PROVIDER_NOT_FOUND", "Catalog_ProviderNotFound");
        public static readonly MessageDef CategoryNotFound = new("CATALOG_CATEGORY_NOT_FOUND", "Catalog_CategoryNotFound");
        public static readonly MessageDef MarkNotFound = new("CATALOG_MARK_NOT_FOUND", "Catalog_MarkNotFound");
        public static readonly MessageDef CityNotFound = new("CATALOG_CITY_NOT_FOUND", "Catalog_CityNotFound");
        public static readonly MessageDef ProvinceNotFound = new("CATALOG_PROVINCE_NOT_FOUND", "Catalog_ProvinceNotFound");
        public static readonly MessageDef UnitNotFound = new("CATALOG_UNIT_NOT_FOUND", "Catalog_UnitNotFound");
        /// <summary>
        /// These three NoPermission entries share FORBIDDEN with permission entries throughout the
        /// catalog. Only the key prefix Catalog_ ties them to this group.
        /// </summary>
        public static readonly MessageDef NoPermissionBrandsRead = new("FORBIDDEN", "Catalog_NoPermissionBrandsRead");
        public static readonly MessageDef NoPermissionCategoriesRead = new("FORBIDDEN", "Catalog_NoPermissionCategoriesRead");
        public static readonly MessageDef NoPermissionIntegrationsEdit = new("FORBIDDEN", "Catalog_NoPermissionIntegrationsEdit");
        public static readonly MessageDef IntegrationNotFound = new("CATALOG_INTEGRATION_NOT_FOUND", "Catalog_IntegrationNotFound");
        /// <summary>
        /// AccessTokenOrApiKeyRequired exists twice: here as CATALOG_TOKEN_OR_API_KEY_REQUIRED, and
        /// in Validation as VAL_TOKEN_OR_APIKEY_REQ. Which one a caller references decides the code
        /// and key it gets.
        /// </summary>
        public static readonly MessageDef AccessTokenOrApiKeyRequired = new("CATALOG_TOKEN_OR_API_KEY_REQUIRED", "Catalog_AccessTokenOrApiKeyRequired");
    }

    /// <summary>
    /// Erp entries, sixteen in all: seven permission entries using FORBIDDEN and nine with ERP_
    /// codes.
    /// </summary>
    public static class Erp
    {
        public static readonly MessageDef MainWarehouseRequiredForInitialStock = new("ERP_MAIN_WAREHOUSE_REQUIRED", "Erp_MainWarehouseRequiredForInitialStock");
        public static readonly MessageDef StoreNotIdentified = new("ERP_STORE_NOT_IDENTIFIED", "Erp_StoreNotIdentified");
        /// <summary>
        /// These five NoPermission entries, and the two draft entries further down, use FORBIDDEN.
        /// Only their keys show whether reports, fiscal export, lots, credit notes, serial numbers
        /// or drafts were refused.
        /// </summary>
        public static readonly MessageDef NoPermissionProductReports = new("FORBIDDEN", "Erp_NoPermissionProductReports");
        public static readonly MessageDef NoPermissionFiscalExport = new("FORBIDDEN", "Erp_NoPermissionFiscalExport");
        public static readonly MessageDef NoPermissionLotsRead = new("FORBIDDEN", "Erp_NoPermissionLotsRead");
        public static readonly MessageDef NoPermissionCreditNotesRead = new("FORBIDDEN", "Erp_NoPermissionCreditNotesRead");
        public static readonly MessageDef NoPermissionSerialNumbersRead = new("FORBIDDEN", "Erp_NoPermissionSerialNumbersRead");
        /// <summary>
        /// OrderIdRequired (ERP_ORDER_ID_REQUIRED) is separate from Validation.OrderIdRequired
        /// (VAL_ORDER_ID_REQUIRED).
        /// </summary>
        public static readonly MessageDef OrderIdRequired = new("ERP_ORDER_ID_REQUIRED", "Erp_OrderIdRequired");
        public static readonly MessageDef CustomOrderNotFound = new("ERP_CUSTOM_ORDER_NOT_FOUND", "Erp_CustomOrderNotFound");
        public static readonly MessageDef CreditNoteNotFound = new("ERP_CREDIT_NOTE_NOT_FOUND", "Erp_CreditNoteNotFound");
        public static readonly MessageDef SerialNumberNotFound = new("ERP_SERIAL_NUMBER_NOT_FOUND", "Erp_SerialNumberNotFound");
        public static readonly MessageDef DraftNotFound = new("ERP_DRAFT_NOT_FOUND", "Erp_DraftNotFound");
        public static readonly MessageDef ActiveCashPaymentWayNotFound = new("ERP_CASH_PAYMENT_WAY_NOT_FOUND", "Erp_ActiveCashPaymentWayNotFound");
        public static readonly MessageDef NoPermissionDraftsRead = new("FORBIDDEN", "Erp_NoPermissionDraftsRead");
        public static readonly MessageDef NoPermissionDraftDelete = new("FORBIDDEN", "Erp_NoPermissionDraftDelete");
        /// <summary>
        /// InvalidOrInactiveStoreClient is coded ERP_STORE_INVALID_CLIENT, which reorders the field
        /// name's words and leaves out Inactive.
        /// </summary>
        public static readonly MessageDef InvalidOrInactiveStoreClient = new("ERP_STORE_INVALID_CLIENT", "Erp_InvalidOrInactiveStoreClient");
    }

    /// <summary>
    /// Crm entries, eleven in all: seven with CRM_ codes and four permission entries using
    /// FORBIDDEN.
    /// </summary>
    public static class Crm
    {
        public static readonly MessageDef LeadNotFound = new("CRM_LEAD_NOT_FOUND", "Crm_LeadNotFound");
        /// <summary>
        /// NoPermissionLeadEdit, NoPermissionLeadRead and NoPermissionLeadAccess all use FORBIDDEN.
        /// Whether edit, read or general access was refused is kept only in the key.
        /// </summary>
        public static readonly MessageDef NoPermissionLeadEdit = new("FORBIDDEN", "Crm_NoPermissionLeadEdit");
        public static readonly MessageDef NoPermissionLeadRead = new("FORBIDDEN", "Crm_NoPermissionLeadRead");
        public static readonly MessageDef NoPermissionLeadAccess = new("FORBIDDEN", "Crm_NoPermissionLeadAccess");
        public static readonly MessageDef OpportunityNotFound = new("CRM_OPPORTUNITY_NOT_FOUND", "Crm_OpportunityNotFound");
        public static readonly MessageDef NoPermissionOpportunityRead = new("FORBIDDEN", "Crm_NoPermissionOpportunityRead");
        public static readonly MessageDef WorkOrderNotFound = new("CRM_WORK_ORDER_NOT_FOUND", "Crm_WorkOrderNotFound");
        public static readonly MessageDef SaleNotFound = new("CRM_SALE_NOT_FOUND", "Crm_SaleNotFound");
        public static readonly MessageDef DealNotFound = new("CRM_DEAL_NOT_FOUND", "Crm_DealNotFound");
        public static readonly MessageDef TaskNotFound = new("CRM_TASK_NOT_FOUND", "Crm_TaskNotFound");
        public static readonly MessageDef TagNotFound = new("CRM_TAG_NOT_FOUND", "Crm_TagNotFound");
    }

    /// <summary>
    /// Community entries. Seven have COMMUNITY_ codes, and SysAdminLogsDenied uses FORBIDDEN.
    /// </summary>
    public static class Community
    {
        public static readonly MessageDef ProfileNotFound = new("COMMUNITY_PROFILE_NOT_FOUND", "Community_ProfileNotFound");
        public static readonly MessageDef JobOfferNotFound = new("COMMUNITY_JOB_OFFER_NOT_FOUND", "Community_JobOfferNotFound");
        public static readonly MessageDef RequestNotFound = new("COMMUNITY_REQUEST_NOT_FOUND", "Community_RequestNotFound");
        public static readonly MessageDef PurchasePoolNotFound = new("COMMUNITY_POOL_NOT_FOUND", "Community_PurchasePoolNotFound");
        public static readonly MessageDef PostNotFound = new("COMMUNITY_POST_NOT_FOUND", "Community_PostNotFound");
        public static readonly MessageDef SysAdminLogsDenied = new("FORBIDDEN", "Community_SysAdminLogsDenied");
        /// <summary>
        /// SsoAccessDenied has its own code, COMMUNITY_SSO_ACCESS_DENIED, rather than FORBIDDEN,
        /// unlike SysAdminLogsDenied just before it.
        /// </summary>
        public static readonly MessageDef SsoLinkError = new("COMMUNITY_SSO_LINK_ERROR", "Community_SsoLinkError");
        public static readonly MessageDef SsoAccessDenied = new("COMMUNITY_SSO_ACCESS_DENIED", "Community_SsoAccessDenied");
    }

    /// <summary>
    /// Admin holds one entry, coded ADMIN_SCHEDULED_REPORT_NOT_FOUND.
    /// </summary>
    public static class Admin
    {
        public static readonly MessageDef ScheduledReportNotFound = new("ADMIN_SCHEDULED_REPORT_NOT_FOUND", "Admin_ScheduledReportNotFound");
    }

    /// <summary>
    /// Sentinel codes share no prefix. Only one starts with SENTINEL_; the others are
    /// CLOUD_LAN_DISCOVERY_DISABLED, SSRF_BLOCKED and CAMERA_NOT_FOUND. The key prefix Sentinel_ is
    /// the one consistent group marker.
    /// </summary>
    public static class Sentinel
    {
        public static readonly MessageDef CloudLanDiscoveryDisabled = new("CLOUD_LAN_DISCOVERY_DISABLED", "Sentinel_CloudLanDiscoveryDisabled");
        public static readonly MessageDef AiEndpointBlockedBySsrf = new("SSRF_BLOCKED", "Sentinel_AiEndpointBlockedBySsrf");
        public static readonly MessageDef OllamaEndpointRequiredInCloud = new("SENTINEL_OLLAMA_ENDPOINT_REQUIRED", "Sentinel_OllamaEndpointRequiredInCloud");
        /// <summary>
        /// CameraNotFound's bare code CAMERA_NOT_FOUND does not collide with any other code in the
        /// catalog, even though the name NotFound recurs across groups.
        /// </summary>
        public static readonly MessageDef CameraNotFound = new("CAMERA_NOT_FOUND", "Sentinel_CameraNotFound");
    }

    /// <summary>
    /// Ui entries are not limited to failures. Alongside errors, the keys include success and
    /// progress notices such as Ui_LoginSuccess and Ui_GeneratingPdf, all built the same way. Every
    /// code in this group starts with UI_, and no two of these 120 entries share one.
    /// </summary>
    public static class Ui
    {
        /// <summary>
        /// The PDF entries are numerous and close in meaning. PdfGenerateError,
        /// PdfGenerationFailed, ExportPdfError and InvoicePdfGenerationFailed carry four different
        /// codes, so anything grouping PDF failures has to list each of them.
        /// </summary>
        public static readonly MessageDef PdfGenerated = new("UI_PDF_GENERATED", "Ui_PdfGenerated");
        public static readonly MessageDef ExportPdfError = new("UI_EXPORT_PDF_ERROR", "Ui_ExportPdfError");
        public static readonly MessageDef GeneratingPdf = new("UI_GENERATING_PDF", "Ui_GeneratingPdf");
        public static readonly MessageDef PdfNoDataReceived = new("UI_PDF_NO_DATA", "Ui_PdfNoDataReceived");
        public static readonly MessageDef PdfGenerateError = new("UI_PDF_GENERATE_ERROR", "Ui_PdfGenerateError");
        public static readonly MessageDef InitializeError = new("UI_INITIALIZE_ERROR", "Ui_InitializeError");
        public static readonly MessageDef SaveError = new("UI_SAVE_ERROR", "Ui_SaveError");
        public static readonly MessageDef LoadCatalogsError = new("UI_LOAD_CATALOGS_ERROR", "Ui_LoadCatalogsError");
        public static readonly MessageDef CriticalError = new("UI_CRITICAL_ERROR", "Ui_CriticalError");
        public static readonly MessageDef LoadPermissionsError = new("UI_LOAD_PERMISSIONS_ERROR", "Ui_LoadPermissionsError");
        /// <summary>
        /// LoginSuccess and LogoutSuccess, further down, are notices built exactly like the error
        /// entries, with codes UI_LOGIN_SUCCESS and UI_LOGOUT_SUCCESS.
        /// </summary>
        public static readonly MessageDef LoginSuccess = new("UI_LOGIN_SUCCESS", "Ui_LoginSuccess");
        public static readonly MessageDef LoadStatsError = new("UI_LOAD_STATS_ERROR", "Ui_LoadStatsError");
        public static readonly MessageDef SessionEstablishFailed = new("UI_SESSION_ESTABLISH_FAILED", "Ui_SessionEstablishFailed");
        public static readonly MessageDef ExcelGenerated = new("UI_EXCEL_GENERATED", "Ui_ExcelGenerated");
        public static readonly MessageDef ProfilePhotoUploadSuccess = new("UI_PROFILE_PHOTO_UPLOAD_SUCCESS", "Ui_ProfilePhotoUploadSuccess");
        public static readonly MessageDef ClipboardAccessFailed = new("UI_CLIPBOARD_ACCESS_FAILED", "Ui_ClipboardAccessFailed");
        public static readonly MessageDef ProcessImageError = new("UI_PROCESS_IMAGE_ERROR", "Ui_ProcessImageError");
        public static readonly MessageDef ExportExcelError = new("UI_EXPORT_EXCEL_ERROR", "Ui_ExportExcelError");
        public static readonly MessageDef ProfilePhotoUploadError = new("UI_PROFILE_PHOTO_UPLOAD_ERROR", "Ui_ProfilePhotoUploadError");
        public static readonly MessageDef ClipboardNoContent = new("UI_CLIPBOARD_NO_CONTENT", "Ui_ClipboardNoContent");
        public static readonly MessageDef PdfDownloaded = new("UI_PDF_DOWNLOADED", "Ui_PdfDownloaded");
        public static readonly MessageDef UnlockError = new("UI_UNLOCK_ERROR", "Ui_UnlockError");
        public static readonly MessageDef SaveProfileError = new("UI_SAVE_PROFILE_ERROR", "Ui_SaveProfileError");
        public static readonly MessageDef PdfGenerationFailed = new("UI_PDF_GENERATION_FAILED", "Ui_PdfGenerationFailed");
        public static readonly MessageDef SessionUnlocked = new("UI_SESSION_UNLOCKED", "Ui_SessionUnlocked");
        public static readonly MessageDef LeadMissingPhone = new("UI_LEAD_MISSING_PHONE", "Ui_LeadMissingPhone");
        public static readonly MessageDef NoLeadsSelected = new("UI_NO_LEADS_SELECTED", "Ui_NoLeadsSelected");
        public static readonly MessageDef ProcessError = new("UI_PROCESS_ERROR", "Ui_ProcessError");
        public static readonly MessageDef UploadError = new("UI_UPLOAD_ERROR", "Ui_UploadError");
        public static readonly MessageDef LoadProfileError = new("UI_LOAD_PROFILE_ERROR", "Ui_LoadProfileError");
        public static readonly MessageDef GeneratingInvoicePdf = new("UI_GENERATING_INVOICE_PDF", "Ui_GeneratingInvoicePdf");
        public static readonly MessageDef LoadUserInfoError = new("UI_LOAD_USER_INFO_ERROR", "Ui_LoadUserInfoError");
        public static readonly MessageDef UserDeletedSuccess = new("UI_USER_DELETED_SUCCESS", "Ui_UserDeletedSuccess");
        public static readonly MessageDef UnitProductIntegerQuantityOnly = new("UI_UNIT_INTEGER_QUANTITY_ONLY", "Ui_UnitProductIntegerQuantityOnly");
        public static readonly MessageDef PdfOpened = new("UI_PDF_OPENED", "Ui_PdfOpened");
        public static readonly MessageDef PhotoDeletedSuccess = new("UI_PHOTO_DELETED_SUCCESS", "Ui_PhotoDeletedSuccess");
        public static readonly MessageDef MustAddAtLeastOneProduct = new("UI_MUST_ADD_PRODUCT", "Ui_MustAddAtLeastOneProduct");
        /// <summary>
        /// TwoFactorEnabledSuccess and TwoFactorDisabledSuccess abbreviate to
        /// UI_2FA_ENABLED_SUCCESS and UI_2FA_DISABLED_SUCCESS. These are the only codes in the
        /// group with a digit straight after the prefix.
        /// </summary>
        public static readonly MessageDef TwoFactorEnabledSuccess = new("UI_2FA_ENABLED_SUCCESS", "Ui_TwoFactorEnabledSuccess");
        /// <summary>
        /// PriceMustBePositive here (UI_PRICE_POSITIVE) is separate from
        /// Validation.PriceMustBePositive (VAL_PRICE_POSITIVE). QuantityMustBePositive and
        /// UnitProductIntegerQuantityOnly have no Validation namesakes.
        /// </summary>
        public static readonly MessageDef PriceMustBePositive = new("UI_PRICE_POSITIVE", "Ui_PriceMustBePositive");
        public static readonly MessageDef SessionExpired = new("UI_SESSION_EXPIRED", "Ui_SessionExpired");
        public static readonly MessageDef CoverUpdated = new("UI_COVER_UPDATED", "Ui_CoverUpdated");
        public static readonly MessageDef AddedToCart = new("UI_ADDED_TO_CART", "Ui_AddedToCart");
        public static readonly MessageDef DeletePhotoError = new("UI_DELETE_PHOTO_ERROR", "Ui_DeletePhotoError");
        public static readonly MessageDef SessionClosedFromAnotherTab = new("UI_SESSION_CLOSED_OTHER_TAB", "Ui_SessionClosedFromAnotherTab");
        public static readonly MessageDef RemovedFromFavorites = new("UI_REMOVED_FROM_FAVORITES", "Ui_RemovedFromFavorites");
        public static readonly MessageDef SignInToSaveFavorites = new("UI_SIGN_IN_FOR_FAVORITES", "Ui_SignInToSaveFavorites");
        public static readonly MessageDef LogoutSuccess = new("UI_LOGOUT_SUCCESS", "Ui_LogoutSuccess");
        public static readonly MessageDef LoadImageError = new("UI_LOAD_IMAGE_ERROR", "Ui_LoadImageError");
        public static readonly MessageDef TwoFactorDisabledSuccess = new("UI_2FA_DISABLED_SUCCESS", "Ui_TwoFactorDisabledSuccess");
        public static readonly MessageDef RoleDeletedSuccess = new("UI_ROLE_DELETED_SUCCESS", "Ui_RoleDeletedSuccess");
        public static readonly MessageDef SaveProjectError = new("UI_SAVE_PROJECT_ERROR", "Ui_SaveProjectError");
        public static readonly MessageDef QuantityMustBePositive = new("UI_QUANTITY_POSITIVE", "Ui_QuantityMustBePositive");
        /// <summary>
        /// The 5 MB figure is written into both the code and the key of this entry and of
        /// FileMaxSize5MbExceeded. It is part of the strings, not a parameter of the entry.
        /// </summary>
        public static readonly MessageDef NamedFileMaxSize5MbExceeded = new("UI_NAMED_FILE_MAX_5MB", "Ui_NamedFileMaxSize5MbExceeded");
        public static readonly MessageDef ProcessFileError = new("UI_PROCESS_FILE_ERROR", "Ui_ProcessFileError");
        public static readonly MessageDef RoleClonedSuccess = new("UI_ROLE_CLONED_SUCCESS", "Ui_RoleClonedSuccess");
        public static readonly MessageDef ActionError = new("UI_ACTION_ERROR", "Ui_ActionError");
        public static readonly MessageDef NothingToExport = new("UI_NOTHING_TO_EXPORT", "Ui_NothingToExport");
        public static readonly MessageDef ExcelGenerateError = new("UI_EXCEL_GENERATE_ERROR", "Ui_ExcelGenerateError");
        public static readonly MessageDef PasswordResetSuccess = new("UI_PASSWORD_RESET_SUCCESS", "Ui_PasswordResetSuccess");
        public static readonly MessageDef PasswordChangedSuccess = new("UI_PASSWORD_CHANGED_SUCCESS", "Ui_PasswordChangedSuccess");
        /// <summary>
        /// CurrentPasswordRequiredForSecurity, AllPasswordFieldsRequired and
        /// CurrentPasswordAndTotpRequired are separate entries. Each code is truncated with REQ
        /// while its key spells out Required.
        /// </summary>
        public static readonly MessageDef CurrentPasswordRequiredForSecurity = new("UI_CURRENT_PASSWORD_SECURITY_REQ", "Ui_CurrentPasswordRequiredForSecurity");
        public static readonly MessageDef MustSelectCustomer = new("UI_MUST_SELECT_CUSTOMER", "Ui_MustSelectCustomer");
        public static readonly MessageDef DownloadCompletedSuccess = new("UI_DOWNLOAD_COMPLETED", "Ui_DownloadCompletedSuccess");
        public static readonly MessageDef FileMaxSize5MbExceeded = new("UI_FILE_MAX_5MB", "Ui_FileMaxSize5MbExceeded");
        public static readonly MessageDef ResetLinkInvalidOrIncomplete = new("UI_RESET_LINK_INVALID", "Ui_ResetLinkInvalidOrIncomplete");
        public static readonly MessageDef NotificationPermissionBlocked = new("UI_NOTIFICATION_PERM_BLOCKED", "Ui_NotificationPermissionBlocked");
        public static readonly MessageDef ArcaConnectionTestFailed = new("UI_ARCA_CONN_TEST_FAILED", "Ui_ArcaConnectionTestFailed");
        public static readonly MessageDef PhotoPreviewConfirmSave = new("UI_PHOTO_PREVIEW_CONFIRM_SAVE", "Ui_PhotoPreviewConfirmSave");
        public static readonly MessageDef SignInToCheckout = new("UI_SIGN_IN_CHECKOUT", "Ui_SignInToCheckout");
        public static readonly MessageDef RecoveryInstructionsSent = new("UI_RECOVERY_INSTRUCTIONS_SENT", "Ui_RecoveryInstructionsSent");
        public static readonly MessageDef IntegrationDeletedSuccess = new("UI_INTEGRATION_DELETED", "Ui_IntegrationDeletedSuccess");
        public static readonly MessageDef IntegrationSavedSuccess = new("UI_INTEGRATION_SAVED", "Ui_IntegrationSavedSuccess");
        public static readonly MessageDef PasswordConfirmationMismatch = new("UI_PASSWORD_CONFIRM_MISMATCH", "Ui_PasswordConfirmationMismatch");
        public static readonly MessageDef NoAuthenticatedUser = new("UI_NO_AUTHENTICATED_USER", "Ui_NoAuthenticatedUser");
        public static readonly MessageDef BrowserNotificationCommFailed = new("UI_BROWSER_NOTIF_COMM_FAILED", "Ui_BrowserNotificationCommFailed");
        public static readonly MessageDef InvoicePdfGenerationFailed = new("UI_INVOICE_PDF_FAILED", "Ui_InvoicePdfGenerationFailed");
        public static readonly MessageDef ProfileUpdatedSuccess = new("UI_PROFILE_UPDATED_SUCCESS", "Ui_ProfileUpdatedSuccess");
        public static readonly MessageDef PleaseEnterVerificationCode = new("UI_ENTER_VERIFICATION_CODE", "Ui_PleaseEnterVerificationCode");
        public static readonly MessageDef PleaseEnterPassword = new("UI_ENTER_PASSWORD", "Ui_PleaseEnterPassword");
        public static readonly MessageDef AddedToFavorites = new("UI_ADDED_TO_FAVORITES", "Ui_AddedToFavorites");
        public static readonly MessageDef LeadDeletedSuccess = new("UI_LEAD_DELETED_SUCCESS", "Ui_LeadDeletedSuccess");
        public static readonly MessageDef RedirectingToMercadoPago = new("UI_REDIRECTING_MP", "Ui_RedirectingToMercadoPago");
        public static readonly MessageDef RoleSavedSuccess = new("UI_ROLE_SAVED_SUCCESS", "Ui_RoleSavedSuccess");
        public static readonly MessageDef RoleSavedPermissionsError = new("UI_ROLE_SAVED_PERMS_ERROR", "Ui_RoleSavedPermissionsError");
        public static readonly MessageDef SessionRevokedSuccess = new("UI_SESSION_REVOKED_SUCCESS", "Ui_SessionRevokedSuccess");
        public static readonly MessageDef AllOtherSessionsRevokedSuccess = new("UI_OTHER_SESSIONS_REVOKED", "Ui_AllOtherSessionsRevokedSuccess");
        public static readonly MessageDef AllNotificationsMarkedRead = new("UI_ALL_NOTIFICATIONS_READ", "Ui_AllNotificationsMarkedRead");
        public static readonly MessageDef AllPasswordFieldsRequired = new("UI_ALL_PASSWORD_FIELDS_REQ", "Ui_AllPasswordFieldsRequired");
        public static readonly MessageDef BrowserWebPushNotSupported = new("UI_WEBPUSH_NOT_SUPPORTED", "Ui_BrowserWebPushNotSupported");
        public static readonly MessageDef SaleDeletedSuccess = new("UI_SALE_DELETED_SUCCESS", "Ui_SaleDeletedSuccess");
        public static readonly MessageDef TempPasswordMinLength = new("UI_TEMP_PASSWORD_MIN_LEN", "Ui_TempPasswordMinLength");
        public static readonly MessageDef CurrentPasswordAndTotpRequired = new("UI_CURRENT_PASSWORD_TOTP_REQ", "Ui_CurrentPasswordAndTotpRequired");
        public static readonly MessageDef RevokeSessionError = new("UI_REVOKE_SESSION_ERROR", "Ui_RevokeSessionError");
        public static readonly MessageDef DeviceDeactivatedSuccess = new("UI_DEVICE_DEACTIVATED_SUCCESS", "Ui_DeviceDeactivatedSuccess");
        public static readonly MessageDef DeviceDeactivateError = new("UI_DEVICE_DEACTIVATE_ERROR", "Ui_DeviceDeactivateError");
        public static readonly MessageDef CoverAppliedSuccess = new("UI_COVER_APPLIED_SUCCESS", "Ui_CoverAppliedSuccess");
        public static readonly MessageDef UserSavedSuccess = new("UI_USER_SAVED_SUCCESS", "Ui_UserSavedSuccess");
        /// <summary>
        /// These Named entries sit beside unnamed counterparts such as UserSavedSuccess and
        /// UserDeletedSuccess. Each pair has separate codes, for example UI_USER_DELETED_SUCCESS
        /// versus UI_USER_DELETED_NAMED. As with every entry, only two literals are passed, so no
        /// name is stored here.
        /// </summary>
        public static readonly MessageDef UserUpdatedNamedSuccess = new("UI_USER_UPDATED_NAMED", "Ui_UserUpdatedNamedSuccess");
        public static readonly MessageDef UserCreatedNamedSuccess = new("UI_USER_CREATED_NAMED", "Ui_UserCreatedNamedSuccess");
        public static readonly MessageDef UserStatusUpdatedNamed = new("UI_USER_STATUS_UPDATED_NAMED", "Ui_UserStatusUpdatedNamed");
        public static readonly MessageDef UserDeletedNamedSuccess = new("UI_USER_DELETED_NAMED", "Ui_UserDeletedNamedSuccess");
        public static readonly MessageDef CannotDeactivateSelf = new("UI_CANNOT_DEACTIVATE_SELF", "Ui_CannotDeactivateSelf");
        public static readonly MessageDef UserDeactivatedSuccess = new("UI_USER_DEACTIVATED_SUCCESS", "Ui_UserDeactivatedSuccess");
        public static readonly MessageDef UserActivatedSuccess = new("UI_USER_ACTIVATED_SUCCESS", "Ui_UserActivatedSuccess");
        public static readonly MessageDef UserStatusUpdateError = new("UI_USER_STATUS_UPDATE_ERROR", "Ui_UserStatusUpdateError");
        public static readonly MessageDef PasswordResetNamedSuccess = new("UI_PASSWORD_RESET_NAMED", "Ui_PasswordResetNamedSuccess");
        public static readonly MessageDef PasswordResetError = new("UI_PASSWORD_RESET_ERROR", "Ui_PasswordResetError");
        /// <summary>
        /// Role actions come in success, named and error sets. For cloning, RoleClonedSuccess,
        /// RoleClonedNamedSuccess and RoleCloneError map to UI_ROLE_CLONED_SUCCESS,
        /// UI_ROLE_CLONED_NAMED and UI_ROLE_CLONE_ERROR, and the same shape repeats for delete and
        /// save.
        /// </summary>
        public static readonly MessageDef RoleClonedNamedSuccess = new("UI_ROLE_CLONED_NAMED", "Ui_RoleClonedNamedSuccess");
        public static readonly MessageDef RoleCloneError = new("UI_ROLE_CLONE_ERROR", "Ui_RoleCloneError");
        public static readonly MessageDef RoleDeletedNamedSuccess = new("UI_ROLE_DELETED_NAMED", "Ui_RoleDeletedNamedSuccess");
        public static readonly MessageDef RoleDeleteError = new("UI_ROLE_DELETE_ERROR", "Ui_RoleDeleteError");
        public static readonly MessageDef RoleSavedNamedSuccess = new("UI_ROLE_SAVED_NAMED", "Ui_RoleSavedNamedSuccess");
        public static readonly MessageDef RoleSaveError = new("UI_ROLE_SAVE_ERROR", "Ui_RoleSaveError");
        public static readonly MessageDef LoadUserDetailsError = new("UI_LOAD_USER_DETAILS_ERROR", "Ui_LoadUserDetailsError");
        /// <summary>
        /// The backup notices here, coded UI_BACKUP_..., are separate from the Backup group's
        /// BACKUP_ codes. A client-side notice and a backup error never share a code.
        /// </summary>
        public static readonly MessageDef BackupDownloadedSuccess = new("UI_BACKUP_DOWNLOADED_SUCCESS", "Ui_BackupDownloadedSuccess");
        public static readonly MessageDef BackupDownloadError = new("UI_BACKUP_DOWNLOAD_ERROR", "Ui_BackupDownloadError");
        public static readonly MessageDef BackupCreatedCloudSuccess = new("UI_BACKUP_CREATED_CLOUD_SUCCESS", "Ui_BackupCreatedCloudSuccess");
        /// <summary>
        /// WebSession, ThisDevice and UnknownIp read as display labels rather than errors. They are
        /// built exactly like the other entries, with codes UI_WEB_SESSION, UI_THIS_DEVICE and
        /// UI_UNKNOWN_IP.
        /// </summary>
        public static readonly MessageDef WebSession = new("UI_WEB_SESSION", "Ui_WebSession");
        public static readonly MessageDef ThisDevice = new("UI_THIS_DEVICE", "Ui_ThisDevice");
        public static readonly MessageDef UnknownIp = new("UI_UNKNOWN_IP", "Ui_UnknownIp");
    }

    /// <summary>
    /// Dialog entries, forty-three in all, every code starting with DLG_. The Btn entries come
    /// first, then the titles, then the confirmation texts.
    /// </summary>
    public static class Dialog
    {
        public static readonly MessageDef BtnConfirm = new("DLG_BTN_CONFIRM", "Dialog_BtnConfirm");
        public static readonly MessageDef BtnCancel = new("DLG_BTN_CANCEL", "Dialog_BtnCancel");
        public static readonly MessageDef BtnDelete = new("DLG_BTN_DELETE", "Dialog_BtnDelete");
        /// <summary>
        /// BtnConfirmDelete is its own entry with code DLG_BTN_CONFIRM_DELETE. It is not derived
        /// from BtnConfirm or BtnDelete, which keep their own codes.
        /// </summary>
        public static readonly MessageDef BtnConfirmDelete = new("DLG_BTN_CONFIRM_DELETE", "Dialog_BtnConfirmDelete");
        public static readonly MessageDef BtnClose = new("DLG_BTN_CLOSE", "Dialog_BtnClose");
        public static readonly MessageDef BtnDeactivate = new("DLG_BTN_DEACTIVATE", "Dialog_BtnDeactivate");
        public static readonly MessageDef BtnRevoke = new("DLG_BTN_REVOKE", "Dialog_BtnRevoke");
        public static readonly MessageDef BtnAccept = new("DLG_BTN_ACCEPT", "Dialog_BtnAccept");
        public static readonly MessageDef BtnVoid = new("DLG_BTN_VOID", "Dialog_BtnVoid");
        public static readonly MessageDef BtnCloseAll = new("DLG_BTN_CLOSE_ALL", "Dialog_BtnCloseAll");
        public static readonly MessageDef BtnConfirmSwitch = new("DLG_BTN_CONFIRM_SWITCH", "Dialog_BtnConfirmSwitch");
        /// <summary>
        /// BtnCloseOtherSessionAndLogin shortens to DLG_BTN_CLOSE_OTHER_LOGIN, dropping SESSION.
        /// The key keeps the full field name.
        /// </summary>
        public static readonly MessageDef BtnCloseOtherSessionAndLogin = new("DLG_BTN_CLOSE_OTHER_LOGIN", "Dialog_BtnCloseOtherSessionAndLogin");
        public static readonly MessageDef BtnApplyAll = new("DLG_BTN_APPLY_ALL", "Dialog_BtnApplyAll");
        public static readonly MessageDef BtnActivate = new("DLG_BTN_ACTIVATE", "Dialog_BtnActivate");
        public static readonly MessageDef ConfirmTitle = new("DLG_CONFIRM_TITLE", "Dialog_ConfirmTitle");
        public static readonly MessageDef ConfirmDeleteTitle = new("DLG_CONFIRM_DELETE_TITLE", "Dialog_ConfirmDeleteTitle");
        public static readonly MessageDef ConfirmActionTitle = new("DLG_CONFIRM_ACTION_TITLE", "Dialog_ConfirmActionTitle");
        public static readonly MessageDef ConfirmVoidTitle = new("DLG_CONFIRM_VOID_TITLE", "Dialog_ConfirmVoidTitle");
        public static readonly MessageDef RevokeSessionTitle = new("DLG_REVOKE_SESSION_TITLE", "Dialog_RevokeSessionTitle");
        public static readonly MessageDef CloseOtherSessionsTitle = new("DLG_CLOSE_OTHER_SESSIONS_TITLE", "Dialog_CloseOtherSessionsTitle");
        public static readonly MessageDef ActiveSessionDetectedTitle = new("DLG_ACTIVE_SESSION_TITLE", "Dialog_ActiveSessionDetectedTitle");
        public static readonly MessageDef DeleteIntegrationTitle = new("DLG_DELETE_INTEGRATION_TITLE", "Dialog_DeleteIntegrationTitle");
        public static readonly MessageDef DeletePublicationTitle = new("DLG_DELETE_PUBLICATION_TITLE", "Dialog_DeletePublicationTitle");
        public static readonly MessageDef DeleteRoleTitle = new("DLG_DELETE_ROLE_TITLE", "Dialog_DeleteRoleTitle");
        public static readonly MessageDef DeleteUserTitle = new("DLG_DELETE_USER_TITLE", "Dialog_DeleteUserTitle");
        public static readonly MessageDef DeleteCameraTitle = new("DLG_DELETE_CAMERA_TITLE", "Dialog_DeleteCameraTitle");
        public static readonly MessageDef DeleteScheduleTitle = new("DLG_DELETE_SCHEDULE_TITLE", "Dialog_DeleteScheduleTitle");
        public static readonly MessageDef DeactivateDeviceTitle = new("DLG_DEACTIVATE_DEVICE_TITLE", "Dialog_DeactivateDeviceTitle");
        public static readonly MessageDef SwitchTenantTitle = new("DLG_SWITCH_TENANT_TITLE", "Dialog_SwitchTenantTitle");
        public static readonly MessageDef AppUpdatedTitle = new("DLG_APP_UPDATED_TITLE", "Dialog_AppUpdatedTitle");
        public static readonly MessageDef ActivateUserTitle = new("DLG_ACTIVATE_USER_TITLE", "Dialog_ActivateUserTitle");
        public static readonly MessageDef DeactivateUserTitle = new("DLG_DEACTIVATE_USER_TITLE", "Dialog_DeactivateUserTitle");
        /// <summary>
        /// ConfirmDefaultQuestion and ActionCannotBeUndone are the generic texts. Every entry after
        /// them names a specific action, such as deleting a user or revoking a session.
        /// </summary>
        public static readonly MessageDef ConfirmDefaultQuestion = new("DLG_CONFIRM_DEFAULT", "Dialog_ConfirmDefaultQuestion");
        public static readonly MessageDef ActionCannotBeUndone = new("DLG_ACTION_IRREVERSIBLE", "Dialog_ActionCannotBeUndone");
        public static readonly MessageDef ConfirmDeleteNamed = new("DLG_CONFIRM_DELETE_NAMED", "Dialog_ConfirmDeleteNamed");
        public static readonly MessageDef ConfirmRevokeSession = new("DLG_CONFIRM_REVOKE_SESSION", "Dialog_ConfirmRevokeSession");
        public static readonly MessageDef ConfirmDeactivateDevice = new("DLG_CONFIRM_DEACTIVATE_DEVICE", "Dialog_ConfirmDeactivateDevice");
        public static readonly MessageDef ConfirmCloseOtherSessions = new("DLG_CONFIRM_CLOSE_OTHER_SESSIONS", "Dialog_ConfirmCloseOtherSessions");
        public static readonly MessageDef ConfirmActivateUser = new("DLG_CONFIRM_ACTIVATE_USER", "Dialog_ConfirmActivateUser");
        public static readonly MessageDef ConfirmDeactivateUser = new("DLG_CONFIRM_DEACTIVATE_USER", "Dialog_ConfirmDeactivateUser");
        /// <summary>
        /// ConfirmRevokeRemoteSessionsCount is a single entry despite Count in its name. The
        /// constructor receives only its two literals, so no count is held in the entry.
        /// </summary>
        public static readonly MessageDef ConfirmRevokeRemoteSessionsCount = new("DLG_CONFIRM_REVOKE_REMOTE_SESSIONS", "Dialog_ConfirmRevokeRemoteSessionsCount");
        public static readonly MessageDef ConfirmDeleteUser = new("DLG_CONFIRM_DELETE_USER", "Dialog_ConfirmDeleteUser");
        public static readonly MessageDef ConfirmDeleteCustomRole = new("DLG_CONFIRM_DELETE_CUSTOM_ROLE", "Dialog_ConfirmDeleteCustomRole");
    }

    /// <summary>
    /// Validation entries, ninety-five in all, the largest group after Ui. Every code starts with
    /// VAL_. Several fields share names with other groups, such as NameRequired, ProductRequired,
    /// CustomerRequired, OrderIdRequired and PhoneRequired, but have different codes, so the group
    /// qualifier decides the value.
    /// </summary>
    public static class Validation
    {
        /// <summary>
        /// FieldRequired and FieldRequiredFem are two entries for the same check, differing in the
        /// code suffix _FEM and the key suffix Fem. GenericRequired, two entries on, is a third
        /// variant.
        /// </summary>
        public static readonly MessageDef FieldRequired = new("VAL_FIELD_REQUIRED", "Validation_FieldRequired");
        public static readonly MessageDef FieldRequiredFem = new("VAL_FIELD_REQUIRED_FEM", "Validation_FieldRequiredFem");
        public static readonly MessageDef GenericRequired = new("VAL_GENERIC_REQUIRED", "Validation_GenericRequired");
        /// <summary>
        /// Four fields are named NameRequired, each with its own code: VAL_NAME_REQUIRED here,
        /// COMMON_NAME_REQUIRED, COMPANY_NAME_REQUIRED and FILE_NAME_REQUIRED.
        /// </summary>
        public static readonly MessageDef NameRequired = new("VAL_NAME_REQUIRED", "Validation_NameRequired");
        public static readonly MessageDef IdRequired = new("VAL_ID_REQUIRED", "Validation_IdRequired");
        public static readonly MessageDef AbbreviationRequired = new("VAL_ABBREVIATION_REQUIRED", "Validation_AbbreviationRequired");
        public static readonly MessageDef PasswordRequired = new("VAL_PASSWORD_REQUIRED", "Validation_PasswordRequired");
        public static readonly MessageDef CurrentPasswordRequired = new("VAL_CURRENT_PASSWORD_REQUIRED", "Validation_CurrentPasswordRequired");
        public static readonly MessageDef NewPasswordRequired = new("VAL_NEW_PASSWORD_REQUIRED", "Validation_NewPasswordRequired");
        public static readonly MessageDef ConfirmNewPasswordRequired = new("VAL_CONFIRM_NEW_PASSWORD_REQUIRED", "Validation_ConfirmNewPasswordRequired");
        public static readonly MessageDef EmailRequired = new("VAL_EMAIL_REQUIRED", "Validation_EmailRequired");
        public static readonly MessageDef EmailInvalid = new("VAL_EMAIL_INVALID", "Validation_EmailInvalid");
        public static readonly MessageDef EmailOrCuitRequired = new("VAL_EMAIL_OR_CUIT_REQUIRED", "Validation_EmailOrCuitRequired");
        public static readonly MessageDef UsernameRequired = new("VAL_USERNAME_REQUIRED", "Validation_UsernameRequired");
        public static readonly MessageDef LastNameRequired = new("VAL_LAST_NAME_REQUIRED", "Validation_LastNameRequired");
        public static readonly MessageDef SixDigitCodeRequired = new("VAL_SIX_DIGIT_CODE_REQUIRED", "Validation_SixDigitCodeRequired");
        public static readonly MessageDef VerificationCodeRequired = new("VAL_VERIFICATION_CODE_REQUIRED", "Validation_VerificationCodeRequired");
        /// <summary>
        /// VAL_VERIFICATION_CODE_TOKEN_REQ shortens REQUIRED to REQ, as several long codes below
        /// also do. Keys are never shortened, so Validation_VerificationCodeOrTokenRequired keeps
        /// the full wording.
        /// </summary>
        public static readonly MessageDef VerificationCodeOrTokenRequired = new("VAL_VERIFICATION_CODE_TOKEN_REQ", "Validation_VerificationCodeOrTokenRequired");
        public static readonly MessageDef TitleRequired = new("VAL_TITLE_REQUIRED", "Validation_TitleRequired");
        /// <summary>
        /// DescriptionRequired has a namesake in Common coded COMMON_DESCRIPTION_REQUIRED. This one
        /// is VAL_DESCRIPTION_REQUIRED.
        /// </summary>
        public static readonly MessageDef DescriptionRequired = new("VAL_DESCRIPTION_REQUIRED", "Validation_DescriptionRequired");
        public static readonly MessageDef CodeRequired = new("VAL_CODE_REQUIRED", "Validation_CodeRequired");
        public static readonly MessageDef CuitRequired = new("VAL_CUIT_REQUIRED", "Validation_CuitRequired");
        public static readonly MessageDef ProvinceRequired = new("VAL_PROVINCE_REQUIRED", "Validation_ProvinceRequired");
        public static readonly MessageDef CityRequired = new("VAL_CITY_REQUIRED", "Validation_CityRequired");
        public static readonly MessageDef AddressRequired = new("VAL_ADDRESS_REQUIRED", "Validation_AddressRequired");
        public static readonly MessageDef PhoneRequired = new("VAL_PHONE_REQUIRED", "Validation_PhoneRequired");
        public static readonly MessageDef PriceRequired = new("VAL_PRICE_REQUIRED", "Validation_PriceRequired");
        public static readonly MessageDef PriceMustBePositive = new("VAL_PRICE_POSITIVE", "Validation_PriceMustBePositive");
        public static readonly MessageDef ChargeAmountMustBePositive = new("VAL_CHARGE_AMOUNT_POSITIVE", "Validation_ChargeAmountMustBePositive");
        public static readonly MessageDef ProductionQuantityMustBePositive = new("VAL_PROD_QTY_POSITIVE", "Validation_ProductionQuantityMustBePositive");
        public static readonly MessageDef DateRequired = new("VAL_DATE_REQUIRED", "Validation_DateRequired");
        public static readonly MessageDef ProductRequired = new("VAL_PRODUCT_REQUIRED", "Validation_ProductRequired");
        public static readonly MessageDef ProviderRequired = new("VAL_PROVIDER_REQUIRED", "Validation_ProviderRequired");
        public static readonly MessageDef CustomerRequired = new("VAL_CUSTOMER_REQUIRED", "Validation_CustomerRequired");
        public static readonly MessageDef ColorRequired = new("VAL_COLOR_REQUIRED", "Validation_ColorRequired");
        public static readonly MessageDef WorkspaceRequired = new("VAL_WORKSPACE_REQUIRED", "Validation_WorkspaceRequired");
        public static readonly MessageDef WorkspaceSlugRequired = new("VAL_WORKSPACE_SLUG_REQUIRED", "Validation_WorkspaceSlugRequired");
        public static readonly MessageDef ProjectNameRequired = new("VAL_PROJECT_NAME_REQUIRED", "Validation_ProjectNameRequired");
        public static readonly MessageDef SlugRequired = new("VAL_SLUG_REQUIRED", "Validation_SlugRequired");
        public static readonly MessageDef StatusRequired = new("VAL_STATUS_REQUIRED", "Validation_StatusRequired");
        public static readonly MessageDef BaseUrlRequired = new("VAL_BASE_URL_REQUIRED", "Validation_BaseUrlRequired");
        /// <summary>
        /// This is the Validation counterpart of Catalog.AccessTokenOrApiKeyRequired. Its code,
        /// VAL_TOKEN_OR_APIKEY_REQ, writes APIKEY as one word, while the Catalog code writes
        /// API_KEY.
        /// </summary>
        public static readonly MessageDef AccessTokenOrApiKeyRequired = new("VAL_TOKEN_OR_APIKEY_REQ", "Validation_AccessTokenOrApiKeyRequired");
        public static readonly MessageDef DescriptiveNameRequired = new("VAL_DESCRIPTIVE_NAME_REQ", "Validation_DescriptiveNameRequired");
        public static readonly MessageDef PurposeRequired = new("VAL_PURPOSE_REQUIRED", "Validation_PurposeRequired");
        public static readonly MessageDef SmtpServerRequired = new("VAL_SMTP_SERVER_REQUIRED", "Validation_SmtpServerRequired");
        public static readonly MessageDef PasswordOrApiKeyRequired = new("VAL_PASSWORD_OR_APIKEY_REQ", "Validation_PasswordOrApiKeyRequired");
        public static readonly MessageDef SenderEmailRequired = new("VAL_SENDER_EMAIL_REQUIRED", "Validation_SenderEmailRequired");
        public static readonly MessageDef SenderNameRequired = new("VAL_SENDER_NAME_REQUIRED", "Validation_SenderNameRequired");
        public static readonly MessageDef TerminalDeviceIdRequired = new("VAL_TERMINAL_DEVICE_ID_REQ", "Validation_TerminalDeviceIdRequired");
        public static readonly MessageDef DeviceIdRequired = new("VAL_DEVICE_ID_REQUIRED", "Validation_DeviceIdRequired");
        public static readonly MessageDef OperatingModeRequired = new("VAL_OPERATING_MODE_REQUIRED", "Validation_OperatingModeRequired");
        public static readonly MessageDef ExternalRefRequired = new("VAL_EXTERNAL_REF_REQUIRED", "Validation_ExternalRefRequired");
        public static readonly MessageDef OrderIdRequired = new("VAL_ORDER_ID_REQUIRED", "Validation_OrderIdRequired");
        public static readonly MessageDef BannerImageUrlRequired = new("VAL_BANNER_IMAGE_URL_REQ", "Validation_BannerImageUrlRequired");
        public static readonly MessageDef SubjectRequired = new("VAL_SUBJECT_REQUIRED", "Validation_SubjectRequired");
        public static readonly MessageDef AreaOfInterestRequired = new("VAL_AREA_INTEREST_REQUIRED", "Validation_AreaOfInterestRequired");
        public static readonly MessageDef MessageRequired = new("VAL_MESSAGE_REQUIRED", "Validation_MessageRequired");
        /// <summary>
        /// TenantIdRequired here (VAL_TENANT_ID_REQUIRED) is separate from the Backup group's
        /// tenant-id entries, which use BACKUP_ codes for each backup kind.
        /// </summary>
        public static readonly MessageDef TenantIdRequired = new("VAL_TENANT_ID_REQUIRED", "Validation_TenantIdRequired");
        public static readonly MessageDef PlanIdRequired = new("VAL_PLAN_ID_REQUIRED", "Validation_PlanIdRequired");
        public static readonly MessageDef AppCodeRequired = new("VAL_APP_CODE_REQUIRED", "Validation_AppCodeRequired");
        public static readonly MessageDef BillingCycleRequired = new("VAL_BILLING_CYCLE_REQUIRED", "Validation_BillingCycleRequired");
        public static readonly MessageDef PayerEmailRequired = new("VAL_PAYER_EMAIL_REQUIRED", "Validation_PayerEmailRequired");
        public static readonly MessageDef AcceptTermsRequired = new("VAL_ACCEPT_TERMS_REQUIRED", "Validation_AcceptTermsRequired");
        public static readonly MessageDef AcceptContractTermsRequired = new("VAL_ACCEPT_CONTRACT_REQUIRED", "Validation_AcceptContractTermsRequired");
        public static readonly MessageDef CompanyNameRequired = new("VAL_COMPANY_NAME_REQUIRED", "Validation_CompanyNameRequired");
        public static readonly MessageDef SubdomainSlugRequired = new("VAL_SUBDOMAIN_SLUG_REQUIRED", "Validation_SubdomainSlugRequired");
        public static readonly MessageDef AdminOwnerNameRequired = new("VAL_ADMIN_OWNER_NAME_REQ", "Validation_AdminOwnerNameRequired");
        public static readonly MessageDef AccessEmailRequired = new("VAL_ACCESS_EMAIL_REQUIRED", "Validation_AccessEmailRequired");
        public static readonly MessageDef SubscriptionPlanRequired = new("VAL_SUBSCRIPTION_PLAN_REQ", "Validation_SubscriptionPlanRequired");
        public static readonly MessageDef GatewayNameRequired = new("VAL_GATEWAY_NAME_REQUIRED", "Validation_GatewayNameRequired");
        public static readonly MessageDef GatewayEnvironmentRequired = new("VAL_GATEWAY_ENV_REQUIRED", "Validation_GatewayEnvironmentRequired");
        public static readonly MessageDef PrivateAccessTokenRequired = new("VAL_PRIVATE_ACCESS_TOKEN_REQ", "Validation_PrivateAccessTokenRequired");
        /// <summary>
        /// The contract entries from here to ContractContentRequired are six separate checks with
        /// distinct VAL_CONTRACT_... codes, two of them shortened to REQ.
        /// </summary>
        public static readonly MessageDef ContractVersionRequired = new("VAL_CONTRACT_VERSION_REQ", "Validation_ContractVersionRequired");
        public static readonly MessageDef ContractTitleRequired = new("VAL_CONTRACT_TITLE_REQUIRED", "Validation_ContractTitleRequired");
        public static readonly MessageDef ContractHtmlContentRequired = new("VAL_CONTRACT_HTML_REQUIRED", "Validation_ContractHtmlContentRequired");
        public static readonly MessageDef AcceptedTermsVersionRequired = new("VAL_ACCEPTED_TERMS_VER_REQ", "Validation_AcceptedTermsVersionRequired");
        public static readonly MessageDef ContractFullTextRequired = new("VAL_CONTRACT_FULL_TEXT_REQ", "Validation_ContractFullTextRequired");
        public static readonly MessageDef TermsVersionRequired = new("VAL_TERMS_VERSION_REQUIRED", "Validation_TermsVersionRequired");
        public static readonly MessageDef ContractContentRequired = new("VAL_CONTRACT_CONTENT_REQ", "Validation_ContractContentRequired");
        public static readonly MessageDef RecipientRequired = new("VAL_RECIPIENT_REQUIRED", "Validation_RecipientRequired");
        public static readonly MessageDef TokenRequired = new("VAL_TOKEN_REQUIRED", "Validation_TokenRequired");
        public static readonly MessageDef IvaConditionRequired = new("VAL_IVA_CONDITION_REQUIRED", "Validation_IvaConditionRequired");
        public static readonly MessageDef LossReasonRequired = new("VAL_LOSS_REASON_REQUIRED", "Validation_LossReasonRequired");
        public static readonly MessageDef MerchantIdRequired = new("VAL_MERCHANT_ID_REQUIRED", "Validation_MerchantIdRequired");
        public static readonly MessageDef ReportNameRequired = new("VAL_REPORT_NAME_REQUIRED", "Validation_ReportNameRequired");
        /// <summary>
        /// The MinLength and MaxLength entries carry no numeric bounds. The constructor gets only
        /// the two strings, so no minimum or maximum is held in the entry.
        /// </summary>
        public static readonly MessageDef PasswordMinLength = new("VAL_PASSWORD_MIN_LENGTH", "Validation_PasswordMinLength");
        public static readonly MessageDef NewPasswordMinLength = new("VAL_NEW_PASSWORD_MIN_LENGTH", "Validation_NewPasswordMinLength");
        public static readonly MessageDef MessageMinLength = new("VAL_MESSAGE_MIN_LENGTH", "Validation_MessageMinLength");
        public static readonly MessageDef NameMaxLength = new("VAL_NAME_MAX_LENGTH", "Validation_NameMaxLength");
        public static readonly MessageDef ProviderMaxLength = new("VAL_PROVIDER_MAX_LENGTH", "Validation_ProviderMaxLength");
        public static readonly MessageDef UrlMaxLength = new("VAL_URL_MAX_LENGTH", "Validation_UrlMaxLength");
        public static readonly MessageDef MerchantIdMaxLength = new("VAL_MERCHANT_ID_MAX_LENGTH", "Validation_MerchantIdMaxLength");
        /// <summary>
        /// NameTooLong (VAL_NAME_TOO_LONG) is separate from NameMaxLength (VAL_NAME_MAX_LENGTH),
        /// even though both field names describe a name length limit. A check on one code does not
        /// match the other.
        /// </summary>
        public static readonly MessageDef NameTooLong = new("VAL_NAME_TOO_LONG", "Validation_NameTooLong");
        public static readonly MessageDef PhoneTooLong = new("VAL_PHONE_TOO_LONG", "Validation_PhoneTooLong");
        /// <summary>
        /// SubjectTooLong is the last entry. A new entry added to any group keeps the group's code
        /// prefix and the &lt;Group&gt;_&lt;Field&gt; key form used throughout.
        /// </summary>
        public static readonly MessageDef SubjectTooLong = new("VAL_SUBJECT_TOO_LONG", "Validation_SubjectTooLong");
    }
}
