namespace Syrilix.Import.Parsers
{
    /// <summary>Cabeceras y primeras filas de un archivo, para la vista previa y el mapeo de columnas.</summary>
    public class SampleDataResult
    {
        public List<string> Headers { get; set; } = new();
        /// <summary>
        /// Rows are not padded, so a row may hold more or fewer cells than Headers.
        /// </summary>
        public List<List<string>> SampleRows { get; set; } = new();
    }
}
