namespace Syrilix.Shared.Entities;

/// <summary>
/// Industria del negocio del tenant. Determina labels contextuales y comportamiento por-tenant
/// del catálogo. NO modifica el flujo de facturación ni la lógica fiscal.
/// </summary>
public enum CompanyIndustry
{
    /// <summary>Comercio general — sin comportamiento especial. Default seguro para tenants antiguos.</summary>
    General = 0,

    /// <summary>Prendas y calzado — habilita Atributos 1/2/3 (colores) en el alta de producto.</summary>
    ApparelAndFootwear = 1,

    /// <summary>Gastronomía y panadería — etiquetas de insumos (costo unitario) y sistema produccion↔almacén.</summary>
    GastronomyPastry = 2,

    /// <summary>Ferretería — alta de productos simplificada (campos comerciales como Color/Marca quedan ocultos).</summary>
    HardwareStore = 3,
}
