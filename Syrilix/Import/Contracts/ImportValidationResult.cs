namespace Syrilix.Import.Contracts
{
    /// <summary>
    /// Resultado de validar una fila: errores y advertencias por propiedad, con la fila original para corregirla.
    /// </summary>
    public class ImportValidationResult
    {
        public int RowNumber { get; set; }
        /// <summary>
        /// Validity depends only on Errors. Warnings may be null and never make a row invalid.
        /// </summary>
        public bool IsValid => Errors.Count == 0;
        public Dictionary<string, string> Errors { get; set; } = new();
        public Dictionary<string, string>? Warnings { get; set; }
        public Dictionary<string, string> OriginalRowData { get; set; } = new();
    }
}
