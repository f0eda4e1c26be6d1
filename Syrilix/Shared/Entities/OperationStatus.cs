/*
 * Four operation states numbered 1 to 4; the default value 0 names none.
 */
namespace Syrilix.Shared.Entities
{
    public enum OperationStatus
    {
        Pending = 1,
        InProgress = 2,
        Completed = 3,
        Paused = 4
    }
}
