namespace Syrilix.ERP.Models.AI
{
    /// <summary>
    /// Intenciones que el copilot reconoce en la pregunta del usuario.
    /// </summary>
    public enum CopilotIntent
    {
        /// <summary>
        /// Only SalesToday has value 0, so default(CopilotIntent) is SalesToday, not Unknown.
        /// </summary>
        SalesToday = 0,
        TopProducts = 1,
        LowStock = 2,
        ClientDebt = 3,
        ProductionStatus = 4,
        Purchases = 5,
        Budgets = 6,
        Greeting = 7,
        General = 8,
        Unknown = 9
    }
}
