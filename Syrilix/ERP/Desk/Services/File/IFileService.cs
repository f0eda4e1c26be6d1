namespace Syrilix.ERP.Desk.Services.File
{
    /// <summary>
    /// Selección de carpetas y archivos locales (backups) con ingreso manual como alternativa.
    /// </summary>
    public interface IFileService
    {
        /// <summary>
        /// Every implementation path returns an empty string instead of throwing when nothing is
        /// chosen.
        /// </summary>
        Task<string> SelectFolderAsync();

        Task<string> SelectFileAsync(string filter = "Archivos de backup|*.tar");

        Task<string> ShowManualInputDialogAsync(string title, string message);

        Task<string> GetDefaultBackupDirectoryAsync();
    }
}
