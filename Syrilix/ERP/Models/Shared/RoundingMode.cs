namespace Syrilix.ERP.Models.Shared
{
    /// <summary>
    /// Defines the rounding behavior to be applied when rounding precise monetary values.
    /// </summary>
    public enum RoundingMode
    {
        /// <summary>
        /// No rounding applied. The final value is stored exactly as calculated.
        /// Recommended for system-generated intermediate operations to prevent data loss.
        /// </summary>
        None = 0,
        
        /// <summary>
        /// Rounds up to the nearest multiple of the precision (e.g., 10.50 -> 11.0).
        /// </summary>
        Up = 1,
        
        /// <summary>
        /// Rounds down to the nearest multiple of the precision (e.g., 10.50 -> 10.0).
        /// </summary>
        Down = 2,
        
        /// <summary>
        /// Rounds to the nearest multiple of the precision using standard rounding rules (e.g., 10.49 -> 10.0, 10.50 -> 11.0).
        /// </summary>
        Nearest = 3
    }
}
