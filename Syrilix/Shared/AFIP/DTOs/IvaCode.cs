/*
 * Tax condition codes numbered 1 to 14 without gaps, so casting any integer in that range yields a
 * named member, while 0 and anything above 14 name none.
 */
namespace Syrilix.Shared.AFIP.DTOs
{
    public enum IvaCode
    {
        IVA_Responsable_Inscripto = 1,
        IVA_Responsable_No_Inscripto = 2,
        IVA_No_Responsable = 3,
        IVA_Sujeto_Exento = 4,
        Consumidor_Final = 5,
        Responsable_Monotributo = 6,
        Sujeto_No_Categorizado = 7,
        Proveedor_Del_Exterior = 8,
        Cliente_Del_Exterior = 9,
        IVA_Liberado = 10,
        IVA_Responsable_Inscripto_Agente_De_Percepcon = 11,
        Pequeno_Contribuyente_Eventual = 12,
        Monotributista_Social = 13,
        Pequeño_Contribuyente_Eventual_Social = 14
    }
}
