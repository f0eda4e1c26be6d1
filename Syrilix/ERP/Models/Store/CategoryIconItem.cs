/*
 * Immutable category icon entry holding its SVG path and optional search keywords.
 */
namespace Syrilix.ERP.Models.Store;

public sealed record CategoryIconItem(
    string Key,
    string Label,
    string Group,
    string SvgPath,
    string Keywords = ""
);
