namespace Syrilix.Tenant.Models.Tenant;

public class TenantAddonModuleDto
{
    public Guid AppModuleId { get; set; }
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string AppCode { get; set; } = string.Empty;

    // Precio de lista del módulo
    public decimal BasePrice { get; set; }

    // Precio pactado para el tenant (null = usar BasePrice)
    public decimal? CustomPrice { get; set; }

    /// <summary>
    /// IsBonus wins over CustomPrice: a bonus entry with CustomPrice 3000 still costs 0.
    /// CustomPrice 0 gives 0, not BasePrice.
    /// </summary>
    public bool IsBonus { get; set; }

    // Alias de Code / Name / BasePrice
    public string ModuleCode
    {
        get => Code;
        set => Code = value;
    }

    public string ModuleName
    {
        get => Name;
        set => Name = value;
    }

    /// <summary>
    /// Setter writes BasePrice, so whichever of the two a payload sets last wins; the same holds
    /// for ModuleCode and ModuleName.
    /// </summary>
    public decimal MonthlyPrice
    {
        get => BasePrice;
        set => BasePrice = value;
    }

    // Bonificado = 0; si no, el precio custom o el de lista
    public decimal EffectivePrice => IsBonus ? 0m : CustomPrice ?? BasePrice;
}
