/*
 * Two document origins, Sale and Ticket; the default value 0 names neither.
 */
namespace Syrilix.ERP.Models.Analytics
{
    public enum DocumentOrigin
    {
        Sale = 1,
        Ticket = 2
    }
}
