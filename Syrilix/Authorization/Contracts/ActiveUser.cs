namespace Syrilix.Authorization.Contracts;

using System.Security.Claims;

/// <summary>
/// Representa la identidad del usuario actual y sus privilegios.
/// <para>
/// - <b>SuperAdmin:</b> Acceso total incondicional (Control Maestro).<br/>
/// - <b>Systems:</b> Acceso global para el equipo de desarrollo, facultando la administración de clientes, licencias y el entorno core.<br/>
/// - <b>HostAdmin:</b> Administrador a nivel de Tenant gestionado por el SaaS (superior al Admin del cliente).<br/>
/// - <b>PasswordResetInd:</b> Leído directamente del JWT en cada request. Si es TRUE, el frontend redirige al usuario al diálogo de cambio de contraseña obligatorio.
/// </para>
/// </summary>
public class ActiveUser
{
    /// <summary>
    /// Identificador único del usuario.
    /// </summary>
    public Guid UserId { get; set; }

    /// <summary>
    /// Identificador único del tenant asociado.
    /// </summary>
    public Guid TenantId { get; set; }

    /// <summary>
    /// Identificador (slug) del tenant. Usado para resolver a qué caché redis pertenece la sesión.
    /// </summary>
    public string? TenantSlug { get; set; }

    /// <summary>
    /// Identificador del suplantador (si la sesión está en modo impersonación).
    /// Se maneja estrictamente para pintar banners de advertencia en interfaces (frontend)
    /// o para forzar una salida y proteger clientes de acceder dispositivos como bodegas no compartidas.
    /// </summary>
    public Guid? ImpersonatorUserId { get; set; }

    /// <summary>
    /// Flag de conveniencia para evaluar si un usuario administrador inició sesión a nombre de este.
    /// </summary>
    public bool IsImpersonating => ImpersonatorUserId.HasValue;

    /// <summary>
    /// Dirección IP de conexión. Se sincroniza directamente del JWT para evitar búsquedas de red posteriores.
    /// </summary>
    public string? ClientIp { get; set; }

    /// <summary>
    /// Nombre de pila del usuario.
    /// </summary>
    public string? FirstName { get; set; }

    /// <summary>
    /// Apellido paterno del usuario.
    /// </summary>
    public string? LastName { get; set; }

    /// <summary>
    /// Correo electrónico principal del usuario (utilizado para autenticación).
    /// </summary>
    public string? Email { get; set; }

    /// <summary>
    /// Indica si la cuenta tiene privilegios de Sistemas (administración central).
    /// </summary>
    public bool IsSystems { get; set; }

    /// <summary>
    /// Indica si la cuenta pertenece a un rol de Administración Master (HostAdmin).
    /// </summary>
    public bool IsHostAdmin { get; set; }

    /// <summary>
    /// Alias o nombre legible del rol principal del usuario.
    /// </summary>
    public string? RoleName { get; set; }

    /// <summary>
    /// Indica si es un Administrador Maestro con acceso a todos los recursos.
    /// </summary>
    public bool IsSuperAdmin { get; set; }

    /// <summary>
    /// Esquema de base de datos asociado al tenant del usuario.
    /// </summary>
    public string? SchemaName { get; set; }

    /// <summary>
    /// Indica si el usuario debe cambiar su contraseña en el próximo inicio de sesión.
    /// Si TRUE, el frontend fuerza la apertura del diálogo de cambio de contraseña inmediatamente.
    /// </summary>
    public bool PasswordResetInd { get; set; }

    /// <summary>
    /// Identificador único del hardware de la máquina (Stateless Hardware Fingerprinting).
    /// </summary>
    public string? HardwareId { get; set; }

    /// <summary>
    /// Identificador de la empresa seleccionada en la sesión actual.
    /// </summary>
    public Guid? SelectedCompanyId { get; set; }

    /// <summary>
    /// Identificador de la bodega base del usuario.
    /// </summary>
    public Guid? DefaultWarehouseId { get; set; }

    /// <summary>
    /// Identificador único de la sesión persistida en Redis/DB.
    /// </summary>
    public Guid? SessionId { get; set; }

