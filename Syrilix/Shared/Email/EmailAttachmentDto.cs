namespace Syrilix.Shared.Email;

/// <summary>
/// Adjunto de email: nombre de fichero, contenido binario y tipo MIME (PDF por defecto).
/// </summary>
public sealed record EmailAttachmentDto(string FileName, byte[] Content, string ContentType = "application/pdf");
