namespace Syrilix.Shared.Messages {
    
    /// <summary>
    ///   ResourceManager estático centralizado para los mensajes de la API.
    /// </summary>
    public class Messages {
        
        private static System.Resources.ResourceManager _resourceMan;
        private static System.Globalization.CultureInfo _resourceCulture;
        
        internal Messages() {
        }
        
        /// <summary>
        ///   Devuelve la instancia de ResourceManager almacenada en caché.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Resources.ResourceManager ResourceManager {
            get {
                if (_resourceMan == null) {
                    _resourceMan = new System.Resources.ResourceManager("Syrilix.Shared.Messages.Messages", typeof(Messages).Assembly);
                }
                return _resourceMan;
            }
        }
        
        /// <summary>
        ///   Reemplaza la propiedad CurrentUICulture de ese subproceso actual.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Globalization.CultureInfo Culture {
            get {
                return _resourceCulture;
            }
            set {
                _resourceCulture = value;
            }
        }
        
        private static string GetValue(string name) {
            return ResourceManager.GetString(name, _resourceCulture) ?? name;
        }

        /// <summary>
        ///   Mensaje genérico de permiso denegado.
        /// </summary>
        public static string Common_NoPermission {
            get { return GetValue("Common_NoPermission"); }
        }
        
        /// <summary>
        ///   Mensaje de error inesperado genérico.
        /// </summary>
        public static string Common_UnexpectedError {
            get { return GetValue("Common_UnexpectedError"); }
        }
        
        /// <summary>
        ///   Mensaje de espacio de trabajo inválido.
        /// </summary>
        public static string Common_InvalidWorkspace {
            get { return GetValue("Common_InvalidWorkspace"); }
        }
        
        /// <summary>
        ///   Mensaje de funcionalidad no implementada.
        /// </summary>
        public static string Common_NotImplemented {
            get { return GetValue("Common_NotImplemented"); }
        }
        
        /// <summary>
        ///   Mensaje de error interno del sistema.
        /// </summary>
        public static string Common_InternalError {
            get { return GetValue("Common_InternalError"); }
        }
        
        /// <summary>
        ///   Mensaje de error de conexión por red.
        /// </summary>
        public static string Net_ConnectionError {
            get { return GetValue("Net_ConnectionError"); }
        }
        
        /// <summary>
        ///   Mensaje de respuesta vacía del servidor.
        /// </summary>
        public static string Net_EmptyServerResponse {
            get { return GetValue("Net_EmptyServerResponse"); }
        }
        
        /// <summary>
        ///   Mensaje de respuesta vacía del servidor de administración.
        /// </summary>
        public static string Net_EmptyAdminServerResponse {
            get { return GetValue("Net_EmptyAdminServerResponse"); }
        }
        
        /// <summary>
        ///   Mensaje de tiempo de espera agotado en la petición HTTP.
        /// </summary>
        public static string Net_RequestTimeout {
            get { return GetValue("Net_RequestTimeout"); }
        }
        
        /// <summary>
        ///   Mensaje de error al procesar la respuesta.
        /// </summary>
        public static string Net_ResponseProcessingError {
            get { return GetValue("Net_ResponseProcessingError"); }
        }
        
        /// <summary>
        ///   Mensaje de error HTTP con código de estado.
        /// </summary>
        public static string Net_HttpError {
            get { return GetValue("Net_HttpError"); }
        }
        
        /// <summary>
        ///   Mensaje de error de código HTTP con motivo.
        /// </summary>
        public static string Net_HttpCodeReason {
            get { return GetValue("Net_HttpCodeReason"); }
        }
        
        /// <summary>
        ///   Mensaje de error genérico con estado HTTP.
        /// </summary>
        public static string Net_SimpleStatusError {
            get { return GetValue("Net_SimpleStatusError"); }
        }
        
        /// <summary>
        ///   Mensaje de error de HTTP sin respuesta del servidor.
        /// </summary>
        public static string Net_HttpNoResponse {
            get { return GetValue("Net_HttpNoResponse"); }
        }
        
        /// <summary>
        ///   Mensaje de error HTTP con detalles del servidor.
        /// </summary>
        public static string Net_HttpErrorDetails {
            get { return GetValue("Net_HttpErrorDetails"); }
        }
        
        /// <summary>
        ///   Mensaje de error HTTP con detalles breves del servidor.
        /// </summary>
        public static string Net_HttpErrorBriefDetails {
            get { return GetValue("Net_HttpErrorBriefDetails"); }
        }
        
        /// <summary>
        ///   Mensaje de error de comunicación con el API administrativo.
        /// </summary>
        public static string Net_AdminApiCommunicationError {
            get { return GetValue("Net_AdminApiCommunicationError"); }
        }
        
        /// <summary>
        ///   Mensaje de error por exceso de solicitudes.
        /// </summary>
        public static string Net_TooManyRequests {
            get { return GetValue("Net_TooManyRequests"); }
        }
        
        /// <summary>
        ///   Mensaje de error de identificador de empresa requerido.
        /// </summary>
        public static string Auth_TenantIdentifierRequired {
            get { return GetValue("Auth_TenantIdentifierRequired"); }
        }
        
        /// <summary>
        ///   Mensaje de empresa suspendida o inactiva.
        /// </summary>
        public static string Auth_TenantSuspendedOrInactive {
            get { return GetValue("Auth_TenantSuspendedOrInactive"); }
        }
        
        /// <summary>
        ///   Mensaje de empresa cancelada.
        /// </summary>
        public static string Auth_TenantCanceled {
            get { return GetValue("Auth_TenantCanceled"); }
        }
        
        /// <summary>
        ///   Mensaje de acceso bloqueado por estado de empresa.
        /// </summary>
        public static string Auth_TenantAccessBlocked {
            get { return GetValue("Auth_TenantAccessBlocked");}
        }
        
        /// <summary>
        ///   Mensaje de ID de hardware requerido para desktop.
        /// </summary>
        public static string Auth_HardwareIdMandatoryForDesktop {
            get { return GetValue("Auth_HardwareIdMandatoryForDesktop"); }
        }
        
        /// <summary>
        ///   Mensaje de credenciales inválidas.
        /// </summary>
        public static string Auth_InvalidCredentials {
            get { return GetValue("Auth_InvalidCredentials"); }
        }
        
        /// <summary>
        ///   Mensaje de usuario sin módulos activos.
        /// </summary>
        public static string Auth_NoActiveModules {
            get { return GetValue("Auth_NoActiveModules");}
        }
        
        /// <summary>
        ///   Mensaje de desafío de autenticación inválido o expirado.
        /// </summary>
        public static string Auth_ChallengeTokenInvalidOrExpired {
            get { return GetValue("Auth_ChallengeTokenInvalidOrExpired"); }
        }
        
        /// <summary>
        ///   Mensaje de token de refresco requerido.
        /// </summary>
        public static string Auth_RefreshTokenRequired {
            get { return GetValue("Auth_RefreshTokenRequired"); }
        }

        /// <summary>
        ///   Mensaje de discrepancia en la vinculación de hardware.
        /// </summary>
        public static string Auth_HardwareBindingMismatch {
            get { return GetValue("Auth_HardwareBindingMismatch"); }
        }
        
        /// <summary>
        ///   Mensaje de identificador (slug) requerido.
        /// </summary>
        public static string Auth_SlugRequired {
            get { return GetValue("Auth_SlugRequired"); }
        }
        
        /// <summary>
        ///   Mensaje de usuario no identificado.
        /// </summary>
        public static string Auth_UserNotIdentified {
            get { return GetValue("Auth_UserNotIdentified"); }
        }
        
        /// <summary>
        ///   Mensaje de terminal inactiva.
        /// </summary>
        public static string Auth_HardwareInactive {
            get { return GetValue("Auth_HardwareInactive"); }
        }
        
        /// <summary>
        ///   Mensaje de terminal sin autorizar.
        /// </summary>
        public static string Auth_HardwareNotAuthorized {
            get { return GetValue("Auth_HardwareNotAuthorized"); }
        }
        
        /// <summary>
        ///   Mensaje de sesión inválida o expirada.
        /// </summary>
        public static string Auth_SessionInvalidOrExpired {
            get { return GetValue("Auth_SessionInvalidOrExpired"); }
        }
        
        /// <summary>
        ///   Mensaje de sesión revocada por reutilización de token.
        /// </summary>
        public static string Auth_SessionRevokedByReplay {
            get { return GetValue("Auth_SessionRevokedByReplay"); }
        }
        
        /// <summary>
        ///   Mensaje de usuario inactivo o no encontrado.
        /// </summary>
        public static string Auth_UserInactiveOrNotFound {
            get { return GetValue("Auth_UserInactiveOrNotFound");}
        }
        
        /// <summary>
        ///   Mensaje de sesión revocada.
        /// </summary>
        public static string Auth_SessionRevoked {
            get { return GetValue("Auth_SessionRevoked"); }
        }
        
        /// <summary>
        ///   Mensaje de identidad de usuario ausente en el token JWT.
        /// </summary>
        public static string Auth_TokenUserIdentityMissing {
            get { return GetValue("Auth_TokenUserIdentityMissing"); }
        }
        
        /// <summary>
        ///   Mensaje de identidad de empresa ausente en el token JWT.
        /// </summary>
        public static string Auth_TokenTenantIdentityMissing {
            get { return GetValue("Auth_TokenTenantIdentityMissing"); }
        }
        
        /// <summary>
        ///   Mensaje de suscripción (plan) inactiva.
        /// </summary>
        public static string Auth_NoActiveAppSubscription {
            get { return GetValue("Auth_NoActiveAppSubscription"); }
        }
        
        /// <summary>
        ///   Mensaje de texto vacío en mensaje de chat.
        /// </summary>
        public static string Chat_MessageEmpty {
            get { return GetValue("Chat_MessageEmpty"); }
        }
        
        /// <summary>
        ///   Mensaje de ID de sala inválido.
        /// </summary>
        public static string Chat_InvalidRoomId {
            get { return GetValue("Chat_InvalidRoomId"); }
        }
        
        /// <summary>
        ///   Mensaje de acceso denegado a la sala.
        /// </summary>
        public static string Chat_UserNotRoomMember {
            get { return GetValue("Chat_UserNotRoomMember"); }
        }
        
        /// <summary>
        ///   Mensaje de empresa no encontrada.
        /// </summary>
        public static string Tenant_NotFound {
            get { return GetValue("Tenant_NotFound"); }
        }
        
        /// <summary>
        ///   Mensaje de usuario no encontrado en el sistema.
        /// </summary>
        public static string User_NotFound {
            get { return GetValue("User_NotFound"); }
        }
        
        /// <summary>
        ///   Mensaje de nombre de usuario obligatorio.
        /// </summary>
        public static string User_UserNameRequired {
            get { return GetValue("User_UserNameRequired"); }
        }
        
        /// <summary>
        ///   Mensaje de nombre de usuario duplicado.
        /// </summary>
        public static string User_UserNameAlreadyExists {
            get { return GetValue("User_UserNameAlreadyExists"); }
        }
        
        /// <summary>
        ///   Mensaje de cuota de usuarios activos excedida.
        /// </summary>
        public static string User_QuotaExceededAdd {
            get { return GetValue("User_QuotaExceededAdd"); }
        }
        
        /// <summary>
        ///   Mensaje de límite de usuarios reactivados excedido.
        /// </summary>
        public static string User_QuotaExceededReactivate {
            get { return GetValue("User_QuotaExceededReactivate"); }
        }
        
        /// <summary>
        ///   Mensaje de rol no encontrado en el sistema.
        /// </summary>
        public static string Role_NotFound {
            get{ return GetValue("Role_NotFound"); }
        }
        
        /// <summary>
        ///   Mensaje de intento de modificar rol del sistema bloqueado.
        /// </summary>
        public static string Role_SystemRoleCannotModify {
            get { return GetValue("Role_SystemRoleCannotModify"); }
        }
        
        /// <summary>
        ///   Mensaje de intento de borrar rol del sistema bloqueado.
        /// </summary>
        public static string Role_SystemRoleCannotDelete {
            get { return GetValue("Role_SystemRoleCannotDelete"); }
        }
        
        /// <summary>
        ///   Mensaje de empresa no encontrada.
        /// </summary>
        public static string Company_NotFound {
            get { return GetValue("Company_NotFound");}
        }
        
        /// <summary>
        ///   Mensaje de cuota de empresas permitidas excedida.
        /// </summary>
        public static string Company_QuotaExceeded {
            get { return GetValue("Company_QuotaExceeded");}
        }
        
        /// <summary>
        ///   Mensaje de dispositivo no encontrado.
        /// </summary>
        public static string Device_NotFound {
            get { return GetValue("Device_NotFound"); }
        }
        
        /// <summary>
        ///   Mensaje de sesión no encontrada.
        /// </summary>
        public static string Session_NotFound {
            get { return GetValue("Session_NotFound"); }
        }
        
        /// <summary>
        ///   Mensaje de notificación no encontrada.
        /// </summary>
        public static string Notification_NotFound {
            get { return GetValue("Notification_NotFound"); }
        }
        
        /// <summary>
        ///   Mensaje de respuesta vacía del servicio de auditoría.
        /// </summary>
        public static string Audit_EmptyServiceResponse {
            get { return GetValue("Audit_EmptyServiceResponse"); }
        }
        
        /// <summary>
        ///   Mensaje de búsqueda de auditoría sin resultados.
        /// </summary>
        public static string Audit_EmptySearchResponse {
            get { return GetValue("Audit_EmptySearchResponse"); }
        }
        
        /// <summary>
        ///   Mensaje de datos de lookup de auditoría incompletos.
        /// </summary>
        public static string Audit_EmptyLookupsResponse {
            get { return GetValue("Audit_EmptyLookupsResponse"); }
        }
        
        /// <summary>
        ///   Mensaje de error al obtener registros de auditoría.
        /// </summary>
        public static string Audit_RetrieveRecordsError {
            get { return GetValue("Audit_RetrieveRecordsError"); }
        }
        
        /// <summary>
        ///   Mensaje de error al obtener datos maestros de auditoría.
        /// </summary>
        public static string Audit_RetrieveLookupsError {
            get { return GetValue("Audit_RetrieveLookupsError"); }
        }
        
        /// <summary>
        ///   Mensaje de respuesta vacía del proveedor de logs.
        /// </summary>
        public static string Log_EmptyServiceResponse {
            get { return GetValue("Log_EmptyServiceResponse"); }
        }
        
        /// <summary>
        ///   Mensaje de respuesta vacía de estadísticas de logs.
        /// </summary>
        public static string Log_EmptyStatsResponse {
            get { return GetValue("Log_EmptyStatsResponse"); }
        }
        
        /// <summary>
        ///   Mensaje de lookups de logs incompletos.
        /// </summary>
        public static string Log_EmptyLookupsResponse {
            get { return GetValue("Log_EmptyLookupsResponse"); }
        }
        
        /// <summary>
        ///   Mensaje de respuesta vacía al registrar log.
        /// </summary>
        public static string Log_EmptyCreateResponse {
            get { return GetValue("Log_EmptyCreateResponse"); }
        }
        
        /// <summary>
        ///   Mensaje de error al obtener registros de log.
        /// </summary>
        public static string Log_RetrieveError {
            get { return GetValue("Log_RetrieveError"); }
        }
        
        /// <summary>
        ///   Mensaje de error al obtener estadísticas de log.
        /// </summary>
        public static string Log_RetrieveStatsError {
            get { return GetValue("Log_RetrieveStatsError"); }
        }
        
        /// <summary>
        ///   Mensaje de error al obtener lookups de log.
        /// </summary>
        public static string Log_RetrieveLookupsError {
            get { return GetValue("Log_RetrieveLookupsError"); }
        }
        
        /// <summary>
        ///   Mensaje de error de persistencia al guardar log.
        /// </summary>
        public static string Log_PersistError {
            get { return GetValue("Log_PersistError"); }
        }
        
        /// <summary>
        ///   Mensaje de perfil comercial no encontrado.
        /// </summary>
        public static string Profile_CommercialNotFound {
            get { return GetValue("Profile_CommercialNotFound");}
        }
        
        /// <summary>
        ///   Mensaje de pedido no encontrado.
        /// </summary>
        public static string Order_NotFound {
            get { return GetValue("Order_NotFound"); }
        }
        
        /// <summary>
        ///   Mensaje de almacén no encontrado.
        /// </summary>
        public static string Warehouse_NotFound {
            get { return GetValue("Warehouse_NotFound"); }
        }
        
        /// <summary>
        ///   Mensaje de terminal POS no encontrada.
        /// </summary>
        public static string Pos_NotFound {
            get { return GetValue("Pos_NotFound"); }
        }
        
        /// <summary>
        ///   Mensaje de terminal POS sin almacén asociado.
        /// </summary>
        public static string Pos_NoWarehouseAssociated {
            get { return GetValue("Pos_NoWarehouseAssociated"); }
        }
        
        /// <summary>
        ///   Mensaje de sucursal no sincronizada con Mercado Pago.
        /// </summary>
        public static string Payment_MpWarehouseNotSynced {
            get { return GetValue("Payment_MpWarehouseNotSynced"); }
        }
        
        /// <summary>
        ///   Mensaje de token de acceso no configurado.
        /// </summary>
        public static string Payment_MpAccessTokenNotConfigured {
            get { return GetValue("Payment_MpAccessTokenNotConfigured"); }
        }
        
        /// <summary>
        ///   Mensaje de fallo al descifrar token de acceso.
        /// </summary>
        public static string Payment_MpAccessTokenDecryptionFailed {
            get { return GetValue("Payment_MpAccessTokenDecryptionFailed"); }
        }
        
        /// <summary>
        ///   Mensaje de error al consultar detalles del usuario.
        /// </summary>
        public static string Payment_MpUserDetailsFailed {
            get { return GetValue("Payment_MpUserDetailsFailed"); }
        }
        
        /// <summary>
        ///   Mensaje de falta de identificador de usuario.
        /// </summary>
        public static string Payment_MpUserIdMissing {
            get { return GetValue("Payment_MpUserIdMissing"); }
        }
        
        /// <summary>
        ///   Mensaje de error al registrar tienda.
        /// </summary>
        public static string Payment_MpRegisterStoreFailed {
            get { return GetValue("Payment_MpRegisterStoreFailed"); }
        }
        
        /// <summary>
        ///   Mensaje de falta de identificador de tienda.
        /// </summary>
        public static string Payment_MpStoreIdMissing {
            get { return GetValue("Payment_MpStoreIdMissing"); }
        }
        
        /// <summary>
        ///   Mensaje de error al crear terminal POS.
        /// </summary>
        public static string Payment_MpCreatePosFailed {
            get { return GetValue("Payment_MpCreatePosFailed"); }
        }
        
        /// <summary>
        ///   Mensaje de falta de URL del código QR.
        /// </summary>
        public static string Payment_MpQrUrlMissing {
            get { return GetValue("Payment_MpQrUrlMissing"); }
        }
        
        /// <summary>
        ///   Mensaje de URL de la nube no configurada.
        /// </summary>
        public static string Sync_CloudUrlNotConfigured {
            get { return GetValue("Sync_CloudUrlNotConfigured"); }
        }
        
        /// <summary>
        ///   Mensaje de fallo HTTP al sincronizar con gestor de la nube.
        /// </summary>
        public static string Sync_CloudSyncHttpFailed {
            get { return GetValue("Sync_CloudSyncHttpFailed"); }
        }
        
        /// <summary>
        ///   Mensaje de estado de error HTTP de AFIP/ARCA.
        /// </summary>
        public static string Afip_HttpStatusError {
            get { return GetValue("Afip_HttpStatusError"); }
        }
        
        /// <summary>
        ///   Mensaje de error HTTP de WSFEv1.
        /// </summary>
        public static string Afip_WsfeHttpError {
            get { return GetValue("Afip_WsfeHttpError"); }
        }
        
        /// <summary>
        ///   Mensaje de error en constancia de inscripción.
        /// </summary>
        public static string Afip_ConstanciaError {
            get { return GetValue("Afip_ConstanciaError"); }
        }
        
        /// <summary>
        ///   Mensaje de búsqueda LAN deshabilitada en nube.
        /// </summary>
        public static string Sentinel_CloudLanDiscoveryDisabled {
            get { return GetValue("Sentinel_CloudLanDiscoveryDisabled"); }
        }
        
        /// <summary>
        ///   Mensaje de endpoint IA bloqueado por SSRF.
        /// </summary>
        public static string Sentinel_AiEndpointBlockedBySsrf {
            get { return GetValue("Sentinel_AiEndpointBlockedBySsrf"); }
        }
        
        /// <summary>
        ///   Mensaje de endpoint Ollama requerido en modo nube.
        /// </summary>
        public static string Sentinel_OllamaEndpointRequiredInCloud {
            get { return GetValue("Sentinel_OllamaEndpointRequiredInCloud"); }
        }

        public static string Common_RequestNull { get { return GetValue("Common_RequestNull"); } }
        public static string Common_NotFound { get { return GetValue("Common_NotFound"); } }
        public static string Common_AllFieldsRequired { get { return GetValue("Common_AllFieldsRequired"); } }
        public static string Common_NameRequired { get { return GetValue("Common_NameRequired"); } }
        public static string Common_DescriptionRequired { get { return GetValue("Common_DescriptionRequired"); } }
        public static string Common_InvalidId { get { return GetValue("Common_InvalidId"); } }
        public static string Common_AmountMustBePositive { get { return GetValue("Common_AmountMustBePositive"); } }
        public static string Common_ConcurrencyConflict { get { return GetValue("Common_ConcurrencyConflict"); } }
        public static string Common_UserNotAuthorized { get { return GetValue("Common_UserNotAuthorized"); } }
        public static string Common_AuthenticationRequired { get { return GetValue("Common_AuthenticationRequired"); } }
        public static string Common_InvalidVerificationCode { get { return GetValue("Common_InvalidVerificationCode"); } }
        public static string Common_PasswordRequiredToUnlock { get { return GetValue("Common_PasswordRequiredToUnlock"); } }
        public static string Persistence_ConcurrencyConflict { get { return GetValue("Persistence_ConcurrencyConflict"); } }
        public static string Persistence_UniqueConstraintViolation { get { return GetValue("Persistence_UniqueConstraintViolation"); } }
        public static string Net_ResponseProcessingDetails { get { return GetValue("Net_ResponseProcessingDetails"); } }
        public static string Net_RequestTimeoutSimple { get { return GetValue("Net_RequestTimeoutSimple"); } }
        public static string Net_EmptyTenantApiResponse { get { return GetValue("Net_EmptyTenantApiResponse"); } }
        public static string Net_TenantApiCommunicationError { get { return GetValue("Net_TenantApiCommunicationError"); } }
        public static string Net_MissingTenantHeader { get { return GetValue("Net_MissingTenantHeader"); } }
        public static string Auth_InvalidUserSession { get { return GetValue("Auth_InvalidUserSession"); } }
        public static string Auth_UserCredentialsNotDetermined { get { return GetValue("Auth_UserCredentialsNotDetermined"); } }
        public static string Auth_UserTenantNotDetermined { get { return GetValue("Auth_UserTenantNotDetermined"); } }
        public static string File_NotProvided { get { return GetValue("File_NotProvided"); } }
        public static string File_NotFound { get { return GetValue("File_NotFound"); } }
        public static string File_LocalNotFound { get { return GetValue("File_LocalNotFound"); } }
        public static string File_PdfNotFound { get { return GetValue("File_PdfNotFound"); } }
        public static string File_NameRequired { get { return GetValue("File_NameRequired"); } }
        public static string File_MaxSizeExceeded { get { return GetValue("File_MaxSizeExceeded"); } }
        public static string File_UploadError { get { return GetValue("File_UploadError"); } }
        public static string File_ListError { get { return GetValue("File_ListError"); } }
        public static string File_DownloadError { get { return GetValue("File_DownloadError"); } }
        public static string File_DeleteError { get { return GetValue("File_DeleteError"); } }
        public static string Role_NewNameRequired { get { return GetValue("Role_NewNameRequired"); } }
        public static string Tenant_NotFoundById { get { return GetValue("Tenant_NotFoundById"); } }
        public static string Tenant_NotFoundOrInactive { get { return GetValue("Tenant_NotFoundOrInactive"); } }
        public static string Tenant_InvalidContext { get { return GetValue("Tenant_InvalidContext"); } }
        public static string Tenant_SubscriptionPlanNotFound { get { return GetValue("Tenant_SubscriptionPlanNotFound"); } }
        public static string Tenant_ModuleNotFound { get { return GetValue("Tenant_ModuleNotFound"); } }
        public static string Tenant_ContractTemplateNotFound { get { return GetValue("Tenant_ContractTemplateNotFound"); } }
        public static string Tenant_ApplicationNotFound { get { return GetValue("Tenant_ApplicationNotFound"); } }
        public static string Tenant_PaymentGatewayTokenNotConfigured { get { return GetValue("Tenant_PaymentGatewayTokenNotConfigured"); } }
        public static string Tenant_SysBackupEditPermissionRequired { get { return GetValue("Tenant_SysBackupEditPermissionRequired"); } }
        public static string Company_NameRequired { get { return GetValue("Company_NameRequired"); } }
        public static string Company_IdRequired { get { return GetValue("Company_IdRequired"); } }
        public static string Company_CuitRequired { get { return GetValue("Company_CuitRequired"); } }
        public static string Company_ConfigNotFound { get { return GetValue("Company_ConfigNotFound"); } }
        public static string Company_LoadDataError { get { return GetValue("Company_LoadDataError"); } }
        public static string Catalog_CustomerNotFound { get { return GetValue("Catalog_CustomerNotFound"); } }
        public static string Catalog_CustomerRequired { get { return GetValue("Catalog_CustomerRequired"); } }
        public static string Catalog_ProductNotFound { get { return GetValue("Catalog_ProductNotFound"); } }
        public static string Catalog_ProductRequired { get { return GetValue("Catalog_ProductRequired"); } }
        public static string Catalog_ProviderNotFound { get { return GetValue("Catalog_ProviderNotFound"); } }
        public static string Catalog_CategoryNotFound { get { return GetValue("Catalog_CategoryNotFound"); } }
        public static string Catalog_MarkNotFound { get { return GetValue("Catalog_MarkNotFound"); } }
        public static string Catalog_CityNotFound { get { return GetValue("Catalog_CityNotFound"); } }
        public static string Catalog_ProvinceNotFound { get { return GetValue("Catalog_ProvinceNotFound"); } }
        public static string Catalog_UnitNotFound { get { return GetValue("Catalog_UnitNotFound"); } }
        public static string Catalog_NoPermissionBrandsRead { get { return GetValue("Catalog_NoPermissionBrandsRead"); } }
        public static string Catalog_NoPermissionCategoriesRead { get { return GetValue("Catalog_NoPermissionCategoriesRead"); } }
        public static string Catalog_NoPermissionIntegrationsEdit { get { return GetValue("Catalog_NoPermissionIntegrationsEdit"); } }
        public static string Catalog_IntegrationNotFound { get { return GetValue("Catalog_IntegrationNotFound"); } }
        public static string Catalog_AccessTokenOrApiKeyRequired { get { return GetValue("Catalog_AccessTokenOrApiKeyRequired"); } }
        public static string Erp_MainWarehouseRequiredForInitialStock { get { return GetValue("Erp_MainWarehouseRequiredForInitialStock"); } }
        public static string Erp_StoreNotIdentified { get { return GetValue("Erp_StoreNotIdentified"); } }
        public static string Erp_NoPermissionProductReports { get { return GetValue("Erp_NoPermissionProductReports"); } }
        public static string Erp_NoPermissionFiscalExport { get { return GetValue("Erp_NoPermissionFiscalExport"); } }
        public static string Erp_NoPermissionLotsRead { get { return GetValue("Erp_NoPermissionLotsRead"); } }
        public static string Erp_NoPermissionCreditNotesRead { get { return GetValue("Erp_NoPermissionCreditNotesRead"); } }
        public static string Erp_NoPermissionSerialNumbersRead { get { return GetValue("Erp_NoPermissionSerialNumbersRead"); } }
        public static string Erp_OrderIdRequired { get { return GetValue("Erp_OrderIdRequired"); } }
        public static string Erp_CustomOrderNotFound { get { return GetValue("Erp_CustomOrderNotFound"); } }
        public static string Erp_CreditNoteNotFound { get { return GetValue("Erp_CreditNoteNotFound"); } }
        public static string Erp_SerialNumberNotFound { get { return GetValue("Erp_SerialNumberNotFound"); } }
        public static string Erp_DraftNotFound { get { return GetValue("Erp_DraftNotFound"); } }
        public static string Payment_MethodNotConfigured { get { return GetValue("Payment_MethodNotConfigured"); } }
        public static string Afip_CannotDetermineInvoiceType { get { return GetValue("Afip_CannotDetermineInvoiceType"); } }
        public static string WhatsApp_PhoneRequired { get { return GetValue("WhatsApp_PhoneRequired"); } }
        public static string WhatsApp_InvalidInternationalPhoneFormat { get { return GetValue("WhatsApp_InvalidInternationalPhoneFormat"); } }
        public static string Crm_LeadNotFound { get { return GetValue("Crm_LeadNotFound"); } }
        public static string Crm_NoPermissionLeadEdit { get { return GetValue("Crm_NoPermissionLeadEdit"); } }
        public static string Crm_NoPermissionLeadRead { get { return GetValue("Crm_NoPermissionLeadRead"); } }
        public static string Crm_NoPermissionLeadAccess { get { return GetValue("Crm_NoPermissionLeadAccess"); } }
        public static string Crm_OpportunityNotFound { get { return GetValue("Crm_OpportunityNotFound"); } }
        public static string Crm_NoPermissionOpportunityRead { get { return GetValue("Crm_NoPermissionOpportunityRead"); } }
        public static string Crm_WorkOrderNotFound { get { return GetValue("Crm_WorkOrderNotFound"); } }
        public static string Crm_SaleNotFound { get { return GetValue("Crm_SaleNotFound"); } }
        public static string Crm_DealNotFound { get { return GetValue("Crm_DealNotFound"); } }
        public static string Crm_TaskNotFound { get { return GetValue("Crm_TaskNotFound"); } }
        public static string Crm_TagNotFound { get { return GetValue("Crm_TagNotFound"); } }
        public static string Community_ProfileNotFound { get { return GetValue("Community_ProfileNotFound"); } }
        public static string Community_JobOfferNotFound { get { return GetValue("Community_JobOfferNotFound"); } }
        public static string Community_RequestNotFound { get { return GetValue("Community_RequestNotFound"); } }
        public static string Community_PurchasePoolNotFound { get { return GetValue("Community_PurchasePoolNotFound"); } }
        public static string Community_PostNotFound { get { return GetValue("Community_PostNotFound"); } }
        public static string Community_SysAdminLogsDenied { get { return GetValue("Community_SysAdminLogsDenied"); } }
        public static string Community_SsoLinkError { get { return GetValue("Community_SsoLinkError"); } }
        public static string Community_SsoAccessDenied { get { return GetValue("Community_SsoAccessDenied"); } }
        public static string Admin_ScheduledReportNotFound { get { return GetValue("Admin_ScheduledReportNotFound"); } }
        public static string Sentinel_CameraNotFound { get { return GetValue("Sentinel_CameraNotFound"); } }

        public static string Ui_PdfGenerated { get { return GetValue("Ui_PdfGenerated"); } }
        public static string Ui_ExportPdfError { get { return GetValue("Ui_ExportPdfError"); } }
        public static string Ui_GeneratingPdf { get { return GetValue("Ui_GeneratingPdf"); } }
        public static string Ui_PdfNoDataReceived { get { return GetValue("Ui_PdfNoDataReceived"); } }
        public static string Ui_PdfGenerateError { get { return GetValue("Ui_PdfGenerateError"); } }
        public static string Ui_InitializeError { get { return GetValue("Ui_InitializeError"); } }
        public static string Ui_SaveError { get { return GetValue("Ui_SaveError"); } }
        public static string Ui_LoadCatalogsError { get { return GetValue("Ui_LoadCatalogsError"); } }
        public static string Ui_CriticalError { get { return GetValue("Ui_CriticalError"); } }
        public static string Ui_LoadPermissionsError { get { return GetValue("Ui_LoadPermissionsError"); } }
        public static string Ui_LoginSuccess { get { return GetValue("Ui_LoginSuccess"); } }
        public static string Ui_LoadStatsError { get { return GetValue("Ui_LoadStatsError"); } }
        public static string Ui_SessionEstablishFailed { get { return GetValue("Ui_SessionEstablishFailed"); } }
        public static string Ui_ExcelGenerated { get { return GetValue("Ui_ExcelGenerated"); } }
        public static string Ui_ProfilePhotoUploadSuccess { get { return GetValue("Ui_ProfilePhotoUploadSuccess"); } }
        public static string Ui_ClipboardAccessFailed { get { return GetValue("Ui_ClipboardAccessFailed"); } }
        public static string Ui_ProcessImageError { get { return GetValue("Ui_ProcessImageError"); } }
        public static string Ui_ExportExcelError { get { return GetValue("Ui_ExportExcelError"); } }
        public static string Ui_ProfilePhotoUploadError { get { return GetValue("Ui_ProfilePhotoUploadError"); } }
        public static string Ui_ClipboardNoContent { get { return GetValue("Ui_ClipboardNoContent"); } }
        public static string Ui_PdfDownloaded { get { return GetValue("Ui_PdfDownloaded"); } }
        public static string Ui_UnlockError { get { return GetValue("Ui_UnlockError"); } }
        public static string Ui_SaveProfileError { get { return GetValue("Ui_SaveProfileError"); } }
        public static string Ui_PdfGenerationFailed { get { return GetValue("Ui_PdfGenerationFailed"); } }
        public static string Ui_SessionUnlocked { get { return GetValue("Ui_SessionUnlocked"); } }
        public static string Ui_LeadMissingPhone { get { return GetValue("Ui_LeadMissingPhone"); } }
        public static string Ui_NoLeadsSelected { get { return GetValue("Ui_NoLeadsSelected"); } }
        public static string Ui_ProcessError { get { return GetValue("Ui_ProcessError"); } }
        public static string Ui_UploadError { get { return GetValue("Ui_UploadError"); } }
        public static string Ui_LoadProfileError { get { return GetValue("Ui_LoadProfileError"); } }
        public static string Ui_GeneratingInvoicePdf { get { return GetValue("Ui_GeneratingInvoicePdf"); } }
        public static string Ui_LoadUserInfoError { get { return GetValue("Ui_LoadUserInfoError"); } }
        public static string Ui_UserDeletedSuccess { get { return GetValue("Ui_UserDeletedSuccess"); } }
        public static string Ui_UnitProductIntegerQuantityOnly { get { return GetValue("Ui_UnitProductIntegerQuantityOnly"); } }
        public static string Ui_PdfOpened { get { return GetValue("Ui_PdfOpened"); } }
        public static string Ui_PhotoDeletedSuccess { get { return GetValue("Ui_PhotoDeletedSuccess"); } }
        public static string Ui_MustAddAtLeastOneProduct { get { return GetValue("Ui_MustAddAtLeastOneProduct"); } }
        public static string Ui_TwoFactorEnabledSuccess { get { return GetValue("Ui_TwoFactorEnabledSuccess"); } }
        public static string Ui_PriceMustBePositive { get { return GetValue("Ui_PriceMustBePositive"); } }
        public static string Ui_SessionExpired { get { return GetValue("Ui_SessionExpired"); } }
        public static string Ui_CoverUpdated { get { return GetValue("Ui_CoverUpdated"); } }
        public static string Ui_AddedToCart { get { return GetValue("Ui_AddedToCart"); } }
        public static string Ui_DeletePhotoError { get { return GetValue("Ui_DeletePhotoError"); } }
        public static string Ui_SessionClosedFromAnotherTab { get { return GetValue("Ui_SessionClosedFromAnotherTab"); } }
        public static string Ui_RemovedFromFavorites { get { return GetValue("Ui_RemovedFromFavorites"); } }
        public static string Ui_SignInToSaveFavorites { get { return GetValue("Ui_SignInToSaveFavorites"); } }
        public static string Ui_LogoutSuccess { get { return GetValue("Ui_LogoutSuccess"); } }
        public static string Ui_LoadImageError { get { return GetValue("Ui_LoadImageError"); } }
        public static string Ui_TwoFactorDisabledSuccess { get { return GetValue("Ui_TwoFactorDisabledSuccess"); } }
        public static string Ui_RoleDeletedSuccess { get { return GetValue("Ui_RoleDeletedSuccess"); } }
        public static string Ui_SaveProjectError { get { return GetValue("Ui_SaveProjectError"); } }
        public static string Ui_QuantityMustBePositive { get { return GetValue("Ui_QuantityMustBePositive"); } }
        public static string Ui_NamedFileMaxSize5MbExceeded { get { return GetValue("Ui_NamedFileMaxSize5MbExceeded"); } }
        public static string Ui_ProcessFileError { get { return GetValue("Ui_ProcessFileError"); } }
        public static string Ui_RoleClonedSuccess { get { return GetValue("Ui_RoleClonedSuccess"); } }
        public static string Auth_DeviceUnauthorizedOrInvalidLicense { get { return GetValue("Auth_DeviceUnauthorizedOrInvalidLicense"); } }
        public static string Ui_ActionError { get { return GetValue("Ui_ActionError"); } }
        public static string Ui_NothingToExport { get { return GetValue("Ui_NothingToExport"); } }
        public static string Ui_ExcelGenerateError { get { return GetValue("Ui_ExcelGenerateError"); } }
        public static string Ui_PasswordResetSuccess { get { return GetValue("Ui_PasswordResetSuccess"); } }
        public static string Ui_PasswordChangedSuccess { get { return GetValue("Ui_PasswordChangedSuccess"); } }
        public static string Ui_CurrentPasswordRequiredForSecurity { get { return GetValue("Ui_CurrentPasswordRequiredForSecurity"); } }
        public static string Ui_MustSelectCustomer { get { return GetValue("Ui_MustSelectCustomer"); } }
        public static string Ui_DownloadCompletedSuccess { get { return GetValue("Ui_DownloadCompletedSuccess"); } }
        public static string Ui_FileMaxSize5MbExceeded { get { return GetValue("Ui_FileMaxSize5MbExceeded"); } }
        public static string Ui_ResetLinkInvalidOrIncomplete { get { return GetValue("Ui_ResetLinkInvalidOrIncomplete"); } }
        public static string Ui_NotificationPermissionBlocked { get { return GetValue("Ui_NotificationPermissionBlocked"); } }
        public static string Ui_ArcaConnectionTestFailed { get { return GetValue("Ui_ArcaConnectionTestFailed"); } }
        public static string Ui_PhotoPreviewConfirmSave { get { return GetValue("Ui_PhotoPreviewConfirmSave"); } }
        public static string Ui_SignInToCheckout { get { return GetValue("Ui_SignInToCheckout"); } }
        public static string Ui_RecoveryInstructionsSent { get { return GetValue("Ui_RecoveryInstructionsSent"); } }
        public static string Ui_IntegrationDeletedSuccess { get { return GetValue("Ui_IntegrationDeletedSuccess"); } }
        public static string Ui_IntegrationSavedSuccess { get { return GetValue("Ui_IntegrationSavedSuccess"); } }
        public static string Ui_PasswordConfirmationMismatch { get { return GetValue("Ui_PasswordConfirmationMismatch"); } }
        public static string Ui_NoAuthenticatedUser { get { return GetValue("Ui_NoAuthenticatedUser"); } }
        public static string Ui_BrowserNotificationCommFailed { get { return GetValue("Ui_BrowserNotificationCommFailed"); } }
        public static string Ui_InvoicePdfGenerationFailed { get { return GetValue("Ui_InvoicePdfGenerationFailed"); } }
        public static string Ui_ProfileUpdatedSuccess { get { return GetValue("Ui_ProfileUpdatedSuccess"); } }
        public static string Ui_PleaseEnterVerificationCode { get { return GetValue("Ui_PleaseEnterVerificationCode"); } }
        public static string Ui_PleaseEnterPassword { get { return GetValue("Ui_PleaseEnterPassword"); } }
        public static string Ui_AddedToFavorites { get { return GetValue("Ui_AddedToFavorites"); } }
        public static string Ui_LeadDeletedSuccess { get { return GetValue("Ui_LeadDeletedSuccess"); } }
        public static string Ui_RedirectingToMercadoPago { get { return GetValue("Ui_RedirectingToMercadoPago"); } }
        public static string Ui_RoleSavedSuccess { get { return GetValue("Ui_RoleSavedSuccess"); } }
        public static string Ui_RoleSavedPermissionsError { get { return GetValue("Ui_RoleSavedPermissionsError"); } }
        public static string Ui_SessionRevokedSuccess { get { return GetValue("Ui_SessionRevokedSuccess"); } }
        public static string Ui_AllOtherSessionsRevokedSuccess { get { return GetValue("Ui_AllOtherSessionsRevokedSuccess"); } }
        public static string Ui_AllNotificationsMarkedRead { get { return GetValue("Ui_AllNotificationsMarkedRead"); } }
        public static string Ui_AllPasswordFieldsRequired { get { return GetValue("Ui_AllPasswordFieldsRequired"); } }
        public static string Ui_BrowserWebPushNotSupported { get { return GetValue("Ui_BrowserWebPushNotSupported"); } }
        public static string Ui_SaleDeletedSuccess { get { return GetValue("Ui_SaleDeletedSuccess"); } }

        public static string Dialog_BtnConfirm { get { return GetValue("Dialog_BtnConfirm"); } }
        public static string Dialog_BtnCancel { get { return GetValue("Dialog_BtnCancel"); } }
        public static string Dialog_BtnDelete { get { return GetValue("Dialog_BtnDelete"); } }
        public static string Dialog_BtnConfirmDelete { get { return GetValue("Dialog_BtnConfirmDelete"); } }
        public static string Dialog_BtnClose { get { return GetValue("Dialog_BtnClose"); } }
        public static string Dialog_BtnDeactivate { get { return GetValue("Dialog_BtnDeactivate"); } }
        public static string Dialog_BtnRevoke { get { return GetValue("Dialog_BtnRevoke"); } }
        public static string Dialog_BtnAccept { get { return GetValue("Dialog_BtnAccept"); } }
        public static string Dialog_BtnVoid { get { return GetValue("Dialog_BtnVoid"); } }
        public static string Dialog_BtnCloseAll { get { return GetValue("Dialog_BtnCloseAll"); } }
        public static string Dialog_BtnConfirmSwitch { get { return GetValue("Dialog_BtnConfirmSwitch"); } }
        public static string Dialog_BtnCloseOtherSessionAndLogin { get { return GetValue("Dialog_BtnCloseOtherSessionAndLogin"); } }
        public static string Dialog_BtnApplyAll { get { return GetValue("Dialog_BtnApplyAll"); } }
        public static string Dialog_ConfirmTitle { get { return GetValue("Dialog_ConfirmTitle"); } }
        public static string Dialog_ConfirmDeleteTitle { get { return GetValue("Dialog_ConfirmDeleteTitle"); } }
        public static string Dialog_ConfirmActionTitle { get { return GetValue("Dialog_ConfirmActionTitle"); } }
        public static string Dialog_ConfirmVoidTitle { get { return GetValue("Dialog_ConfirmVoidTitle"); } }
        public static string Dialog_RevokeSessionTitle { get { return GetValue("Dialog_RevokeSessionTitle"); } }
        public static string Dialog_CloseOtherSessionsTitle { get { return GetValue("Dialog_CloseOtherSessionsTitle"); } }
        public static string Dialog_ActiveSessionDetectedTitle { get { return GetValue("Dialog_ActiveSessionDetectedTitle"); } }
        public static string Dialog_DeleteIntegrationTitle { get { return GetValue("Dialog_DeleteIntegrationTitle"); } }
        public static string Dialog_DeletePublicationTitle { get { return GetValue("Dialog_DeletePublicationTitle"); } }
        public static string Dialog_DeleteRoleTitle { get { return GetValue("Dialog_DeleteRoleTitle"); } }
        public static string Dialog_DeleteUserTitle { get { return GetValue("Dialog_DeleteUserTitle"); } }
        public static string Dialog_DeleteCameraTitle { get { return GetValue("Dialog_DeleteCameraTitle"); } }
        public static string Dialog_DeleteScheduleTitle { get { return GetValue("Dialog_DeleteScheduleTitle"); } }
        public static string Dialog_DeactivateDeviceTitle { get { return GetValue("Dialog_DeactivateDeviceTitle"); } }
        public static string Dialog_SwitchTenantTitle { get { return GetValue("Dialog_SwitchTenantTitle"); } }
        public static string Dialog_AppUpdatedTitle { get { return GetValue("Dialog_AppUpdatedTitle"); } }
        public static string Dialog_ConfirmDefaultQuestion { get { return GetValue("Dialog_ConfirmDefaultQuestion"); } }
        public static string Dialog_ActionCannotBeUndone { get { return GetValue("Dialog_ActionCannotBeUndone"); } }
        public static string Dialog_ConfirmDeleteNamed { get { return GetValue("Dialog_ConfirmDeleteNamed"); } }
        public static string Dialog_ConfirmRevokeSession { get { return GetValue("Dialog_ConfirmRevokeSession"); } }
        public static string Dialog_ConfirmDeactivateDevice { get { return GetValue("Dialog_ConfirmDeactivateDevice"); } }
        public static string Dialog_ConfirmCloseOtherSessions { get { return GetValue("Dialog_ConfirmCloseOtherSessions"); } }

        public static string Validation_FieldRequired { get { return GetValue("Validation_FieldRequired"); } }
        public static string Validation_FieldRequiredFem { get { return GetValue("Validation_FieldRequiredFem"); } }
        public static string Validation_GenericRequired { get { return GetValue("Validation_GenericRequired"); } }
        public static string Validation_NameRequired { get { return GetValue("Validation_NameRequired"); } }
        public static string Validation_IdRequired { get { return GetValue("Validation_IdRequired"); } }
        public static string Validation_AbbreviationRequired { get { return GetValue("Validation_AbbreviationRequired"); } }
        public static string Validation_PasswordRequired { get { return GetValue("Validation_PasswordRequired"); } }
        public static string Validation_CurrentPasswordRequired { get { return GetValue("Validation_CurrentPasswordRequired"); } }
        public static string Validation_NewPasswordRequired { get { return GetValue("Validation_NewPasswordRequired"); } }
        public static string Validation_ConfirmNewPasswordRequired { get { return GetValue("Validation_ConfirmNewPasswordRequired"); } }
        public static string Validation_EmailRequired { get { return GetValue("Validation_EmailRequired"); } }
        public static string Validation_EmailInvalid { get { return GetValue("Validation_EmailInvalid"); } }
        public static string Validation_EmailOrCuitRequired { get { return GetValue("Validation_EmailOrCuitRequired"); } }
        public static string Validation_UsernameRequired { get { return GetValue("Validation_UsernameRequired"); } }
        public static string Validation_LastNameRequired { get { return GetValue("Validation_LastNameRequired"); } }
        public static string Validation_SixDigitCodeRequired { get { return GetValue("Validation_SixDigitCodeRequired"); } }
        public static string Validation_VerificationCodeRequired { get { return GetValue("Validation_VerificationCodeRequired"); } }
        public static string Validation_VerificationCodeOrTokenRequired { get { return GetValue("Validation_VerificationCodeOrTokenRequired"); } }
        public static string Validation_TitleRequired { get { return GetValue("Validation_TitleRequired"); } }
        public static string Validation_DescriptionRequired { get { return GetValue("Validation_DescriptionRequired"); } }
        public static string Validation_CodeRequired { get { return GetValue("Validation_CodeRequired"); } }
        public static string Validation_CuitRequired { get { return GetValue("Validation_CuitRequired"); } }
        public static string Validation_ProvinceRequired { get { return GetValue("Validation_ProvinceRequired"); } }
        public static string Validation_CityRequired { get { return GetValue("Validation_CityRequired"); } }
        public static string Validation_AddressRequired { get { return GetValue("Validation_AddressRequired"); } }
        public static string Validation_PhoneRequired { get { return GetValue("Validation_PhoneRequired"); } }
        public static string Validation_PriceRequired { get { return GetValue("Validation_PriceRequired"); } }
        public static string Validation_PriceMustBePositive { get { return GetValue("Validation_PriceMustBePositive"); } }
        public static string Validation_ChargeAmountMustBePositive { get { return GetValue("Validation_ChargeAmountMustBePositive"); } }
        public static string Validation_ProductionQuantityMustBePositive { get { return GetValue("Validation_ProductionQuantityMustBePositive"); } }
        public static string Validation_DateRequired { get { return GetValue("Validation_DateRequired"); } }
        public static string Validation_ProductRequired { get { return GetValue("Validation_ProductRequired"); } }
        public static string Validation_ProviderRequired { get { return GetValue("Validation_ProviderRequired"); } }
        public static string Validation_CustomerRequired { get { return GetValue("Validation_CustomerRequired"); } }
        public static string Validation_ColorRequired { get { return GetValue("Validation_ColorRequired"); } }
        public static string Validation_WorkspaceRequired { get { return GetValue("Validation_WorkspaceRequired"); } }
        public static string Validation_WorkspaceSlugRequired { get { return GetValue("Validation_WorkspaceSlugRequired"); } }
        public static string Validation_ProjectNameRequired { get { return GetValue("Validation_ProjectNameRequired"); } }
        public static string Validation_SlugRequired { get { return GetValue("Validation_SlugRequired"); } }
        public static string Validation_StatusRequired { get { return GetValue("Validation_StatusRequired"); } }
        public static string Validation_BaseUrlRequired { get { return GetValue("Validation_BaseUrlRequired"); } }
        public static string Validation_AccessTokenOrApiKeyRequired { get { return GetValue("Validation_AccessTokenOrApiKeyRequired"); } }
        public static string Validation_DescriptiveNameRequired { get { return GetValue("Validation_DescriptiveNameRequired"); } }
        public static string Validation_PurposeRequired { get { return GetValue("Validation_PurposeRequired"); } }
        public static string Validation_SmtpServerRequired { get { return GetValue("Validation_SmtpServerRequired"); } }
        public static string Validation_PasswordOrApiKeyRequired { get { return GetValue("Validation_PasswordOrApiKeyRequired"); } }
        public static string Validation_SenderEmailRequired { get { return GetValue("Validation_SenderEmailRequired"); } }
        public static string Validation_SenderNameRequired { get { return GetValue("Validation_SenderNameRequired"); } }
        public static string Validation_TerminalDeviceIdRequired { get { return GetValue("Validation_TerminalDeviceIdRequired"); } }
        public static string Validation_DeviceIdRequired { get { return GetValue("Validation_DeviceIdRequired"); } }
        public static string Validation_OperatingModeRequired { get { return GetValue("Validation_OperatingModeRequired"); } }
        public static string Validation_ExternalRefRequired { get { return GetValue("Validation_ExternalRefRequired"); } }
        public static string Validation_OrderIdRequired { get { return GetValue("Validation_OrderIdRequired"); } }
        public static string Validation_BannerImageUrlRequired { get { return GetValue("Validation_BannerImageUrlRequired"); } }
        public static string Validation_SubjectRequired { get { return GetValue("Validation_SubjectRequired"); } }
        public static string Validation_AreaOfInterestRequired { get { return GetValue("Validation_AreaOfInterestRequired"); } }
        public static string Validation_MessageRequired { get { return GetValue("Validation_MessageRequired"); } }
        public static string Validation_TenantIdRequired { get { return GetValue("Validation_TenantIdRequired"); } }
        public static string Validation_PlanIdRequired { get { return GetValue("Validation_PlanIdRequired"); } }
        public static string Validation_AppCodeRequired { get { return GetValue("Validation_AppCodeRequired"); } }
        public static string Validation_BillingCycleRequired { get { return GetValue("Validation_BillingCycleRequired"); } }
        public static string Validation_PayerEmailRequired { get { return GetValue("Validation_PayerEmailRequired"); } }
        public static string Validation_AcceptTermsRequired { get { return GetValue("Validation_AcceptTermsRequired"); } }
        public static string Validation_AcceptContractTermsRequired { get { return GetValue("Validation_AcceptContractTermsRequired"); } }
        public static string Validation_CompanyNameRequired { get { return GetValue("Validation_CompanyNameRequired"); } }
        public static string Validation_SubdomainSlugRequired { get { return GetValue("Validation_SubdomainSlugRequired"); } }
        public static string Validation_AdminOwnerNameRequired { get { return GetValue("Validation_AdminOwnerNameRequired"); } }
        public static string Validation_AccessEmailRequired { get { return GetValue("Validation_AccessEmailRequired"); } }
        public static string Validation_SubscriptionPlanRequired { get { return GetValue("Validation_SubscriptionPlanRequired"); } }
        public static string Validation_GatewayNameRequired { get { return GetValue("Validation_GatewayNameRequired"); } }
        public static string Validation_GatewayEnvironmentRequired { get { return GetValue("Validation_GatewayEnvironmentRequired"); } }
        public static string Validation_PrivateAccessTokenRequired { get { return GetValue("Validation_PrivateAccessTokenRequired"); } }
        public static string Validation_ContractVersionRequired { get { return GetValue("Validation_ContractVersionRequired"); } }
        public static string Validation_ContractTitleRequired { get { return GetValue("Validation_ContractTitleRequired"); } }
        public static string Validation_ContractHtmlContentRequired { get { return GetValue("Validation_ContractHtmlContentRequired"); } }
        public static string Validation_AcceptedTermsVersionRequired { get { return GetValue("Validation_AcceptedTermsVersionRequired"); } }
        public static string Validation_ContractFullTextRequired { get { return GetValue("Validation_ContractFullTextRequired"); } }
        public static string Validation_TermsVersionRequired { get { return GetValue("Validation_TermsVersionRequired"); } }
        public static string Validation_ContractContentRequired { get { return GetValue("Validation_ContractContentRequired"); } }
        public static string Validation_RecipientRequired { get { return GetValue("Validation_RecipientRequired"); } }
        public static string Validation_TokenRequired { get { return GetValue("Validation_TokenRequired"); } }
        public static string Validation_IvaConditionRequired { get { return GetValue("Validation_IvaConditionRequired"); } }
        public static string Validation_LossReasonRequired { get { return GetValue("Validation_LossReasonRequired"); } }
        public static string Validation_MerchantIdRequired { get { return GetValue("Validation_MerchantIdRequired"); } }
        public static string Validation_ReportNameRequired { get { return GetValue("Validation_ReportNameRequired"); } }
        public static string Validation_PasswordMinLength { get { return GetValue("Validation_PasswordMinLength"); } }
        public static string Validation_NewPasswordMinLength { get { return GetValue("Validation_NewPasswordMinLength"); } }
        public static string Validation_MessageMinLength { get { return GetValue("Validation_MessageMinLength"); } }
        public static string Validation_NameMaxLength { get { return GetValue("Validation_NameMaxLength"); } }
        public static string Validation_ProviderMaxLength { get { return GetValue("Validation_ProviderMaxLength"); } }
        public static string Validation_UrlMaxLength { get { return GetValue("Validation_UrlMaxLength"); } }
        public static string Validation_MerchantIdMaxLength { get { return GetValue("Validation_MerchantIdMaxLength"); } }
        public static string Validation_NameTooLong { get { return GetValue("Validation_NameTooLong"); } }
        public static string Validation_PhoneTooLong { get { return GetValue("Validation_PhoneTooLong"); } }
        public static string Validation_SubjectTooLong { get { return GetValue("Validation_SubjectTooLong"); } }
        public static string Tenant_AdminSchemaContextRequired { get { return GetValue("Tenant_AdminSchemaContextRequired"); } }
        public static string User_SystemsModifyDenied { get { return GetValue("User_SystemsModifyDenied"); } }
        public static string User_HostAdminModifyDenied { get { return GetValue("User_HostAdminModifyDenied"); } }
        public static string User_SuperAdminPasswordResetDenied { get { return GetValue("User_SuperAdminPasswordResetDenied"); } }
        public static string User_SystemsGrantDenied { get { return GetValue("User_SystemsGrantDenied"); } }
        public static string User_HostAdminGrantDenied { get { return GetValue("User_HostAdminGrantDenied"); } }
        public static string User_SuperAdminGrantDenied { get { return GetValue("User_SuperAdminGrantDenied"); } }
        public static string User_RolePermissionRequired { get { return GetValue("User_RolePermissionRequired"); } }
        public static string Role_SuperUserCreateDenied { get { return GetValue("Role_SuperUserCreateDenied"); } }
        public static string Role_SuperUserModifyDenied { get { return GetValue("Role_SuperUserModifyDenied"); } }
        public static string Role_SuperUserDeleteDenied { get { return GetValue("Role_SuperUserDeleteDenied"); } }
        public static string Role_PermissionUnlicensed { get { return GetValue("Role_PermissionUnlicensed"); } }
        public static string Role_PermissionGrantDenied { get { return GetValue("Role_PermissionGrantDenied"); } }
        public static string Role_ContainsUnlicensedPermission { get { return GetValue("Role_ContainsUnlicensedPermission"); } }
        public static string Role_ContainsUnauthorizedPermission { get { return GetValue("Role_ContainsUnauthorizedPermission"); } }
        public static string Role_InactiveOrMissingSelection { get { return GetValue("Role_InactiveOrMissingSelection"); } }
        public static string Role_SuperUserOrInfraAssignDenied { get { return GetValue("Role_SuperUserOrInfraAssignDenied"); } }
        public static string Role_NamedUnlicensedPermission { get { return GetValue("Role_NamedUnlicensedPermission"); } }
        public static string Role_NamedUnauthorizedPermission { get { return GetValue("Role_NamedUnauthorizedPermission"); } }
        public static string Sync_TableNotAllowed { get { return GetValue("Sync_TableNotAllowed"); } }
        public static string Sync_TableNotInErpModel { get { return GetValue("Sync_TableNotInErpModel"); } }
        public static string Sync_TableMissingPrimaryKeyId { get { return GetValue("Sync_TableMissingPrimaryKeyId"); } }
        public static string Email_SmtpCredentialsDecryptFailed { get { return GetValue("Email_SmtpCredentialsDecryptFailed"); } }
        public static string Erp_ActiveCashPaymentWayNotFound { get { return GetValue("Erp_ActiveCashPaymentWayNotFound"); } }
        public static string Backup_TenantContextOrPlatformRequired { get { return GetValue("Backup_TenantContextOrPlatformRequired"); } }
        public static string Backup_InternalPathNotGenerated { get { return GetValue("Backup_InternalPathNotGenerated"); } }
        public static string Backup_EmptyFileReturned { get { return GetValue("Backup_EmptyFileReturned"); } }
        public static string Backup_TenantIdRequiredForDirectory { get { return GetValue("Backup_TenantIdRequiredForDirectory"); } }
        public static string Backup_InvalidTarFilename { get { return GetValue("Backup_InvalidTarFilename"); } }
        public static string Backup_PathOutsideAuthorizedDirectory { get { return GetValue("Backup_PathOutsideAuthorizedDirectory"); } }
        public static string Backup_TenantIdRequiredForCmBackup { get { return GetValue("Backup_TenantIdRequiredForCmBackup"); } }
        public static string Backup_InvalidCmSchemaIdentifier { get { return GetValue("Backup_InvalidCmSchemaIdentifier"); } }
        public static string Backup_CreateDirectoryFailed { get { return GetValue("Backup_CreateDirectoryFailed"); } }
        public static string Backup_PostgresConnectionFailed { get { return GetValue("Backup_PostgresConnectionFailed"); } }
        public static string Backup_FileNotCreated { get { return GetValue("Backup_FileNotCreated"); } }
        public static string Backup_CloudUploadFailed { get { return GetValue("Backup_CloudUploadFailed"); } }
        public static string Backup_ProcessFailed { get { return GetValue("Backup_ProcessFailed"); } }
        public static string Backup_PlatformOperatorRequiredForRestore { get { return GetValue("Backup_PlatformOperatorRequiredForRestore"); } }
        public static string Backup_SharedDatabaseDropNotAllowed { get { return GetValue("Backup_SharedDatabaseDropNotAllowed"); } }
        public static string Backup_TenantIdRequiredForRestore { get { return GetValue("Backup_TenantIdRequiredForRestore"); } }
        public static string Backup_CloudDownloadFailed { get { return GetValue("Backup_CloudDownloadFailed"); } }
        public static string Backup_FileDoesNotExist { get { return GetValue("Backup_FileDoesNotExist"); } }
        public static string Backup_InvalidOrEmptyFile { get { return GetValue("Backup_InvalidOrEmptyFile"); } }
        public static string Backup_TargetDatabaseNotFound { get { return GetValue("Backup_TargetDatabaseNotFound"); } }
        public static string Backup_RestoreFailed { get { return GetValue("Backup_RestoreFailed"); } }
        public static string Backup_ConnectionStringNotFound { get { return GetValue("Backup_ConnectionStringNotFound"); } }
        public static string Backup_DatabaseNotSpecified { get { return GetValue("Backup_DatabaseNotSpecified"); } }
        public static string Backup_UserNotSpecified { get { return GetValue("Backup_UserNotSpecified"); } }
        public static string Backup_PasswordNotSpecified { get { return GetValue("Backup_PasswordNotSpecified"); } }
        public static string Backup_ProcessTimeout { get { return GetValue("Backup_ProcessTimeout"); } }
        public static string Backup_CommandExecutionFailed { get { return GetValue("Backup_CommandExecutionFailed"); } }
        public static string Tenant_InvalidAiBaseUrl { get { return GetValue("Tenant_InvalidAiBaseUrl"); } }
        public static string Erp_NoPermissionDraftsRead { get { return GetValue("Erp_NoPermissionDraftsRead"); } }
        public static string Erp_NoPermissionDraftDelete { get { return GetValue("Erp_NoPermissionDraftDelete"); } }
        public static string Erp_InvalidOrInactiveStoreClient { get { return GetValue("Erp_InvalidOrInactiveStoreClient"); } }
        public static string Backup_TenantIdRequiredForSentinelBackup { get { return GetValue("Backup_TenantIdRequiredForSentinelBackup"); } }
        public static string Backup_InvalidSentinelSchemaIdentifier { get { return GetValue("Backup_InvalidSentinelSchemaIdentifier"); } }
        public static string Backup_DirectoryAccessDenied { get { return GetValue("Backup_DirectoryAccessDenied"); } }
        public static string Backup_CreateDirectoryGenericFailed { get { return GetValue("Backup_CreateDirectoryGenericFailed"); } }
        public static string Backup_HttpGenerateError { get { return GetValue("Backup_HttpGenerateError"); } }
        public static string Backup_HttpCreateError { get { return GetValue("Backup_HttpCreateError"); } }
        public static string Backup_HttpRestoreError { get { return GetValue("Backup_HttpRestoreError"); } }
        public static string Auth_InvalidApiKey { get { return GetValue("Auth_InvalidApiKey"); } }
        public static string Auth_ApiKeyOrPlatformPrivilegeRequired { get { return GetValue("Auth_ApiKeyOrPlatformPrivilegeRequired"); } }
        public static string Auth_ApiKeyHeaderRequired { get { return GetValue("Auth_ApiKeyHeaderRequired"); } }
        public static string File_AccessDenied { get { return GetValue("File_AccessDenied"); } }
        public static string Role_NameAlreadyExists { get { return GetValue("Role_NameAlreadyExists"); } }
        public static string Dialog_BtnActivate { get { return GetValue("Dialog_BtnActivate"); } }
        public static string Dialog_ActivateUserTitle { get { return GetValue("Dialog_ActivateUserTitle"); } }
        public static string Dialog_DeactivateUserTitle { get { return GetValue("Dialog_DeactivateUserTitle"); } }
        public static string Dialog_ConfirmActivateUser { get { return GetValue("Dialog_ConfirmActivateUser"); } }
        public static string Dialog_ConfirmDeactivateUser { get { return GetValue("Dialog_ConfirmDeactivateUser"); } }
        public static string Dialog_ConfirmRevokeRemoteSessionsCount { get { return GetValue("Dialog_ConfirmRevokeRemoteSessionsCount"); } }
        public static string Dialog_ConfirmDeleteUser { get { return GetValue("Dialog_ConfirmDeleteUser"); } }
        public static string Dialog_ConfirmDeleteCustomRole { get { return GetValue("Dialog_ConfirmDeleteCustomRole"); } }
        public static string Ui_TempPasswordMinLength { get { return GetValue("Ui_TempPasswordMinLength"); } }
        public static string Ui_CurrentPasswordAndTotpRequired { get { return GetValue("Ui_CurrentPasswordAndTotpRequired"); } }
        public static string Ui_RevokeSessionError { get { return GetValue("Ui_RevokeSessionError"); } }
        public static string Ui_DeviceDeactivatedSuccess { get { return GetValue("Ui_DeviceDeactivatedSuccess"); } }
        public static string Ui_DeviceDeactivateError { get { return GetValue("Ui_DeviceDeactivateError"); } }
        public static string Ui_CoverAppliedSuccess { get { return GetValue("Ui_CoverAppliedSuccess"); } }
        public static string Ui_UserSavedSuccess { get { return GetValue("Ui_UserSavedSuccess"); } }
        public static string Ui_UserUpdatedNamedSuccess { get { return GetValue("Ui_UserUpdatedNamedSuccess"); } }
        public static string Ui_UserCreatedNamedSuccess { get { return GetValue("Ui_UserCreatedNamedSuccess"); } }
        public static string Ui_UserStatusUpdatedNamed { get { return GetValue("Ui_UserStatusUpdatedNamed"); } }
        public static string Ui_UserDeletedNamedSuccess { get { return GetValue("Ui_UserDeletedNamedSuccess"); } }
        public static string Ui_CannotDeactivateSelf { get { return GetValue("Ui_CannotDeactivateSelf"); } }
        public static string Ui_UserDeactivatedSuccess { get { return GetValue("Ui_UserDeactivatedSuccess"); } }
        public static string Ui_UserActivatedSuccess { get { return GetValue("Ui_UserActivatedSuccess"); } }
        public static string Ui_UserStatusUpdateError { get { return GetValue("Ui_UserStatusUpdateError"); } }
        public static string Ui_PasswordResetNamedSuccess { get { return GetValue("Ui_PasswordResetNamedSuccess"); } }
        public static string Ui_PasswordResetError { get { return GetValue("Ui_PasswordResetError"); } }
        public static string Ui_RoleClonedNamedSuccess { get { return GetValue("Ui_RoleClonedNamedSuccess"); } }
        public static string Ui_RoleCloneError { get { return GetValue("Ui_RoleCloneError"); } }
        public static string Ui_RoleDeletedNamedSuccess { get { return GetValue("Ui_RoleDeletedNamedSuccess"); } }
        public static string Ui_RoleDeleteError { get { return GetValue("Ui_RoleDeleteError"); } }
        public static string Ui_RoleSavedNamedSuccess { get { return GetValue("Ui_RoleSavedNamedSuccess"); } }
        public static string Ui_RoleSaveError { get { return GetValue("Ui_RoleSaveError"); } }
        public static string Ui_LoadUserDetailsError { get { return GetValue("Ui_LoadUserDetailsError"); } }
        public static string Ui_BackupDownloadedSuccess { get { return GetValue("Ui_BackupDownloadedSuccess"); } }
        public static string Ui_BackupDownloadError { get { return GetValue("Ui_BackupDownloadError"); } } 
        public static string Ui_BackupCreatedCloudSuccess { get { return GetValue("Ui_BackupCreatedCloudSuccess"); } }
        public static string Ui_WebSession { get { return GetValue("Ui_WebSession"); } }
        public static string Ui_ThisDevice { get { return GetValue("Ui_ThisDevice"); } }
        public static string Ui_UnknownIp { get { return GetValue("Ui_UnknownIp"); } }
    }
}
