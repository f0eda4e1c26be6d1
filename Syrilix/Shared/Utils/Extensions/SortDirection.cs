/*
 * Holds the two sort-direction string constants, ascending and descending.
 */
namespace Syrilix.Shared.Utils.Extensions;

public static class SortDirection
{
    public const string ASC = "ASC";
    public const string DESC = "DESC";
}
