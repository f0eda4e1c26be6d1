/*
 * A usage count paired with a limit that defaults to 100 when not set.
 */
namespace Syrilix.AI.Contracts;

public sealed record AdaUsageDto
{
    public int Used { get; init; }
    public int Limit { get; init; } = 100;
}
