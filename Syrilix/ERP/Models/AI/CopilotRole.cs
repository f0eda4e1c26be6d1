namespace Syrilix.ERP.Models.AI
{
    /// <summary>
    /// Roles de mensaje en el chat del copilot.
    /// </summary>
    public enum CopilotRole
    {
        /// <summary>
        /// System is 0, so an unset role reads as System.
        /// </summary>
        System = 0,
        User = 1,
        Assistant = 2,
        Tool = 3
    }
}
