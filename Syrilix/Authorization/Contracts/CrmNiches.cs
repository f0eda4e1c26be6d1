/*
 * Defines four constant string codes, one per CRM niche: general, auto, software and real estate.
 */
namespace Syrilix.Authorization.Contracts;

public static class CrmNiches
{
    public const string General = "CRM_GEN";
    public const string Auto = "CRM_AUTO";
    public const string Software = "CRM_SOFT";
    public const string RealEstate = "CRM_REAL";
}
