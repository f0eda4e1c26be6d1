/*
 * Keeps the provider grid's filter values in static properties, so every page instance in the
 * process shares and retains them.
 */
namespace Syrilix.ERP.Desk.Components.Pages.Admin.Provider
{
    public static class ProviderGridState
    {
        public static string SearchName { get; set; }
        public static string SearchCuit { get; set; }
        /// <summary>
        /// Defaults to true, and because it is nullable it can also hold no value.
        /// </summary>
        public static bool? Status { get; set; } = true;
        public static bool  OnlyDebtors { get; set; } = false;
    }
}
