/*
 * Identity document type codes with explicit values that have gaps (24, 30, 80, 86 to 96, 99), so
 * the default value 0 and most other integers name no member.
 */
namespace Syrilix.Shared.AFIP.DTOs
{
    public enum DocTypeCode
    {
        CI_Tierra_del_Fuego = 24,
        Certificado_de_Migración = 30,
        CUIT = 80,
        CUIL = 86,
        CDI = 87,
        Usado_por_Anses_para_Padrón = 88,
        LE = 89,
        LC = 90,
        CI_extranjera = 91,
        En_trámite = 92,
        Acta_nacimiento = 93,
        Pasaporte = 94,
        CI_Bs_As_RNP = 95,
        DNI = 96,
        Sin_Identificar = 99
    }
}
