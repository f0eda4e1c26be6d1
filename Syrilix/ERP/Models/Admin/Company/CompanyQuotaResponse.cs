namespace Syrilix.ERP.Models.Admin.Company;

public class CompanyQuotaResponse
{
    /// <summary>Número de empresas activas actualmente registradas (global)</summary>
    public int ActiveCount { get; set; }

    /// <summary>Máximo de empresas permitidas para la licencia actual (0 = ilimitado)</summary>
    public int MaxAllowed { get; set; }

    public bool IsUnlimited => MaxAllowed <= 0;
    /// <summary>
    /// A zero or negative MaxAllowed never reaches the limit. With MaxAllowed 5, ActiveCount 5 or
    /// more counts as reached.
    /// </summary>
    public bool IsLimitReached => MaxAllowed > 0 && ActiveCount >= MaxAllowed;
}