    /// <summary>
    /// Identificador de multitenancy resuelto dinámicamente por Host/Subdominio.
    /// </summary>
    public Guid? ResolvedTenantOverrideId { get; set; }

    /// <summary>
    /// Método centralizado que evalúa si el usuario tiene cualquier tipo de privilegio alto-nivel.
    /// </summary>
    private bool HasFullPrivilege => IsSuperAdmin || IsSystems || IsHostAdmin;

    /// <summary>
    /// Indica si el usuario actual puede bypassear los filtros de seguridad a nivel de registro.
    /// </summary>
    public bool CanBypassRowSecurity => HasFullPrivilege;

    /// <summary>
    /// Evalúa si el usuario tiene un permiso específico para una opción de menú y un indicador de acceso determinado.
    /// </summary>
    /// <param name="permissionKey">Clave del menú u opción (ej. "ADMIN_USERS", "ADMIN_USERS_ACCESS").</param>
    /// <param name="accessFlag">Indicador de acceso a validar (ej. PermissionFlags.AllowCreate).</param>
    /// <returns>True si tiene el permiso; false en caso contrario.</returns>
    public bool Can(string permissionKey, PermissionFlags accessFlag)
    {
        // Privileged users return true before the dictionary is read, so SuperAdmin, Systems and
        // HostAdmin pass for any key and any flag combination. This holds even when the key is
        // unknown or StringPermissions is empty. A null key also passes here, because the lookup
        // below is never reached.
        if (HasFullPrivilege)
        {
            // LicensedApps, Modules and Roles are not consulted here. Privilege alone grants
            // access.
            return true;
        }

        // The lookup uses the comparer of whatever dictionary is assigned to StringPermissions.
        // The default instance compares case-sensitively, so "ADMIN_USERS" and "admin_users" are
        // different keys. A null key throws ArgumentNullException, but only for users without full
        // privilege.
        if (StringPermissions.TryGetValue(permissionKey, out PermissionFlags flags))
        {
            // Every bit requested in accessFlag must be present in the stored flags. For example,
            // stored AllowRead|AllowEdit passes AllowRead but fails AllowRead|AllowDelete. A zero
            // accessFlag passes for any key that exists in the dictionary.
            return (flags & accessFlag) == accessFlag;
        }

        // Access is denied by default. A key that is missing from StringPermissions is treated as
        // having no flags at all.
        return false;
    }

    /// <summary>
    /// Evalúa si el usuario tiene un permiso específico con un enum de opción y un indicador de acceso determinado.
    /// </summary>
    /// <param name="permissionCode">Enum del menú u opción.</param>
    /// <param name="accessFlag">Indicador de acceso a validar.</param>
    /// <returns>True si tiene el permiso; false en caso contrario.</returns>
    public bool Can(Enum permissionCode, PermissionFlags accessFlag)
    {
        // Enum.ToString gives the member name, so stored keys must match enum names exactly. An
        // undefined value becomes its number as text, and a combined flags value becomes names
        // joined by ", ". Neither is likely to match a key, so the check falls through to deny.
        return Can(permissionCode.ToString(), accessFlag);
    }

    /// <summary>
    /// Atajo para validar acceso de lectura sobre una opción específica.
    /// </summary>
    /// <param name="key">Clave del menú u opción.</param>
    /// <returns>True si puede leer; false en caso contrario.</returns>
    public bool CanRead(string key) => Can(key, PermissionFlags.AllowRead);

    /// <summary>
    /// Atajo para validar acceso de creación sobre una opción específica.
    /// </summary>
    /// <param name="key">Clave del menú u opción.</param>
    /// <returns>True si puede crear; false en caso contrario.</returns>
    public bool CanCreate(string key) => Can(key, PermissionFlags.AllowCreate);

    /// <summary>
    /// Atajo para validar acceso de edición sobre una opción específica.
    /// </summary>
    /// <param name="key">Clave del menú u opción.</param>
    /// <returns>True si puede editar; false en caso contrario.</returns>
    public bool CanEdit(string key) => Can(key, PermissionFlags.AllowEdit);

    /// <summary>
    /// Atajo para validar acceso de eliminación sobre una opción específica.
    /// </summary>
    /// <param name="key">Clave del menú u opción.</param>
    /// <returns>True si puede eliminar; false en caso contrario.</returns>
    public bool CanDelete(string key) => Can(key, PermissionFlags.AllowDelete);

    /// <summary>
    /// Atajo para validar acceso de exportación sobre una opción específica.
    /// </summary>
    /// <param name="key">Clave del menú u opción.</param>
    /// <returns>True si puede exportar; false en caso contrario.</returns>
    public bool CanExport(string key) => Can(key, PermissionFlags.AllowExport);

    /// <summary>
    /// Atajo para validar acceso de lectura sobre una opción específica mediante enum.
    /// </summary>
    /// <param name="code">Enum del menú u opción.</param>
    /// <returns>True si puede leer; false en caso contrario.</returns>
    public bool CanRead(Enum code) => CanRead(code.ToString());

    /// <summary>
    /// Atajo para validar acceso de creación sobre una opción específica mediante enum.
    /// </summary>
    /// <param name="code">Enum del menú u opción.</param>
    /// <returns>True si puede crear; false en caso contrario.</returns>
    public bool CanCreate(Enum code) => CanCreate(code.ToString());

    /// <summary>
    /// Atajo para validar acceso de edición sobre una opción específica mediante enum.
    /// </summary>
    /// <param name="code">Enum del menú u opción.</param>
    /// <returns>True si puede editar; false en caso contrario.</returns>
    public bool CanEdit(Enum code) => CanEdit(code.ToString());

    /// <summary>
    /// Atajo para validar acceso de eliminación sobre una opción específica mediante enum.
    /// </summary>
    /// <param name="code">Enum del menú u opción.</param>
    /// <returns>True si puede eliminar; false en caso contrario.</returns>
    public bool CanDelete(Enum code) => CanDelete(code.ToString());

    /// <summary>
    /// Atajo para validar acceso de exportación sobre una opción específica mediante enum.
    /// </summary>
    /// <param name="code">Enum del menú u opción.</param>
    /// <returns>True si puede exportar; false en caso contrario.</returns>
    public bool CanExport(Enum code) => CanExport(code.ToString());

    /// <summary>
    /// Lista de aplicaciones (Apps) a las que la empresa o tenant actual ha adquirido licencia.
    /// El front-end y API usan esto para decidir qué rutas desbloquear en el sidebar.
    /// </summary>
    public List<string> LicensedApps { get; set; } = [];

    /// <summary>
    /// Opciones y permisos mapeados de forma unificada para consumo del frontend (Diccionario por Query Menus).
    /// </summary>
    public Dictionary<string, PermissionFlags> StringPermissions { get; set; } = [];

    /// <summary>
    /// Lista granular de roles secundarios asignados al usuario.
    /// </summary>
    public List<Guid> Roles { get; set; } = [];

    /// <summary>
    /// Lista de nombres de módulos a los que el usuario tiene acceso.
    /// </summary>
    public List<string> Modules { get; set; } = [];

    /// <summary>
    /// Conjunto de módulos pobladas bajo el organigrama de modules hijos dependientes para crear en tiempo de ejecución el HUD general de Apps.
    /// </summary>
    public ISet<string> ActiveAppModules { get; set; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Nombre de la empresa seleccionada por el usuario. Por defecto es una cadena vacía.
    /// </summary>
    public string CompanyName { get; set; } = string.Empty;

    /// <summary>
    /// Correo electrónico o nombre de usuario de conveniencia. Por defecto es una cadena vacía.
    /// </summary>
    public string UserName { get; set; } = string.Empty;

    /// <summary>
    /// Nombre completo concatenado del usuario. Por defecto es una cadena vacía.
    /// </summary>
    public string FullName { get; set; } = string.Empty;

    /// <summary>
    /// Marca de tiempo de la última sincronización del usuario con Redis/DB. Por defecto es una cadena vacía.
    /// </summary>
    public string LastUpdate { get; set; } = string.Empty;

    // Constructor por defecto
    public ActiveUser() { }
}
